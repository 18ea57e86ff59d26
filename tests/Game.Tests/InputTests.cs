using System.Linq;
using UnityEngine;
using Xunit;

public class InputTests
{
	// Issue 3: in a game the throttle key drives the rear wheel and starts the engine sounds.
	[Fact]
	public void ThrottleKeyTurnsTheRearWheelAndStartsTheEngine()
	{
		using (GameRun run = new GameRun())
		{
			run.UntilScene("Settings");
			run.StartGame();
			run.UntilShown("GO");
			Rigidbody rear = GameObject.Find("Moto(Clone)").GetComponent<Moto2>().rearWheel;
			Vector3 before = rear.angularVelocity;
			run.Do("hold x", "frames 30");
			Assert.NotEqual(before, rear.angularVelocity);
			Assert.Contains("[audio] Moto(Clone): play BikeStart", run.Printed);
			Assert.DoesNotContain(run.Printed, l => l.StartsWith("[error]"));
		}
	}

	// Issue 3: in Settings the arrow keys move between the groups (the highlighted tab has value 0).
	[Fact]
	public void ArrowKeysMoveBetweenTheSettingsGroups()
	{
		using (GameRun run = new GameRun())
		{
			run.UntilScene("Settings");
			run.UntilShown("Track");
			Assert.Equal("Track", Highlighted());
			run.Do("key right", "frames 5");
			Assert.Equal("Options", Highlighted());
			run.Do("key left", "key left", "frames 5");
			Assert.Equal("Pilot & Bike", Highlighted());
			Assert.Equal(0, GUISettingss.settingsGroup);
			Assert.DoesNotContain(run.Printed, l => l.StartsWith("[error]"));
		}
	}

	static string Highlighted()
	{
		string[] tabs = { "Pilot & Bike", "Track", "Options" };
		return Host.Screen.Single(c => c.Owner == "GUISettingss" && tabs.Contains(c.Text) && c.Value == "0").Text;
	}

	// Down and Up are true only in the frame of the press and of the release; GetButton in between.
	[Fact]
	public void DownAndUpOnlyOnTheEdgeFrame()
	{
		Host.Reset();
		Host.Press("x");
		Host.Frame();
		Assert.True(InputManager.GetButtonDown("B", 1) && InputManager.GetButton("B", 1));
		Host.Frame();
		Assert.False(InputManager.GetButtonDown("B", 1));
		Assert.True(InputManager.GetButton("B", 1));
		Host.Release("x");
		Host.Frame();
		Assert.True(InputManager.GetButtonUp("B", 1));
		Assert.False(InputManager.GetButton("B", 1));
		Host.Frame();
		Assert.False(InputManager.GetButtonUp("B", 1));
	}

	// Each player has his own keys and joystick; a key of one player does nothing for the other.
	[Theory]
	[InlineData("x", "B", 1)]
	[InlineData("[2]", "B", 2)]
	[InlineData("escape", "X1", 1)]
	[InlineData("[5]", "X1", 2)]
	[InlineData("l", "DPR", 2)]
	[InlineData("joystick 1 button 5", "RT", 1)]
	[InlineData("joystick 2 button 11", "DPR", 2)]
	public void KeysBelongToOnePlayer(string key, string button, int player)
	{
		Host.Reset();
		Host.Press(key);
		Host.Frame();
		Assert.True(InputManager.GetButton(button, player));
		Assert.False(InputManager.GetButton(button, 3 - player));
	}

	// Both keys of an axis cancel out; with no key held the player's joystick axis answers.
	[Fact]
	public void AxisKeysCancelAndFallBackToTheJoystick()
	{
		Host.Reset();
		Host.SetAxis("Joy2 X", 0.4f);
		Host.Press("a");
		Host.Frame();
		Assert.Equal(-1f, InputManager.GetAxis("LX", 1));
		Host.Press("d");
		Host.Frame();
		Assert.Equal(0f, InputManager.GetAxis("LX", 1));
		Assert.Equal(0.4f, InputManager.GetAxis("LX", 2));
		Host.Press("t");
		Host.Frame();
		Assert.Equal(1f, InputManager.GetAxis("LY", 2));
		Assert.Equal(0f, InputManager.GetAxis("LY", 1));
	}
}
