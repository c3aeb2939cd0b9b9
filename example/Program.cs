/*
 * Builds the game's objects in code and runs them on the simulated engine for up to a minute,
 * printing each enemy's state once per second. The objects are a camera that holds the game
 * controller, attack and boss templates, spawn and skill points, and a wall.
 */
using UnityEngine;

// The game's scene as Unity's editor would hold it, built in code, and played on the stand-in engine.
public class Program
{
	/// <summary>
	/// Index i names attack template i and entry i of every skill's sprite and sound tables. The
	/// tests compare sprite names against it.
	/// </summary>
	public static string[] Fruits = { "naranja", "blueberry", "manzana", "frutilla", "ajo", "calabaza", "diamante", "estrella" };

	public static GameObject[] Scene()
	{
		GameObject mainCamera = new GameObject("Main Camera");
		mainCamera.tag = "MainCamera";
		mainCamera.AddComponent<Camera>();
		GameController game = mainCamera.AddComponent<GameController>();
		// These points are not part of the loaded scene; the controller holds them only as fields.
		game.BossSpawn = Place("BossSpawn", -6f, 0f, null);
		game.skillPosition01 = Place("skillPosition01", 4f, 0f, null);
		game.skillPosition02 = Place("skillPosition02", 5f, 0f, null);
		game.skillPosition03 = Place("skillPosition03", 6f, 0f, null);

		// Attacks and bosses are never passed to Engine.Load, so the engine neither finds nor
		// updates them. They act as templates that only copies made by Instantiate bring into
		// play.
		game.Attacks = new GameObject[8];
		for(int tipo = 0; tipo < 8; tipo++)
		{
			GameObject attack = new GameObject(Fruits[tipo]);
			attack.AddComponent<Animator>();
			attack.AddComponent<Rigidbody2D>();
			attack.AddComponent<BoxCollider2D>().isTrigger = true;
			Place("sprite", 0f, 0f, attack).gameObject.AddComponent<SpriteRenderer>();
			Skill skill = attack.AddComponent<Skill>();
			skill.Tipo = tipo;
			skill.MatrizSprites = new Sprite[8];
			skill.MatrizAudio = new AudioClip[8];
			for(int i = 0; i < 8; i++)
			{
				skill.MatrizSprites[i] = new Sprite { name = Fruits[i] };
				skill.MatrizAudio[i] = new AudioClip { name = Fruits[i] };
			}
			game.Attacks[tipo] = attack;
		}

		game.Bosses = new GameObject[5];
		for(int level = 1; level <= 5; level++)
		{
			GameObject boss = new GameObject("enemigo" + level);
			boss.tag = "Enemy";
			boss.AddComponent<Animator>();
			boss.AddComponent<Rigidbody2D>();
			boss.AddComponent<BoxCollider2D>();
			EnemyController enemy = boss.AddComponent<EnemyController>();
			// The position is set before parenting, so it becomes the local offset and the body
			// sprite sits 2.8 above the boss.
			Place("cuerpo", 0f, 2.8f, boss).gameObject.AddComponent<SpriteRenderer>();
			enemy.healthBar = Place("barra", 0f, 0f, boss).gameObject.AddComponent<SpriteRenderer>();
			// The full bar width is 2. The tests expect it to shrink in proportion to health, for
			// example to 1.2 at health 60.
			enemy.healthBar.transform.localScale = new Vector3(2f, 0.2f, 1f);
			game.Bosses[level - 1] = boss;
		}
		// With default 1×1 boxes, an enemy touches this wall once its x passes 8, since |x − 9| ×
		// 2 must be below 2.
		GameObject wall = Place("pared", 9f, 0f, null).gameObject;
		wall.AddComponent<BoxCollider2D>();
		return new GameObject[] { mainCamera, wall };
	}

	static Transform Place(string name, float x, float y, GameObject parent)
	{
		Transform place = new GameObject(name).transform;
		place.position = new Vector3(x, y, 0f);
		// A null parent converts to false, which leaves the point a root.
		if(parent)
		{
			place.SetParent(parent.transform);
		}
		return place;
	}

	public static void Main()
	{
		Engine.Load(Scene());
		// Stops early once a scene load is recorded, for example "Win".
		for(int second = 1; second <= 60 && Application.loadedLevelName == null; second++)
		{
			Engine.Run(1f);
			string line = second + " s: level " + Camera.main.GetComponent<GameController>().level;
			foreach(EnemyController enemy in Engine.Find<EnemyController>())
			{
				line += " | " + enemy.gameObject.name + " x " + enemy.transform.position.x.ToString("0.00") + " health " + enemy.health + " speed " + enemy.speed + " bar " + enemy.healthBar.transform.localScale.x.ToString("0.00");
			}
			System.Console.WriteLine(line);
		}
	}
}
