/*
 * Runs the level sequence. On Start it places three distinct random skills and, two seconds later,
 * spawns the current level's enemies. Each spawn uses Bosses[level-1] at BossSpawn, so the array
 * needs one entry per level. The last spawn of a level is flagged UltimaDeHorda. When Skill kills
 * that enemy, it raises level and calls GenerateBoss again, and level 6 loads the Win scene
 * instead.
 */
using UnityEngine;
using System.Collections;

public class GameController : MonoBehaviour
{
	public GameObject[] Attacks;
	public GameObject[] Bosses;
	public Sprite[] Sprite;
	public Transform BossSpawn;
	public Transform skillPosition01;
	public Transform skillPosition02;
	public Transform skillPosition03;
	private int selectedAttack01;
	private int selectedAttack02;
	private int selectedAttack03;
	public int level = 1;

	void Awake()
	{
	
	}

	void Start()
	{
		CreateSkills();
		StartCoroutine(Boss());
	}
	
	IEnumerator Boss()
	{
		yield return new WaitForSeconds(2f);
		
		GenerateBoss(level);
	}

	/// <summary>
	/// Spawns one more enemy of the current level after the given delay, without the last-of-level
	/// flag.
	/// </summary>
	IEnumerator Esperar(float segundos = 2f)
	{
		yield return new WaitForSeconds(segundos);
		
		Instantiate(Bosses[level-1], BossSpawn.position, BossSpawn.rotation);
	}

	IEnumerator EsperarUltimo(float segundos = 2f)	
	{
		yield return new WaitForSeconds(segundos);
		
		GameObject UltimaPrincesa = Instantiate(Bosses[level-1], BossSpawn.position, BossSpawn.rotation) as GameObject;

		UltimaPrincesa.GetComponent<EnemyController>().UltimaDeHorda = true;
	}

	IEnumerator EsperarBoss(float segundos = 2f)	
	{
		yield return new WaitForSeconds(segundos);
		
		GameObject UltimaPrincesa = Instantiate(Bosses[level-1], BossSpawn.position, BossSpawn.rotation) as GameObject;
		UltimaPrincesa.GetComponent<EnemyController>().UltimaDeHorda = true;
		// Lowers the boss sprite by dividing its world y by 1.4, so a y of 1.4 becomes 1.0, while
		// x and z are kept.
		UltimaPrincesa.GetComponentInChildren<SpriteRenderer>().transform.position = new Vector3(UltimaPrincesa.GetComponentInChildren<SpriteRenderer>().transform.position.x, 
		                                                                                         UltimaPrincesa.GetComponentInChildren<SpriteRenderer>().transform.position.y /1.4f,
		                                                                                         UltimaPrincesa.GetComponentInChildren<SpriteRenderer>().transform.position.z);
	}

	/// <summary>
	/// The parameter shadows the field, but the spawn coroutines index Bosses by the field, read
	/// when they fire. Both shown callers pass the field's value. Level 1 spawns two enemies,
	/// levels 2 and 3 spawn three, and level 4 spawns four, three seconds apart. Level 5 spawns one
	/// boss after three seconds, and other values spawn nothing.
	/// </summary>
	public void GenerateBoss(int level)
	{
		if(level==1)
		{
			Instantiate(Bosses[level-1], BossSpawn.position, BossSpawn.rotation);
			StartCoroutine(EsperarUltimo(3.0f));
		}
		
		else if(level==2)
		{
			Instantiate(Bosses[level-1], BossSpawn.position, BossSpawn.rotation);
			StartCoroutine(Esperar(3.0f));
			StartCoroutine(EsperarUltimo(6.0f));
		}
		
		else if(level==3)
		{
			Instantiate(Bosses[level-1], BossSpawn.position, BossSpawn.rotation);
			StartCoroutine(Esperar(3.0f));
			StartCoroutine(EsperarUltimo(6.0f));
		}	
		
		else if(level==4)
		{
			Instantiate(Bosses[level-1], BossSpawn.position, BossSpawn.rotation);
			StartCoroutine(Esperar(3.0f));
			StartCoroutine(Esperar(6.0f));
			StartCoroutine(EsperarUltimo(9.0f));
		}		
		
		else if(level==5)
		{
			StartCoroutine(EsperarBoss(3.0f));
		}
	}

	public void CreateSkills()
	{
		// Random.Range with ints excludes the upper bound, so indices run from 0 to Attacks.Length
		// minus one. The retry loops below keep the three picks distinct, so they only finish when
		// Attacks has at least three entries.
		selectedAttack01 = Random.Range(0, Attacks.Length);
		Instantiate(Attacks[selectedAttack01], skillPosition01.position, skillPosition01.rotation);

		selectedAttack02 = Random.Range(0, Attacks.Length);
		while(selectedAttack02 == selectedAttack01)
		{
			selectedAttack02 = Random.Range(0, Attacks.Length);
		}
		Instantiate(Attacks[selectedAttack02], skillPosition02.position, skillPosition02.rotation);

		selectedAttack03 = Random.Range(0, Attacks.Length);
		while(selectedAttack03 == selectedAttack01 || selectedAttack03 == selectedAttack02)
		{
			selectedAttack03 = Random.Range(0, Attacks.Length);
		}
		Instantiate(Attacks[selectedAttack03], skillPosition03.position, skillPosition03.rotation);
	}
}
