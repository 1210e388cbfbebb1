using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The developer's shot log: the Minus key writes the match's fired shots.</summary>
public class ShotLogTests
{
	[Fact]
	public void TheMinusKeyWritesTheShotsFiredSoFar()
	{
		GameManager l_Manager = MatchScene.Start(true);
		File.Delete("shotlog.xml");
		Assert.True(MatchKeys.EndTurn(l_Manager, new Vector3(-20f, 0f, 30f)));

		MatchKeys.Tap(KeyCode.Minus);

		Assert.Contains("SCCAction_FireProjectile", File.ReadAllText("shotlog.xml"));
		File.Delete("shotlog.xml");
	}
}
