using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
	StringWriter log = new StringWriter();
	GameController game;

	public GameTests()
	{
		System.Console.SetOut(log);
		Random.InitState(0);
		Engine.Load(Program.Scene());
		game = Camera.main.GetComponent<GameController>();
	}

	static EnemyController[] Enemies()
	{
		return Engine.Find<EnemyController>();
	}

	static EnemyController FirstEnemy()
	{
		Engine.Run(2.02f);
		return Enemies()[0];
	}

	void Hit(EnemyController enemy, int tipo)
	{
		Object.Instantiate(game.Attacks[tipo], enemy.transform.position, Quaternion.identity);
		Engine.Run(0.02f);
	}

	[Fact]
	public void StartPutsThreeDifferentSkillsAndTheFirstWaveComesAt2Seconds()
	{
		Engine.Run(0.02f);
		Skill[] skills = Engine.Find<Skill>();
		Assert.Equal(3, skills.Select(skill => skill.Tipo).Distinct().Count());
		Assert.Equal(new[] { 4f, 5f, 6f }, skills.Select(skill => skill.transform.position.x));
		Engine.Run(1.98f);
		Assert.Empty(Enemies());
		Engine.Run(0.02f);
		Assert.Single(Enemies());
	}

	[Fact]
	public void TheHealthBarFollowsHealth()
	{
		EnemyController enemy = FirstEnemy();
		Hit(enemy, 2);
		Engine.Run(0.02f);
		Assert.Equal(2f * 0.6f, enemy.healthBar.transform.localScale.x, 3);
		Hit(enemy, 1);
		Engine.Run(0.02f);
		Assert.Equal(2f * 0.4f, enemy.healthBar.transform.localScale.x, 3);
	}

	[Fact]
	public void AnEnemyAtTheWallEndsTheGameTwoSecondsLater()
	{
		FirstEnemy().transform.position = new Vector3(8.5f, 0f, 0f);
		Engine.Run(2f);
		Assert.DoesNotContain("muerto", log.ToString());
		Engine.Run(0.04f);
		Assert.Contains("muerto", log.ToString());
	}
}
