/*
 * Moves one enemy and shows its health. Each frame, the x velocity is set from speed while the y
 * velocity is kept, and the health bar is scaled to health over maxhealth. Skills change speed and
 * health directly, and a speed that differs from maxspeed is restored one second later by Parar.
 */
using UnityEngine;
using System.Collections;

public class EnemyController : MonoBehaviour
{
	public bool UltimaDeHorda;

	private Animator animator;

	private bool ataqueIniciado;

	public SpriteRenderer healthBar;
	
	private Vector3 healthScale;

	public float maxspeed = 1f;

	public float speed = 1f;

	public float maxhealth = 100f;

	public float health = 100f;

	void Awake()
	{
		animator = GetComponent<Animator>();
		healthScale = healthBar.transform.localScale;
	}
	
	void Update()
	{
		UpdateHealthBar();

		GetComponent<Rigidbody2D>().velocity = new Vector2(speed, GetComponent<Rigidbody2D>().velocity.y);

		if(speed != maxspeed)
		{
			StartCoroutine(Parar());
		}
	}

	void OnCollisionEnter2D(Collision2D col)
	{
		if(col.gameObject)
		{
			StartCoroutine(Muerto());
		}
	}

	public void UpdateHealthBar()
	{
		// For example, health 50 with maxhealth 100 halves the width captured in Awake.
		healthBar.transform.localScale = new Vector3(healthScale.x * health / maxhealth, healthScale.y, healthScale.z);
	}

	IEnumerator Parar()
	{
		yield return new WaitForSeconds(1f);

		ResetSpeed();
	}

	public void ResetSpeed()
	{
		speed = maxspeed;
	}

	IEnumerator Muerto()
	{
		yield return new WaitForSeconds(2f);
		
		GameOver();
	}
	
	public void GameOver()
	{
		Debug.Log("muerto");
	}
}
