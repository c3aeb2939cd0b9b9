/*
 * Moves one fruit skill toward negative x and applies its effect to the enemy it touches. Start
 * picks the sprite, animator flag and sound by Tipo. OnTriggerEnter2D marks the enemy as damaged,
 * changes its EnemyController fields according to Tipo, and calls MatarEnemigo when health is zero
 * or below. MatarEnemigo stops and disables the enemy and, for the last enemy of a level, advances
 * the GameController on the main camera.
 */
using UnityEngine;

public class Skill : MonoBehaviour
{
	public int Tipo;
	public Sprite[] MatrizSprites; //0 Naranja 1 BlueBerry 2 Manzana 3 Frutilla
	public AudioClip[] MatrizAudio;
	public float Speed = 1f;
	private SpriteRenderer myRenderer;
	private GameObject Enemy;
	private float EnemyHealth;
	private Animator animatorSkill;
	private Animator animatorEnemy;

	void Awake()
	{
		myRenderer = gameObject.GetComponentInChildren<SpriteRenderer>();
		animatorSkill = gameObject.GetComponent<Animator>();
	}

	void Start()
	{
		// Tipo indexes both MatrizSprites and MatrizAudio, so each array needs an entry at that
		// index. Tipo 0 sets the Suricata animator flag, and 1 to 7 set Default.
		myRenderer.sprite = MatrizSprites[Tipo];

		if(Tipo == 0)//naranja
		{
			animatorSkill.SetBool("Suricata", true);
			Audio(1f, Tipo);
		}
		else if(Tipo == 1)//blueberry
		{
			animatorSkill.SetBool("Default", true);
			Audio(1f, Tipo);
		}
		else if(Tipo == 2)//manzana
		{
			animatorSkill.SetBool("Default", true);
			Audio(1f, Tipo);
		}
		else if(Tipo == 3)//frutilla
		{
			animatorSkill.SetBool("Default", true);
			Audio(1f, Tipo);
		}
		else if(Tipo == 4)//ajo
		{
			animatorSkill.SetBool("Default", true);
			Audio(1f, Tipo);
		}
		else if(Tipo == 5)//calaza
		{
			animatorSkill.SetBool("Default", true);
			Audio(1f, Tipo);
		}
		else if(Tipo == 6)//diamante
		{
			animatorSkill.SetBool("Default", true);
			Audio(1f, Tipo);
		}
		else if(Tipo == 7)//estrella
		{
			animatorSkill.SetBool("Default", true);
			Audio(1f, Tipo);
		}
	}
	
	void Update()
	{
		GetComponent<Rigidbody2D>().velocity = new Vector2(-Speed, GetComponent<Rigidbody2D>().velocity.y);
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		if(col.gameObject.tag == "Enemy")
		{
			Enemy = col.gameObject;
			
			animatorEnemy = Enemy.GetComponent<Animator>();
			animatorEnemy.SetBool("Damage", true);
			
			// Unity destroys the object at the end of the frame, so the effect and the kill check
			// below still run with this script's fields.
			Destroy(gameObject);

			if(Tipo == 0)
			{
				//naranja
				Retrasar();
			}
			else if(Tipo == 1)
			{
				//blueberry
				Enemy.GetComponent<EnemyController>().health -= 20;
			}
			else if(Tipo == 2)
			{
				//manzana
				Enemy.GetComponent<EnemyController>().health -= 40;
			}
			else if(Tipo == 3)
			{
				//frutilla
				Acelerar(0.25f);
				// Halves the current health, so 80 becomes 40. The added speed is undone by
				// EnemyController about a second later.
				Enemy.GetComponent<EnemyController>().health -= Enemy.GetComponent<EnemyController>().health / 2;
			}
			else if(Tipo == 4)
			{
				//ajo
				Decelerar();
			}
			else if(Tipo == 5)
			{
				//calaza
				Enemy.GetComponent<EnemyController>().speed -= Enemy.GetComponent<EnemyController>().speed;

			}
			else if(Tipo == 6)
			{
				//diamante
				Enemy.GetComponent<EnemyController>().health -= 60;			
			}
			else if(Tipo == 7)
			{
				//estrella
				int x = Random.Range(1,4);
				
				// Random.Range(1,4) yields 1, 2 or 3 with equal odds: heal 50 capped at maxhealth,
				// halve the speed, or set health to 0.
				if(x == 1)//daño positivo
				{
					Enemy.GetComponent<EnemyController>().health += 50;
					
					if(Enemy.GetComponent<EnemyController>().health > Enemy.GetComponent<EnemyController>().maxhealth)
					{
						Enemy.GetComponent<EnemyController>().health = Enemy.GetComponent<EnemyController>().maxhealth;
					}
				}
				else if(x == 2)//velocidad negativa
				{
					Enemy.GetComponent<EnemyController>().speed -= Enemy.GetComponent<EnemyController>().speed / 2;
				}
				
				else if(x == 3)//muerte
				{
					Enemy.GetComponent<EnemyController>().health = 0;
				}
			}

			// Read after the effect, so any result at or below zero triggers the kill, including
			// 30 minus 40 giving -10.
			EnemyHealth = Enemy.GetComponent<EnemyController>().health;
			
			if(EnemyHealth <= 0)
			{
				MatarEnemigo();
			}
		}
	}

	public void Retrasar()
	{
		Vector3 position = Enemy.transform.position;
		// Pushes the enemy half a unit toward negative x, against its default positive speed.
		position.x -= 0.5f;
		Enemy.transform.position = position;
	}
	
	public void Decelerar()
	{
		Enemy.GetComponent<EnemyController>().speed -= 0.25f;
	}
	
	public void Acelerar(float aceleracion = 0.25f)
	{
		Enemy.GetComponent<EnemyController>().speed += aceleracion;
	}

	void Audio(float volumen, int audio)
	{
		AudioSource.PlayClipAtPoint(MatrizAudio[audio], transform.position, volumen);
	}

	public void MatarEnemigo()
	{
		Enemy.GetComponent<BoxCollider2D>().enabled = false;
		// maxspeed is zeroed too; otherwise EnemyController would restore the old speed a second
		// later.
		Enemy.GetComponent<EnemyController>().maxspeed = 0;
		Enemy.GetComponent<EnemyController>().speed = 0;
		animatorEnemy.SetBool("Death", true);


		if(Enemy.GetComponent<EnemyController>().UltimaDeHorda == true)
		{

			// The increment must come before GenerateBoss, because the spawn coroutines index
			// Bosses by this field.
			Camera.main.GetComponent<GameController>().level++;

			int levelc = Camera.main.GetComponent<GameController>().level;

			if(levelc < 6)//boss o leyenda
			{
				Camera.main.GetComponent<GameController>().GenerateBoss(levelc);
			}

			else if(levelc == 6) //victoria
			{
				Application.LoadLevel("Win");
			}
		}
	}
}
