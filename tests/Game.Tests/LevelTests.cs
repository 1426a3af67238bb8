/*
 * Drives Level1 through scripted runs and checks the spawn, the HUD and the settings switch for an
 * alternative start position at level start. It also checks how button presses become engine,
 * brake and wheel-torque values, how torque is split per drive and differential type, and how
 * gears change. Each test builds a newline-separated command script and runs it with Play.Run,
 * then reads values back from the printed output with Play.Value, whose optional third argument
 * picks the value shown after the named script step. Every run starts fresh, so the vehicle choice
 * and settings come in through prefs or a settings file.
 */
using System.IO;
using System.Linq;
using Xunit;

public class LevelTests
{
	[Fact]
	public void LevelStartSpawnsTheCarStartsTheTimerAndBringsInTheHud()
	{
		// The Markers object is expected to be absent, so the meant argument names that host
		// message and the test then checks that it really appears. The wait 3 lets the HUD timer
		// reach 0:03.
		string output = Play.Run("frames 1\nload Level1\nframes 2\nshow - TimeCounter.CurrentTime\nshow MemoryManager MemoryManager.ObjectsToDestroy\nshow RoadDirtTrack1/Markers\nwait 3\nshow @car\nshow HUD/Timer\nshow HUD/TimeToBeat\nshow HUD/GoButton\nshow HUD/Hint\nshow - SmoothFollow.ShouldFollow Hud.LevelControlStatus\n", meant: "host: no object RoadDirtTrack1/Markers");
		Assert.Equal("0.033", Play.Value(output, "TimeCounter.CurrentTime"));
		// Level start queues these scenery objects in MemoryManager for destruction; the list is
		// compared as printed text, so its order matters.
		Assert.Equal("[Bootcamp Fence, rocks, rocksRight, rocksRightBig, GrassRight1, GrassLeft1, GrassOnRoad]", Play.Value(output, "MemoryManager.ObjectsToDestroy"));
		Assert.Contains("host: no object RoadDirtTrack1/Markers", output);
		Assert.Contains("@car: active=True position=(0.00, 1.00, 0.00)", output);
		Assert.Equal("0:03", Play.Value(output, "text .", "show HUD/Timer"));
		Assert.Equal("1:00", Play.Value(output, "text .", "show HUD/TimeToBeat"));
		Assert.Contains("HUD/GoButton: active=True position=(6.00, 0.85", output);
		Assert.Contains("HUD/Hint: active=True", output);
		// The following camera is switched on at start, while the level-control panel stays
		// hidden.
		Assert.Equal("True", Play.Value(output, "SmoothFollow.ShouldFollow"));
		Assert.Equal("Not Showing", Play.Value(output, "Hud.LevelControlStatus"));
	}

	[Fact]
	public void AlternativeSpawnPositionIsUsedWhenTheSettingSaysYes()
	{
		// Copies the shipped settings into a temporary folder and changes only the answer under
		// the Posistion Start# key (spelled as in the file) from no to yes.
		string folder = Play.Folder(), settings = Path.Combine(folder, "settings.txt");
		File.WriteAllText(settings, File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Resources", "GameSettings.txt")).Replace("Posistion Start#\nno", "Posistion Start#\nyes"));
		string output = Play.Run("frames 1\nload Level1\nframes 2\nshow @car\n", args: "--settings " + settings, folder: folder);
		// With the switch on, the car spawns 50 units along x instead of at the origin seen in the
		// first test.
		Assert.Contains("@car: active=True position=(50.00, 1.00, 0.00)", output);
	}

	[Fact]
	public void DrivingGoesFromTheButtonsThroughTheEngineToTheDrivenWheels()
	{
		// The wheels command puts every wheel at 300 rpm on RoadDirt1, and velocity 10 gives the
		// car speed, so after 0.4 s the engine reads full throttle; --seed 1 keeps the random
		// parts of the run repeatable.
		string output = Play.Run(Play.ToLevel1 + "touch HUD/GoButton down\nwheels @car 300 RoadDirt1\nset @car Rigidbody.velocity 0,0,10\nwait 0.4\nshow @car VehicleEngine.accelerator VehicleEngine.motorRPM VehicleChassis.brake\nshow \"@car/Wheel Collider 0\" WheelCollider.motorTorque\nshow \"@car/Wheel Collider 2\" WheelCollider.motorTorque\nshow HUD/Hint\nshow \"@car/Dust(Clone)\" ParticleEmitter.particleCount\nshow @car/WheelFL\ntouch HUD/GoButton off\nshow @car VehicleEngine.accelerator\n", args: "--seed 1");
		Assert.Equal("1", Play.Value(output, "VehicleEngine.accelerator", "wait 0.4"));
		Assert.Equal("4675", Play.Value(output, "VehicleEngine.motorRPM"));
		// Wheel 0 gets no torque while wheel 2 does, so the default vehicle drives only the rear
		// pair; 1937.031 is the share reaching that wheel at 4675 RPM.
		Assert.Equal("0", Play.Value(output, "WheelCollider.motorTorque", "show \"@car/Wheel Collider 0\""));
		Assert.Equal("1937.031", Play.Value(output, "WheelCollider.motorTorque", "show \"@car/Wheel Collider 2\""));
		Assert.NotEqual("0", Play.Value(output, "ParticleEmitter.particleCount"));
		Assert.Contains("HUD/Hint: active=False", output);
		Assert.Contains("@car/WheelFL: active=True position=(-0.80,", output);
		// Releasing the button with off drops the accelerator straight back to 0.
		Assert.Equal("0", Play.Value(output, "VehicleEngine.accelerator", "touch HUD/GoButton off"));
	}

	[Fact]
	public void StopBrakesAboveWalkingSpeedAndLeanTurnsTheCarOnceAFrameInTheAir()
	{
		// At a standstill Stop means reverse throttle (accelerator -1, no brake, reverse gear);
		// once the car moves at 3, the same button brakes instead. Lean adds torque only while the
		// car is off the ground.
		string output = Play.Run(Play.ToLevel1 + "touch HUD/StopButton down\nshow @car VehicleEngine.accelerator VehicleChassis.brake\nshow - VehicleControl.ReverseGear\ntouch HUD/StopButton up\nset @car Rigidbody.velocity 0,0,3\ntouch HUD/StopButton down\nshow @car VehicleEngine.accelerator VehicleChassis.brake\ntouch HUD/leanleftButton down\nshow @car Rigidbody.torqueCount\nwait 1\nshow @car Rigidbody.torqueCount Rigidbody.totalTorque VehicleChassis.Lean\nwheels @car 0 RoadDirt1\nwait 1\nshow @car Rigidbody.torqueCount\ntouch HUD/StopButton cancel\nshow @car VehicleChassis.brake\n");
		Assert.Equal("-1", Play.Value(output, "VehicleEngine.accelerator", "touch HUD/StopButton down"));
		Assert.Equal("0", Play.Value(output, "VehicleChassis.brake", "touch HUD/StopButton down"));
		Assert.Equal("True", Play.Value(output, "VehicleControl.ReverseGear"));
		Assert.Equal("1", Play.Value(output, "VehicleChassis.brake", "set @car Rigidbody.velocity 0,0,3"));
		Assert.Equal("0", Play.Value(output, "VehicleEngine.accelerator", "set @car Rigidbody.velocity 0,0,3"));
		int before = int.Parse(Play.Value(output, "Rigidbody.torqueCount", "touch HUD/leanleftButton down"));
		// Sixty extra torque calls over wait 1 means one per frame at 60 frames per second, at a
		// Lean strength of 800.
		Assert.Equal(before + 60, int.Parse(Play.Value(output, "Rigidbody.torqueCount", "wait 1")));
		Assert.Equal("800", Play.Value(output, "VehicleChassis.Lean"));
		// After the wheels are put back on the ground, the count stays at before + 60, so no lean
		// torque is added there.
		Assert.Equal(before + 60, int.Parse(Play.Value(output, "Rigidbody.torqueCount", "wheels @car 0 RoadDirt1")));
		// Cancel releases the button as up does, clearing the brake.
		Assert.Equal("0", Play.Value(output, "VehicleChassis.brake", "touch HUD/StopButton cancel"));
	}

	[Fact]
	public void TorqueIsSplitByDriveAndDiffType()
	{
		// Jeep: rear-wheel drive, slip diff (slower wheel gets more); Buggy: all-wheel drive,
		// limited slip (faster wheel gets more); Truck: front-wheel drive, locked (even).
		string script = "set @car VehicleEngine.enabled false\nset @car VehicleChassis.motorTorque 1000\nwheels @car 100 RoadDirt1\nset \"@car/Wheel Collider {0}\" WheelCollider.rpm 300\nframes 1\nshow \"@car/Wheel Collider 0\" WheelCollider.motorTorque\nshow \"@car/Wheel Collider 1\" WheelCollider.motorTorque\nshow \"@car/Wheel Collider 2\" WheelCollider.motorTorque\nshow \"@car/Wheel Collider 3\" WheelCollider.motorTorque\n";
		// Joins the four wheel torques in collider order 0 to 3 so that each vehicle's split
		// compares as one string.
		string Torques(string output) { return string.Join(" ", new[] { 0, 1, 2, 3 }.Select(i => Play.Value(output, "WheelCollider.motorTorque", "show \"@car/Wheel Collider " + i + "\""))); }
		// Worked example: the engine is disabled and chassis torque is fixed at 1000, and all
		// wheels run at 100 rpm except the one formatted into {0}, which runs at 300. For the
		// Jeep, wheel 3 spins faster, so the rear pair's 1000 splits 750 to the slower wheel 2 and
		// 250 to wheel 3.
		string jeep = Play.Run("frames 1\nload Level1\nframes 2\n" + string.Format(script, 3), Play.Prefs("CurrentVehicle", 0));
		Assert.Equal("0 0 750 250", Torques(jeep));
		// For the Buggy, AWD halves 1000 into 500 per axle; in the front pair wheel 1 runs at 300
		// rpm and takes 375, leaving 125 for wheel 0, while the even rear pair gets 250 each.
		string buggy = Play.Run("frames 1\nload Level1\nframes 2\n" + string.Format(script, 1), Play.Prefs("CurrentVehicle", 1));
		Assert.Equal("125 375 250 250", Torques(buggy));
		// For the Truck, the locked front pair gets 500 each even though wheel 1 is faster; its
		// engine loop plays the truck sound at pitch 1.
		string truck = Play.Run("frames 1\nload Level1\nframes 2\n" + string.Format(script, 1) + "show @car EngineAudio.sources\n", Play.Prefs("CurrentVehicle", 2));
		Assert.Equal("500 500 0 0", Torques(truck));
		Assert.Equal("[TruckEngine@1 looping]", Play.Value(truck, "EngineAudio.sources"));
	}

	[Fact]
	public void GearsChangeAutomaticallyOrWithTheBracketKeysOnTheManualGearbox()
	{
		// In the automatic gearbox, 1000 wheel rpm selects gear 2 within one frame and 50 rpm
		// drops it to 1 after half a second; the reverse flag maps straight to gear -1 and back to
		// 1.
		string auto = Play.Run(Play.ToLevel1 + "wheels @car 1000 RoadDirt1\nframes 1\nshow @car VehicleEngine.gearIndex\nwheels @car 50 RoadDirt1\nwait 0.5\nshow @car VehicleEngine.gearIndex\nset @car VehicleAutoTransmission.reverse true\nframes 1\nshow @car VehicleEngine.gearIndex\nset @car VehicleAutoTransmission.reverse false\nframes 1\nshow @car VehicleEngine.gearIndex\n");
		Assert.Equal("2", Play.Value(auto, "VehicleEngine.gearIndex", "frames 1"));
		Assert.Equal("1", Play.Value(auto, "VehicleEngine.gearIndex", "wait 0.5"));
		Assert.Equal("-1", Play.Value(auto, "VehicleEngine.gearIndex", "set @car VehicleAutoTransmission.reverse true"));
		Assert.Equal("1", Play.Value(auto, "VehicleEngine.gearIndex", "set @car VehicleAutoTransmission.reverse false"));
		// Manual gearbox on vehicle 2: two RightBracket presses from first gear reach 2, and four
		// LeftBracket presses go 1, 0, -1 and then stay at -1, so -1 is the lowest gear.
		string manual = Play.Run("frames 1\nload Level1\nframes 2\nkey RightBracket\nkey RightBracket\nshow @car VehicleEngine.gearIndex\nkey LeftBracket\nkey LeftBracket\nkey LeftBracket\nkey LeftBracket\nshow @car VehicleEngine.gearIndex\n", Play.Prefs("CurrentVehicle", 2));
		Assert.Equal("2", Play.Value(manual, "VehicleEngine.gearIndex", "key RightBracket"));
		Assert.Equal("-1", Play.Value(manual, "VehicleEngine.gearIndex"));
	}
}
