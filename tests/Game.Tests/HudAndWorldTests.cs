/*
 * End-to-end checks that each run the game through Play.Run with a script of host commands (send a
 * message, wait, set or show a value, load a scene, simulate mouse input) and then search the
 * printed output. Play.Value pulls one shown value out of that output; its optional third argument
 * names the script command that the wanted reading follows, which is how two readings of the same
 * key are told apart. Extra arguments choose the frame rate, random seed, platform, or a desktop
 * and device pair linked over a local TCP port, and Play.Prefs presets stored preferences for a
 * run.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;

public class HudAndWorldTests
{
	[Fact]
	public void PauseStopsTheTimerAndResumeQuitRetryNextAndUpgradeDoTheirPart()
	{
		// One run walks the whole level-control panel in order: pause, resume, retry, next,
		// upgrade, and finally quit from Level2, with each scene-changing button followed by a
		// wait of just over one second before the scene is read.
		string output = Play.Run(Play.ToLevel1 + "send HUD PauseButtonPressed\nwait 2.6\nshow - Hud.LevelControlStatus TimeCounter.CurrentTime Hud.ShowHint\nshow HUD/LevelControl/NextButton\nshow @car VehicleChassis.brake\nsend HUD ResumeButtonPressed\nwait 1\nshow - Hud.LevelControlStatus TimeCounter.CurrentTime\nshow HUD/LevelControl/ResumeButton\nsend HUD RetryButtonPressed\nwait 1.1\nscene\nwait 1\nshow - TimeCounter.CurrentTime\nsend HUD NextButtonPressed\nwait 1.1\nscene\nsend HUD UpgradeButtonPressed\nwait 1.1\nscene\nwait 3\nshow - Menu.MenuMode\nload Level2\nsend HUD QuitButtonPressed\nwait 1.1\nscene\n", Play.Prefs("Level2Active", 1));
		Assert.Equal("Showing", Play.Value(output, "Hud.LevelControlStatus", "wait 2.6"));
		Assert.Equal("3", Play.Value(output, "TimeCounter.CurrentTime", "wait 2.6"));
		Assert.Equal("False", Play.Value(output, "Hud.ShowHint"));
		Assert.Contains("HUD/LevelControl/NextButton: active=True position=(2.00, 5.43", output);
		Assert.Equal("1", Play.Value(output, "VehicleChassis.brake"));
		// Read after a one-second resume, the timer has gone from 3 to 4.017, which is the second
		// waited plus a little.
		Assert.Equal("4.017", Play.Value(output, "TimeCounter.CurrentTime", "send HUD ResumeButtonPressed"));
		Assert.Contains("HUD/LevelControl/ResumeButton: active=False", output);
		Assert.Equal("Level1", Play.Value(output, "scene", "send HUD RetryButtonPressed"));
		// Retry restarts the level, so one second after the reload the timer reads under 1.5
		// rather than carrying on from the earlier value.
		Assert.True(float.Parse(Play.Value(output, "TimeCounter.CurrentTime", "send HUD RetryButtonPressed"), System.Globalization.CultureInfo.InvariantCulture) < 1.5f);
		Assert.Equal("Level2", Play.Value(output, "scene", "send HUD NextButtonPressed"));
		Assert.Equal("Menu", Play.Value(output, "scene", "send HUD UpgradeButtonPressed"));
		Assert.Equal("Upgrade", Play.Value(output, "Menu.MenuMode"));
		Assert.Equal("Menu", Play.Value(output, "scene", "send HUD QuitButtonPressed"));
	}

	[Fact]
	public void CamerasFollowAndTurn()
	{
		string output = Play.Run(Play.ToLevel1 + "show MainCamera\nshow ChaseCamera\nshow Sign Transform.eulerAngles\nset Terrain/Balloon Rigidbody.velocity 10,0,0\nmouse 30 0\nwait 5\nshow MainCamera\nshow ChaseCamera\nshow OrbitCamera MouseOrbit.Heading\n");
		// Only the output from the echoed wait 5 onward is searched, so this is the main camera's
		// position after five seconds of balloon movement and mouse input, not its first reading.
		Assert.Contains("MainCamera: active=True position=(0.00, 4.00, -10.00)", output.Substring(output.IndexOf("> wait 5")));
		Assert.Contains("ChaseCamera: active=True position=(10.00, 13.00, 0.00)", output);
		Assert.Equal("(0.00, 170.00, 0.00)", Play.Value(output, "Transform.eulerAngles"));
		Assert.NotEqual("0", Play.Value(output, "MouseOrbit.Heading"));
		string menu = Play.Run(Play.ToMenu + "show Menu/MainMenu/Home/RotatingWheel Transform.eulerAngles\nwait 1\nshow Menu/MainMenu/Home/RotatingWheel Transform.eulerAngles\n");
		// The wheel's angles must differ between the first reading and the one taken a second
		// later, which shows that it turns by itself in the menu.
		Assert.NotEqual(Play.Value(menu, "Transform.eulerAngles", "show"), Play.Value(menu, "Transform.eulerAngles", "wait 1"));
	}

	[Fact]
	public void FpsCounterMemoryManagerAndDestroyAfterTimeDoTheirWork()
	{
		// At the default rate, shadows are Soft, the start banner is gone within 0.1 s, and a
		// low-memory warning removes the rocks, leaving the destroy list empty. The two no-object
		// lines are passed as meant and then asserted present.
		string fast = Play.Run(Play.ToLevel1 + "show Sun Light.shadows\nwait 0.1\nshow StartBanner\nsend MemoryManager ReceivedMemoryWarning low\nshow \"RoadDirtTrack1/Side Objects/rocks\"\nshow - MemoryManager.ObjectsToDestroy\n", meant: new[] { "host: no object StartBanner", "host: no object RoadDirtTrack1/Side Objects/rocks" });
		Assert.Equal("Soft", Play.Value(fast, "Light.shadows"));
		Assert.Contains("host: no object StartBanner", fast);
		Assert.Contains("host: no object RoadDirtTrack1/Side Objects/rocks", fast);
		Assert.Equal("[]", Play.Value(fast, "MemoryManager.ObjectsToDestroy"));
		// With --fps 20 and --debug, the banner is still there two frames after loading, shadows
		// come out as None, and the counter settles on 20.
		string slow = Play.Run("frames 1\nload Level1\nframes 2\nshow StartBanner\nwait 2\nshow Sun Light.shadows\nshow - FPSCounter.FramesPerSec\n", args: "--fps 20 --debug");
		Assert.Contains("StartBanner: active=True", slow);
		Assert.Equal("None", Play.Value(slow, "Light.shadows"));
		Assert.Equal("20", Play.Value(slow, "FPSCounter.FramesPerSec"));
	}

	[Fact]
	public void MusicLoopsPlayInSequenceChangeAndFade()
	{
		// The first clip is MusicLoopB, and 8.1 s later the player has moved on to MusicLoopA.
		// ChangeSequence 22 leads to MusicLoopC 8 s on. FadeOut 1 brings the volume to 0 within
		// 1.1 s, it is still 0 nine seconds later, and FadeIn 1 restores it to 1.
		string output = Play.Run(Play.ToMenu + "show Sounds/Music AudioSource.clip\nwait 8.1\nshow Sounds/Music AudioSource.clip\ncall MusicLoopPlayer.ChangeSequence 22\nwait 8\nshow Sounds/Music AudioSource.clip\ncall MusicLoopPlayer.FadeOut 1\nwait 1.1\nshow Sounds/Music AudioSource.volume\nwait 9\nshow Sounds/Music AudioSource.volume\ncall MusicLoopPlayer.FadeIn 1\nwait 1.1\nshow Sounds/Music AudioSource.volume\n");
		Assert.Equal("MusicLoopB (AudioClip)", Play.Value(output, "AudioSource.clip", "show Sounds/Music"));
		Assert.Equal("MusicLoopA (AudioClip)", Play.Value(output, "AudioSource.clip", "wait 8.1"));
		Assert.Equal("MusicLoopC (AudioClip)", Play.Value(output, "AudioSource.clip", "call MusicLoopPlayer.ChangeSequence"));
		Assert.Equal("0", Play.Value(output, "AudioSource.volume", "call MusicLoopPlayer.FadeOut"));
		Assert.Equal("0", Play.Value(output, "AudioSource.volume", "wait 9"));
		Assert.Equal("1", Play.Value(output, "AudioSource.volume", "call MusicLoopPlayer.FadeIn"));
	}

	[Fact]
	public void AssignMaterialsAppliesTheLookAndRoughensTheRoadsOnce()
	{
		// --seed 3 fixes the random mesh roughening so the vertex check repeats. ShouldAssign
		// reading False after three frames shows that the assignment switched itself off after one
		// pass.
		string output = Play.Run(Play.ToLevel1 + "set Materials AssignMaterials.Dirt true\nset Materials AssignMaterials.RandomizeMeshes true\nset Materials AssignMaterials.ShouldAssign true\nframes 3\nshow Materials AssignMaterials.ShouldAssign\nshow \"RoadDirtTrack1/Side Objects/RoadDirt1\" Renderer.material MeshFilter.sharedMesh.vertices\nshow \"RoadDirtTrack1/Side Objects/TreesLeft3\" Renderer.material GameObject.isStatic\nshow \"RoadDirtTrack1/Side Objects/rocks\" Renderer.material\n", args: "--seed 3");
		Assert.Equal("False", Play.Value(output, "AssignMaterials.ShouldAssign"));
		Assert.Equal("DirtRoadDirt (Material)", Play.Value(output, "Renderer.material", "show \"RoadDirtTrack1/Side Objects/RoadDirt1\""));
		Assert.Equal("TreesDirt (Material)", Play.Value(output, "Renderer.material", "show \"RoadDirtTrack1/Side Objects/TreesLeft3\""));
		Assert.Equal("True", Play.Value(output, "GameObject.isStatic"));
		Assert.Equal("RocksDirt (Material)", Play.Value(output, "Renderer.material", "show \"RoadDirtTrack1/Side Objects/rocks\""));
		string vertices = Play.Value(output, "MeshFilter.sharedMesh.vertices");
		// The first road vertex keeps its x of -12 but is no longer at (-12, 0, 0), so the
		// roughening moved it.
		Assert.StartsWith("[(-12.00, 0.", vertices);
		Assert.DoesNotContain("(-12.00, 0.00, 0.00)", vertices);
	}

	[Fact]
	public async Task TheObjectPickedOnTheDesktopIsSetInactiveOnTheDevice()
	{
		// Binding port 0 makes the system hand out a free loopback port. The listener is stopped
		// at once so that the device run can use that number.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Task<string> device = Task.Run(() => Play.Run("wait 8\nactive Menu/MainMenu/Settings false\nsleep 4\nframes 2\nshow Menu/MainMenu/Credits\n", args: "--device --port " + port));
		// Gives the device run a one-second start before the desktop run connects to it.
		await Task.Delay(1000);
		// The desktop hides Credits locally and then picks it, then picks Settings. The device
		// must log the desktop's Set Active False command and show Credits inactive, although its
		// own script never touches Credits.
		string desktop = Play.Run("wait 8\nsleep 1.5\nshow - ClientServer.connected\nactive Menu/MainMenu/Credits false\npick Menu/MainMenu/Credits\nframes 2\npick Menu/MainMenu/Settings\nframes 2\n", args: "--desktop --port " + port);
		Assert.Equal("True", Play.Value(desktop, "ClientServer.connected"));
		string onDevice = await device;
		Assert.Contains("Processing desktop command:Set Active False", onDevice);
		Assert.Contains("Menu/MainMenu/Credits: active=False", onDevice);
	}

	[Fact]
	public void PathingAnswersTheDataPathsForThePlatform()
	{
		Assert.EndsWith("=jar:file://" + System.IO.Path.Combine(System.AppContext.BaseDirectory, "Data") + "!/assets", Play.Run("pathing\n", args: "--platform Android").TrimEnd());
		Assert.EndsWith("Data/StreamingAssets", Play.Run("pathing\n").TrimEnd());
	}
}
