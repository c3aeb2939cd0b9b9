/*
 * xUnit tests that load the built scene on the stub engine and drive it in simulated 0.02 s
 * frames. They check wave timing, what each skill type does to an enemy, level changes, the win
 * scene, speed recovery, the health bar and the wall. Each test gets a fresh instance whose
 * constructor captures console output, seeds Random and reloads the scene, because Engine and
 * Random are static. An enemy is hit by instantiating an attack on top of it and running one
 * frame.
 */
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
		// The first enemy appears in the frame at 2.00 s, which is frame 100. A run of 2.02 s
		// covers frames 0 to 100, so it includes that frame.
		Engine.Run(2.02f);
		return Enemies()[0];
	}

	void Hit(EnemyController enemy, int tipo)
	{
		// The attack is spawned at the enemy's position, so its box overlaps the enemy and the
		// next frame's contact check fires the trigger.
		Object.Instantiate(game.Attacks[tipo], enemy.transform.position, Quaternion.identity);
		Engine.Run(0.02f);
	}

	void Kill(EnemyController enemy)
	{
		// The hit table has tipo 1 taking health from 100 to 80, so starting from 20 this leaves
		// 0.
		enemy.health = 20;
		Hit(enemy, 1);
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
		// Frames 0 to 99 all run before 2.00 s, so only this frame at 2.00 s brings the enemy.
		Engine.Run(0.02f);
		Assert.Single(Enemies());
	}

	[Theory]
	[InlineData(1, 3f, "FT")]
	[InlineData(2, 6f, "FFT")]
	[InlineData(3, 6f, "FFT")]
	[InlineData(4, 9f, "FFFT")]
	[InlineData(5, 3f, "T")]
	public void EachLevelSendsItsWaveWithTheLastOneFlagged(int level, float last, string flags)
	{
		// flags has one letter per enemy of the wave, with T on the last. last is that enemy's
		// spawn time after 2 s, so running 2 + last stops one frame short of it.
		game.level = level;
		Engine.Run(2f + last);
		Assert.Equal(flags.Length - 1, Enemies().Length);
		Engine.Run(0.02f);
		Assert.Equal(flags, string.Concat(Enemies().Select(enemy => enemy.UltimaDeHorda ? "T" : "F")));
		Assert.Equal(level == 5 ? 2f : 2.8f, Enemies().Last().gameObject.GetComponentInChildren<SpriteRenderer>().transform.position.y, 3);
	}

	[Fact]
	public void SkillsShowTheirFruitPlayItsSoundAndFlyTowardNegativeX()
	{
		// The copies are spaced 2 apart in y, so their 1×1 boxes never overlap each other.
		Skill[] skills = game.Attacks.Select(attack => ((GameObject)Object.Instantiate(attack, new Vector3(0f, 10f + 2f * attack.GetComponent<Skill>().Tipo, 0f), Quaternion.identity)).GetComponent<Skill>()).ToArray();
		Engine.Run(0.04f);
		foreach(Skill skill in skills)
		{
			Assert.Equal(Program.Fruits[skill.Tipo], skill.gameObject.GetComponentInChildren<SpriteRenderer>().sprite.name);
			Assert.True(skill.GetComponent<Animator>().GetBool(skill.Tipo == 0 ? "Suricata" : "Default"));
			Assert.Contains("audio: " + Program.Fruits[skill.Tipo], log.ToString());
			// Two frames at velocity −Speed move each copy by 0.04 × Speed.
			Assert.Equal(-0.04f * skill.Speed, skill.transform.position.x, 3);
		}
	}

	[Theory]
	[InlineData(0, 0, 100f, -0.48f, 100f, 1f)]
	[InlineData(1, 0, 100f, 0.02f, 80f, 1f)]
	[InlineData(2, 0, 100f, 0.02f, 60f, 1f)]
	[InlineData(3, 0, 80f, 0.02f, 40f, 1.25f)]
	[InlineData(4, 0, 100f, 0.02f, 100f, 0.75f)]
	[InlineData(5, 0, 100f, 0.02f, 100f, 0f)]
	[InlineData(6, 0, 100f, 0.02f, 40f, 1f)]
	[InlineData(7, 1, 70f, 0.02f, 100f, 1f)]
	[InlineData(7, 5, 100f, 0.02f, 100f, 0.5f)]
	[InlineData(7, 0, 100f, 0.02f, 0f, 0f)]
	public void ASkillHitsTheEnemyByItsTipo(int tipo, int seed, float health, float moved, float healthAfter, float speedAfter)
	{
		EnemyController enemy = FirstEnemy();
		enemy.health = health;
		float x = enemy.transform.position.x;
		Random.InitState(seed);
		Hit(enemy, tipo);
		Assert.Equal(moved, enemy.transform.position.x - x, 3);
		Assert.Equal(healthAfter, enemy.health);
		Assert.Equal(speedAfter, enemy.speed);
		Assert.True(enemy.GetComponent<Animator>().GetBool("Damage"));
		// The fired copy is gone again, which leaves three skills.
		Assert.Equal(3, Engine.Find<Skill>().Length);
	}

	[Fact]
	public void KillingTheFlaggedEnemyRaisesTheLevelAndBringsTheNextWave()
	{
		EnemyController first = FirstEnemy();
		Kill(first);
		Assert.False(first.GetComponent<BoxCollider2D>().enabled);
		Assert.Equal(0f, first.speed);
		Assert.True(first.GetComponent<Animator>().GetBool("Death"));
		Assert.Equal(1, game.level);
		// Elapsed time is 2.04 s here, so this run passes 5.00 s, when level 1's flagged second
		// enemy arrives.
		Engine.Run(3f);
		Kill(Enemies()[1]);
		Assert.Equal(2, game.level);
		Assert.Equal(3, Enemies().Length);
	}

	[Fact]
	public void KillingTheLevel5BossLoadsWin()
	{
		game.level = 5;
		// Level 5 sends one enemy at 5.00 s, which falls in frame 250 of these 251 frames.
		Engine.Run(5.02f);
		Kill(Enemies()[0]);
		Assert.Equal("Win", Application.loadedLevelName);
	}

	[Fact]
	public void AChangedSpeedIsUndoneASecondLaterButNotAfterDeath()
	{
		EnemyController enemy = FirstEnemy();
		Rigidbody2D body = enemy.GetComponent<Rigidbody2D>();
		Hit(enemy, 4);
		Engine.Run(0.02f);
		Assert.Equal(0.75f, body.velocity.x);
		// At 0.94 s after the hit the slowdown still holds; at 1.14 s it has been undone.
		Engine.Run(0.9f);
		Assert.Equal(0.75f, enemy.speed);
		Engine.Run(0.2f);
		Assert.Equal(1f, body.velocity.x);
		Kill(enemy);
		Engine.Run(1.1f);
		Assert.Equal(0f, body.velocity.x);
	}

	[Fact]
	public void TheHealthBarFollowsHealth()
	{
		EnemyController enemy = FirstEnemy();
		Hit(enemy, 2);
		Engine.Run(0.02f);
		// Bar width is 2 × health / 100: health is 60 after tipo 2, then 40 after tipo 1.
		Assert.Equal(2f * 0.6f, enemy.healthBar.transform.localScale.x, 3);
		Hit(enemy, 1);
		Engine.Run(0.02f);
		Assert.Equal(2f * 0.4f, enemy.healthBar.transform.localScale.x, 3);
	}

	[Fact]
	public void AnEnemyAtTheWallEndsTheGameTwoSecondsLater()
	{
		// At x 8.5 the enemy's box overlaps the wall at 9, since 0.5 × 2 < 2. The log message is
		// expected between 2.00 and 2.04 s later.
		FirstEnemy().transform.position = new Vector3(8.5f, 0f, 0f);
		Engine.Run(2f);
		Assert.DoesNotContain("muerto", log.ToString());
		Engine.Run(0.04f);
		Assert.Contains("muerto", log.ToString());
	}
}
