// A plain stand-in for the Unity engine, so that the game's scripts build and run here: the members that
// they call, on a simulated clock, with blank art and sound. Engine plays the engine's loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		const float frameTime = 0.02f;
		static int frame;
		static List<GameObject> roots = new List<GameObject>();
		static List<(IEnumerator routine, float due)> routines = new List<(IEnumerator routine, float due)>();
		static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();
		internal static List<Object> destroyed = new List<Object>();

		internal static float time
		{
			get { return frame * frameTime; }
		}

		public static void Load(params GameObject[] scene)
		{
			roots.Clear();
			routines.Clear();
			frame = 0;
			Application.loadedLevelName = null;
			foreach(GameObject root in scene)
			{
				Add(root);
			}
		}

		internal static void Add(GameObject root)
		{
			roots.Add(root);
			foreach(MonoBehaviour behaviour in Collect(root, new List<MonoBehaviour>()))
			{
				behaviour.Send("Awake");
			}
		}

		internal static List<T> Collect<T>(GameObject gameObject, List<T> found)
		{
			foreach(Component component in gameObject.components)
			{
				if(component is T match)
				{
					found.Add(match);
				}
			}
			foreach(Transform child in gameObject.transform.children)
			{
				Collect(child.gameObject, found);
			}
			return found;
		}

		public static T[] Find<T>()
		{
			List<T> found = new List<T>();
			foreach(GameObject root in roots.ToArray())
			{
				Collect(root, found);
			}
			return found.ToArray();
		}

		/// <summary>
		/// A coroutine started during Start or Update that yields null resumes in the same frame's
		/// coroutine pass, whereas Unity resumes it in the next frame.
		/// </summary>
		internal static void Step(IEnumerator routine)
		{
			if(routine.MoveNext())
			{
				routines.Add((routine, time + (routine.Current is WaitForSeconds wait ? wait.seconds : 0f)));
			}
		}

		// Each frame: Start before a behaviour's first Update, then Update, the coroutines that are due,
		// movement, the overlaps that begin, and last the frame's destroys.
		public static void Run(float seconds)
		{
			for(int frames = (int)Math.Round(seconds / frameTime); frames > 0; frames--)
			{
				foreach(MonoBehaviour behaviour in Find<MonoBehaviour>())
				{
					if(!behaviour.started)
					{
						behaviour.started = true;
						behaviour.Send("Start");
					}
					behaviour.Send("Update");
				}
				foreach(var due in routines.ToArray())
				{
					if(due.due <= time + frameTime / 2)
					{
						routines.Remove(due);
						Step(due.routine);
					}
				}
				foreach(Rigidbody2D body in Find<Rigidbody2D>())
				{
					body.transform.position += new Vector3(body.velocity.x * frameTime, body.velocity.y * frameTime, 0f);
				}
				Touch();
				foreach(Object gone in destroyed)
				{
					gone.gone = true;
					roots.Remove(gone as GameObject);
				}
				destroyed.Clear();
				frame++;
			}
		}

		/// <summary>
		/// Overlap here uses only positions and sizes: it ignores scale and rotation, needs no
		/// Rigidbody2D, and never pushes solid bodies apart, all of which Unity's 2D physics does.
		/// Only Enter messages are sent, never Stay or Exit.
		/// </summary>
		static void Touch()
		{
			HashSet<(BoxCollider2D, BoxCollider2D)> now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
			BoxCollider2D[] colliders = Find<BoxCollider2D>();
			for(int i = 0; i < colliders.Length; i++)
			{
				for(int j = 0; j < i; j++)
				{
					BoxCollider2D a = colliders[i];
					BoxCollider2D b = colliders[j];
					Vector3 p = a.transform.position - b.transform.position;
					if(a.enabled && b.enabled && Math.Abs(p.x) * 2 < a.size.x + b.size.x && Math.Abs(p.y) * 2 < a.size.y + b.size.y)
					{
						now.Add((a, b));
						if(!touching.Contains((a, b)))
						{
							Contact(a, b);
							Contact(b, a);
						}
					}
				}
			}
			touching = now;
		}

		static void Contact(Collider2D self, Collider2D other)
		{
			foreach(Component component in self.gameObject.components.ToArray())
			{
				if(component is MonoBehaviour behaviour && (self.isTrigger || other.isTrigger))
				{
					behaviour.Send("OnTriggerEnter2D", other);
				}
				else if(component is MonoBehaviour hit)
				{
					hit.Send("OnCollisionEnter2D", new Collision2D { gameObject = other.gameObject });
				}
			}
		}
	}

	public class Object
	{
		public string name;
		internal bool gone;

		public static implicit operator bool(Object obj)
		{
			return obj != null && !obj.gone;
		}

		internal Object Copy()
		{
			return (Object)MemberwiseClone();
		}

		// The copy's references to parts of the original point at its own.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// Only a GameObject can be copied here, since a component fails the cast. Unity
			// instead clones that component's object and returns the copied component.
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			GameObject copy = ((GameObject)original).CopyWith(copies);
			foreach(Object part in copies.Values)
			{
				foreach(FieldInfo field in part.GetType().GetFields())
				{
					if(field.GetValue(part) is Object value && copies.ContainsKey(value))
					{
						field.SetValue(part, copies[value]);
					}
				}
			}
			copy.name = original.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Engine.Add(copy);
			return copy;
		}

		public static void Destroy(Object obj)
		{
			Engine.destroyed.Add(obj);
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
		}

		internal GameObject CopyWith(Dictionary<Object, Object> copies)
		{
			GameObject copy = (GameObject)Copy();
			copies[this] = copy;
			copy.components = new List<Component>();
			foreach(Component component in components)
			{
				copies[component] = component.Copy();
				copy.components.Add((Component)copies[component]);
			}
			Transform copyTransform = (Transform)copies[transform];
			copyTransform.children = new List<Transform>();
			foreach(Transform child in transform.children)
			{
				child.gameObject.CopyWith(copies);
				copyTransform.children.Add((Transform)copies[child]);
			}
			return copy;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T GetComponentInChildren<T>()
		{
			return Engine.Collect(this, new List<T>()).FirstOrDefault();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool started;

		internal void Send(string message, params object[] arguments)
		{
			MethodInfo method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if(method != null)
			{
				method.Invoke(this, arguments);
			}
		}

		public void StartCoroutine(IEnumerator routine)
		{
			Engine.Step(routine);
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1f, 1f, 1f);
		public Quaternion rotation;
		public Transform parent;
		internal List<Transform> children = new List<Transform>();

		/// <summary>
		/// Unlike Unity, the child stays in its old parent's list, and a null parent throws instead
		/// of making the object a root.
		/// </summary>
		public void SetParent(Transform parent)
		{
			this.parent = parent;
			parent.children.Add(this);
		}

		/// <summary>
		/// World position is only the sum of local positions; Unity also applies each parent's
		/// rotation and scale.
		/// </summary>
		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}
	}

	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}
	}

	public struct Quaternion
	{
		public static Quaternion identity;
	}

	/// <summary>
	/// No gravity acts here. In Unity a Rigidbody2D falls under gravity by default.
	/// </summary>
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
	}

	public class Collider2D : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1f, 1f);
	}

	public class Collision2D
	{
		public GameObject gameObject;
	}

	public class Animator : Component
	{
		Dictionary<string, bool> bools;

		public void SetBool(string name, bool value)
		{
			bools = bools ?? new Dictionary<string, bool>();
			bools[name] = value;
		}

		public bool GetBool(string name)
		{
			return bools != null && bools.TryGetValue(name, out bool value) && value;
		}
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
	}

	public class Sprite : Object
	{
	}

	public class AudioClip : Object
	{
	}

	// The sound device's stand-in: a played clip is logged by name.
	public class AudioSource
	{
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			Debug.Log("audio: " + clip.name);
		}
	}

	public class Camera : Component
	{
		public static Camera main
		{
			get
			{
				foreach(Camera camera in Engine.Find<Camera>())
				{
					if(camera.gameObject.tag == "MainCamera")
					{
						return camera;
					}
				}
				return null;
			}
		}
	}

	public static class Random
	{
		static System.Random random = new System.Random();

		public static void InitState(int seed)
		{
			random = new System.Random(seed);
		}

		public static int Range(int min, int max)
		{
			return random.Next(min, max);
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			System.Console.WriteLine(Engine.time.ToString("0.00") + " s: " + message);
		}
	}

	// Scenes are not written: a loaded scene's name is recorded and logged.
	public static class Application
	{
		public static string loadedLevelName;

		public static void LoadLevel(string name)
		{
			loadedLevelName = name;
			Debug.Log("LoadLevel " + name);
		}
	}
}
