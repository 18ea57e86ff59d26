using UnityEngine;
using Xunit;

public class SmokeTest
{
	[Fact]
	public void SplashLeadsToSettings()
	{
		using (GameRun run = new GameRun())
		{
			run.UntilScene("Settings");
			Host.Frames(5);
			Assert.True(run.Shows("01 - Basics Bumps"), run.Screen());
		}
	}
}
