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
}
