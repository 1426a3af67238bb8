/*
 * Drives crash, collision, coin and finish scenarios in Level1 and checks the wheels, sounds,
 * prefs and level-control panel. A crash is set up by giving the car a speed, letting two frames
 * pass and then zeroing the velocity, so the next frame sees a sudden stop.
 */
using Xunit;

public class RaceTests
{
	[Fact]
	public void AHardStopBreaksWheelsPlaysTheCrashAndShowsFailedOnceStill()
	{
		// Stopping from 25 detaches all four wheels, freezes the body on x and plays the crash
		// sound. Each detached wheel weighs 10, and the failed heading appears only after the
		// 3-second wait.
		string output = Play.Run(Play.ToLevel1 + "set @car Rigidbody.velocity 0,0,25\nframes 2\nset @car Rigidbody.velocity 0,0,0\nframes 1\nshow @car VehicleChassis.wheelTransforms Rigidbody.constraints\nshow GameEngine GameEngine.AllSoundsPlaying\nshow WheelFL Rigidbody.mass\nshow - Hud.LevelControlStatus\nwait 3\nshow HUD/LevelControl/GameFailedHeading\nshow - Hud.LevelControlStatus\n");
		Assert.Equal("[null, null, null, null]", Play.Value(output, "VehicleChassis.wheelTransforms"));
		Assert.Equal("FreezePositionX", Play.Value(output, "Rigidbody.constraints"));
		Assert.Contains("crashcollision", Play.Value(output, "GameEngine.AllSoundsPlaying"));
		Assert.Equal("10", Play.Value(output, "Rigidbody.mass"));
		// Read right after the crash, the panel is still hidden.
		Assert.Equal("Not Showing", Play.Value(output, "Hud.LevelControlStatus", "show - Hud.LevelControlStatus"));
		Assert.Contains("HUD/LevelControl/GameFailedHeading: active=True position=(0.00, 9.76", output);
	}

	[Fact]
	public void CrashNeedsAHardEnoughStopAndBreaksWheelsByItsForce()
	{
		// At 5 no wheel breaks, while at 9 only the two front slots are nulled and WheelRL stays
		// attached, so the number of broken wheels grows with the force of the stop.
		string soft = Play.Run(Play.ToLevel1 + "set @car Rigidbody.velocity 0,0,5\nframes 2\nset @car Rigidbody.velocity 0,0,0\nframes 1\nshow @car VehicleChassis.wheelTransforms\n");
		Assert.DoesNotContain("null", Play.Value(soft, "VehicleChassis.wheelTransforms"));
		string medium = Play.Run(Play.ToLevel1 + "set @car Rigidbody.velocity 0,0,9\nframes 2\nset @car Rigidbody.velocity 0,0,0\nframes 1\nshow @car VehicleChassis.wheelTransforms\n");
		Assert.StartsWith("[null, null, WheelRL", Play.Value(medium, "VehicleChassis.wheelTransforms"));
	}

	[Fact]
	public void CrashCollidersPlayTheCrashSoundExceptForCoinsAndNoCrash()
	{
		// Hits against a NoCrash-tagged object and a Coin stay silent, while Finish plays the
		// crash sound.
		string output = Play.Run(Play.ToLevel1 + "set RoadDirt1 GameObject.tag NoCrash\ntrigger @car/crashcolliders RoadDirt1\ntrigger @car/crashcolliders Coin\nshow GameEngine GameEngine.AllSoundsPlaying\ntrigger @car/crashcolliders Finish\nshow GameEngine GameEngine.AllSoundsPlaying\n");
		Assert.DoesNotContain("crashcollision", Play.Value(output, "GameEngine.AllSoundsPlaying", "show GameEngine"));
		Assert.Contains("crashcollision", Play.Value(output, "GameEngine.AllSoundsPlaying", "trigger @car/crashcolliders Finish"));
	}

	[Fact]
	public void TheCarCollectsCoins()
	{
		// One coin raises both the shown counter and the saved TBucks from 7 to 8, and it is
		// counted on the current level.
		string output = Play.Run(Play.ToLevel1 + "trigger @car/crashcolliders Coin\ntrigger Coin RoadDirt1\nshow HUD/TBucksCounter\nshow - Levels.CurrentLevel.Coins\nprefs TBucks\n", Play.Prefs("TBucks", 7));
		Assert.Equal("8", Play.Value(output, "text ."));
		Assert.Equal("8", Play.Value(output, "pref TBucks"));
		Assert.Equal("1", Play.Value(output, "Levels.CurrentLevel.Coins"));
	}

	/// <summary>
	/// Collects three coins, triggers the finish and then reads the stars, unlock flags, sounds and
	/// level time after the 2-second wait.
	/// </summary>
	const string AllCoinsAndFinish = "trigger @car/crashcolliders Coin\ntrigger @car/crashcolliders Coin\ntrigger @car/crashcolliders Coin\ntrigger Finish @car\nwait 2\nshow HUD/LevelControl/StarsBackground\nprefs Level1Star1 Level1Star2 Level1Star3 Level2Active\nshow GameEngine GameEngine.AllSoundsPlaying\nshow - Levels.CurrentLevel.TimeToCompleteThisLevel\n";

	[Fact]
	public void FinishingEarnsStarsUnlocksTheNextLevelAndApplauds()
	{
		string output = Play.Run(Play.ToLevel1 + AllCoinsAndFinish);
		Assert.Equal("1", Play.Value(output, "pref Level1Star1"));
		Assert.Equal("1", Play.Value(output, "pref Level1Star2"));
		Assert.Equal("1", Play.Value(output, "pref Level1Star3"));
		Assert.Equal("1", Play.Value(output, "pref Level2Active"));
		Assert.Contains("Applause", Play.Value(output, "GameEngine.AllSoundsPlaying"));
		// Three awarded stars print three star texts, so splitting on that text gives 4 pieces.
		Assert.Equal(4, output.Split("text Star(Clone)=*").Length);
	}

	[Fact]
	public void StarsNeedAllCoinsAndTheTimeAndTheLastLevelCompletesAll()
	{
		// One coin and 60 seconds earn only the first star; the second and third stay unset, and
		// unset prefs print as empty.
		string slow = Play.Run(Play.ToLevel1 + "trigger @car/crashcolliders Coin\nwait 60\n" + "trigger Finish @car\nwait 2\nprefs Level1Star1 Level1Star2 Level1Star3\n");
		Assert.Equal("1", Play.Value(slow, "pref Level1Star1"));
		Assert.Equal("", Play.Value(slow, "pref Level1Star2"));
		Assert.Equal("", Play.Value(slow, "pref Level1Star3"));
		// Level 4 is the last of the four levels, so finishing it plays AllLevelsCompleted and
		// shows that panel.
		string last = Play.Run("frames 1\ncall Levels.SetCurrentLevel 4\nload Level4\nwait 3\ntrigger Finish @car\nwait 2\nshow GameEngine GameEngine.AllSoundsPlaying\nshow HUD/LevelControl/AllLevelsCompleted\n", Play.Prefs("Level4Active", 1));
		Assert.Contains("AllLevelsCompleted", Play.Value(last, "GameEngine.AllSoundsPlaying"));
		Assert.Contains("AllLevelsCompleted: active=True position=(0.00, 8.70", last);
	}
}
