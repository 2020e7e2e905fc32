/*
 * Plays the game through Game.Begin and Game.Command as console input would, then checks the
 * returned status lines and the helicopter's components. Start resets the static engine and Then
 * continues the same game; each returns only the last command's status. The shared lists build on
 * one another: Powered waits out loading and taps 680 70, Climb holds 70 70 to rise, and Flying
 * runs both. Frame counts are at 30 frames per second.
 */
using UnityEngine;
using Xunit;

// the engine's state is static: the tests run one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {
	
	/// <summary>
	/// 91 frames pass the loading screen, then a one-frame tap at 680 70 is followed by 200 frames
	/// that give what it started time to run.
	/// </summary>
	static readonly string[] Powered = { "frames 91", "touch Began 680 70", "frames 1", "touch Ended 680 70", "frames 200" };
	/// <summary>
	/// The extra frame after the Ended touch lets scripts see the release before Frame lifts the
	/// finger.
	/// </summary>
	static readonly string[] Climb = { "touch Began 70 70", "frames 20", "touch Ended 70 70", "frames 1" };
	static readonly string[] Flying = [.. Powered, .. Climb];
	
	/// <summary>
	/// Begin resets the static engine, so each test starts on the loading screen whatever ran
	/// before it.
	/// </summary>
	static string Start(params string[] commands){
		Game.Begin();
		return Then(commands);
	}
	
	static string Then(params string[] commands){
		string line = null;
		foreach(string c in commands){
			line = Game.Command(c);
		}
		return line;
	}
	
	static HeliController Heli => Game.heli.GetComponent<HeliController>();
	static Vector3 Position => Game.heli.transform.position;
	
	[Fact]
	public void LoadingScreenLoadsTheHelicopterAfterThreeSeconds(){
		// 80 frames are 2.67 seconds and 91 are 3.03, so level 1 loads in between; 'frames many'
		// fails to parse and returns the help text.
		Assert.Contains("level 0", Start("frames 80"));
		Assert.Contains("level 1", Then("frames 11"));
		Assert.StartsWith("commands:", Then("frames many"));
	}
	
	[Fact]
	public void PowerButtonStartsTheRotorLightsAndPump(){
		Start("frames 91", "touch Began 70 70", "frames 10", "touch Ended 70 70", "frames 1");
		Assert.Equal(1f, Position.y);
		
		Assert.Contains("halos on", Then("touch Began 680 70", "frames 1", "touch Ended 680 70", "frames 94"));
		Assert.Equal(0.706f, Heli.lightMat.color.r);
		string line = Then("frames 120");
		Assert.Contains("rotor 1.00 pitch 1.00", line);
		Assert.Contains("drawn: 'WATER PUMP@', 'UP@'", line);
	}
	
	[Fact]
	public void UpAndDownHoldWithinTheirBoundsAndTheClimbDiesAway(){
		Start([.. Powered, "touch Began 70 70", "frames 150"]);
		float top = Position.y;
		Assert.InRange(top, Heli.UpperY - 0.1f, Heli.UpperY + Heli.heightSpeedMax / 30f);
		Then("frames 10");
		Assert.Equal(top, Position.y);
		
		Then("touch Ended 70 70", "frames 1", "touch Began 200 70", "frames 300");
		Assert.InRange(Position.y, Heli.LowerY + 0.1f + Heli.heightReverseSpdMax / 30f, Heli.LowerY + 0.1f);
		
		Then("touch Ended 200 70", "frames 1", "touch Began 70 70", "frames 10", "touch Ended 70 70", "frames 200");
		float y = Position.y;
		Then("frames 30");
		Assert.Equal(y, Position.y);
	}
	
	[Fact]
	public void PumpIsRefusedOnTheGroundAndStopsWhenLeftOrLifted(){
		// Straight after Powered the helicopter is still on the ground, so the pump stays off.
		Assert.Contains("water off | water sound off", Start([.. Powered, "touch Began 680 70", "frames 1"]));
		Then("touch Ended 680 70", "frames 1");
		Assert.Contains("water on | water sound on", Then([.. Climb, "touch Began 680 70", "frames 2"]));
		Assert.Contains("water off | water sound off", Then("touch Ended 680 70", "frames 1"));
		Assert.Contains("water on", Then("touch Began 680 70", "frames 1"));
		// Moving the finger away to 400 240 stops the pump just as lifting it does.
		Assert.Contains("water off | water sound off", Then("touch Moved 400 240", "frames 1"));
	}
	
	[Fact]
	public void SpeedButtonCyclesTheTopSpeed(){
		Start("frames 91");
		foreach(string label in new[] { "MED", "MAX", "MIN" }){
			// An Ended touch on its own is seen for one frame, which is enough for the button; the
			// label cycles on from MIN.
			Assert.EndsWith("'" + label + "'", Then("touch Ended 720 170", "frames 1"));
		}
	}
	
	[Fact]
	public void KeysFlyAlongTheHeadingAndTurnItButNotOnTheGround(){
		Start([.. Powered, "keys 0 1", "frames 30"]);
		Assert.Equal(0f, Position.z);
		
		Then("touch Began 70 70", "frames 20", "touch Ended 70 70", "frames 60");
		Vector3 p = Position;
		Assert.True(p.z > 5f && p.x == 0f);
		Assert.True(Heli.myBody.localEulerAngles.x < -5f);
		
		Then("keys 1 1", "frames 30");
		Vector3 turned = Game.heli.transform.localEulerAngles;
		Assert.True(turned.y > 30f && turned.z < -10f);
		p = Position;
		Then("keys 0 1", "frames 1");
		// The heading of one frame's step, in degrees from +z toward +x, should match the turned y
		// angle to within 5.
		float heading = System.MathF.Atan2(Position.x - p.x, Position.z - p.z) * 180f / System.MathF.PI;
		Assert.InRange(heading, turned.y - 5f, turned.y + 5f);
	}
	
	[Theory]
	[InlineData(RuntimePlatform.Android)]
	[InlineData(RuntimePlatform.IPhonePlayer)]
	public void PhoneTiltIsReadFromTheRestPose(RuntimePlatform phone){
		// held at the rest pose it flies forward, where the raw tilt would fly it back
		Start("android 0 -0.9 0");
		// Only android has a command, so the iPhone platform is set directly; the rest pose is
		// read when level 1 starts, from the tilt set above.
		Application.platform = phone;
		Then([.. Flying, "frames 30"]);
		Assert.True(Position.z > 1f);
		Input.acceleration = new Vector3(0.5f, -0.9f, 0f);
		Then("frames 30");
		Assert.True(Game.heli.transform.localEulerAngles.y > 10f);
	}
	
	[Fact]
	public void BarrierShowsBlockageUntilLeft(){
		Assert.EndsWith("'Blockage'", Start("frames 91", "hit Barrier", "frames 1"));
		Assert.DoesNotContain("Blockage", Then("leave", "frames 1"));
	}
	
	[Fact]
	public void GentleFlatTouchDownTurnsTheEngineOffWhereItLanded(){
		// 'hit Ground 12 1' is a flat landing on layer 12, made after the climb has died away.
		Start([.. Flying, "frames 150", "hit Ground 12 1"]);
		Vector3 landed = Position;
		string line = Then("frames 200");
		Assert.Contains("rotor 0.00 pitch 0.20", line);
		Assert.Contains("hit points 1000 | drawn: 'power,,@'", line);
		Assert.False(Heli.heliAudio.isPlaying);
		Assert.Equal(landed.y, Position.y);
	}
	
	[Fact]
	public void HardHitAndSlowFireCostHitPoints(){
		// Descending for 20 frames before touching the ground makes the hit hard enough to cost
		// 300 points.
		string line = Start([.. Flying, "frames 150", "touch Began 200 70", "frames 20", "hit Ground 12 1"]);
		Assert.Contains("last sound CarCrash | hit points 700", line);
		Assert.Contains("hit points 500", Then("hit Fire"));
	}
	
	[Fact]
	public void FireAtBlastSpeedDestroysTheHelicopter(){
		Assert.EndsWith("helicopter destroyed", Start([.. Flying, "touch Ended 720 170", "keys 0 1", "frames 60", "hit Fire"]));
		Assert.Equal(0f, Game.heli.GetComponent<Animation>()["Rotor"].speed);
		Assert.False(Heli.heliAudio.isPlaying);
	}
	
	[Theory]
	[InlineData("touch Ended 720 170", "helicopter destroyed")]
	[InlineData("frames 0", "hit points 700")]
	public void TerrainDestroysOnlyAtSpeedTwentyAndOver(string speedTap, string after){
		// 'frames 0' runs no frame, which leaves the speed at MIN.
		Assert.Contains(after, Start([.. Flying, speedTap, "keys 0 1", "frames 60", "hit Hill 12 0"]));
	}
	
	[Fact]
	public void EscapePausesTouchesAndButtonsUntilPressedAgain(){
		// While paused, touches on both buttons change nothing and only the power label is drawn.
		string line = Start("frames 91", "escape", "frames 1", "touch Began 680 70", "frames 1", "touch Ended 720 170", "frames 1");
		Assert.Contains("timeScale 0", line);
		Assert.EndsWith("drawn: 'power,,@'", line);
		
		line = Then("escape", "frames 1");
		Assert.Contains("timeScale 1", line);
		Assert.EndsWith("drawn: 'power,,@', 'UP@', 'DOWN@', 'speedT', 'MIN'", line);
	}
}
