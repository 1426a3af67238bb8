/*
 * Checks start-up, the splash, sound and message handling and the main menu screens through
 * scripted runs. The start-up tests seed prefs as tab-separated name/value lines, with spaces
 * encoded as %20, and share a folder between runs so that a second start sees what the first one
 * saved. The menu tests begin from Play.ToMenu and wait for each tween before reading
 * Menu.MenuMode.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;

public class StartAndMenuTests
{
	[Fact]
	public void StartUpWipesAnOlderVersionsPrefsOnceAndCountsStarts()
	{
		string folder = Play.Folder();
		// The stored version 0.9 differs from the running 1.0, so start-up wipes the prefs,
		// dropping the seeded 99 TBucks. It then counts this as the first start and stores an FX
		// volume of 1.
		string first = Play.Run("frames 2\nprefs TBucks GameOpenedNumberOfTimes FXVolume\nshow GameEngine\n", "Game%20Version\t0.9\nTBucks\t99", folder: folder);
		Assert.Contains("Game version changed from 0.9 to 1.0", first);
		Assert.Equal("", Play.Value(first, "pref TBucks"));
		Assert.Equal("1", Play.Value(first, "pref GameOpenedNumberOfTimes"));
		Assert.Equal("1", Play.Value(first, "pref FXVolume"));
		// With the same folder the version now matches, so nothing is wiped and the start count
		// rises to 2. The 8-second wait also shows that no second game engine is reported while
		// later scenes load.
		string second = Play.Run("wait 8\nprefs GameOpenedNumberOfTimes\nshow - GameEngine.Loaded\n", folder: folder);
		Assert.DoesNotContain("Game version changed", second);
		Assert.DoesNotContain("There is already a gameEngine", second);
		Assert.Equal("2", Play.Value(second, "pref GameOpenedNumberOfTimes"));
	}

	[Fact]
	public void SplashShowsLightningAndMusicThenGoesThroughTheLevelChangeToTheMenu()
	{
		// At 5.95 s the spline, lightning and music are running; 0.6 s later the scene is
		// LevelChangeScene, and 1.2 s after that it is Menu.
		string output = Play.Run("wait 5.95\nshow Splash/Spline SplineController.Running\nshow Splash/Bolt1 LightningBolt.enabled\nshow Splash AudioSource.isPlaying\nwait 0.6\nscene\nwait 1.2\nscene\n");
		Assert.Equal("True", Play.Value(output, "SplineController.Running"));
		Assert.Equal("True", Play.Value(output, "LightningBolt.enabled"));
		Assert.Equal("LevelChangeScene", Play.Value(output, "scene", "wait 0.6"));
		Assert.Equal("Menu", Play.Value(output, "scene", "wait 1.2"));
	}

	[Fact]
	public void ExpansionFileIsFetchedOnlyWhenTheMainFileIsMissing()
	{
		string storage = Play.Folder();
		Dictionary<string, string> env = new Dictionary<string, string> { { "EXTERNAL_STORAGE", storage } };
		// EXTERNAL_STORAGE points the game at an empty temporary folder, so the main expansion
		// file is missing and the downloader reports it. Placing an empty file with the expected
		// name in the obb folder is enough to stop that report.
		Assert.Contains("GooglePlayDownloader: no main expansion file", Play.Run("frames 2\n", env: env));
		string obb = Path.Combine(storage, "Android", "obb", "com.studio.game");
		Directory.CreateDirectory(obb);
		File.WriteAllText(Path.Combine(obb, "main.1.com.studio.game.obb"), "");
		Assert.DoesNotContain("GooglePlayDownloader", Play.Run("frames 2\n", env: env));
	}

	[Fact]
	public void SoundsPlayOnceAtATimeAndAreRemovedWhenDone()
	{
		// Playing Applause twice in a row leaves a single entry, which is gone after 3.1 s.
		// Looping, the pitch given after the dash and reverse play each show in the entry's
		// suffix.
		string output = Play.Run(Play.ToMenu + "send GameEngine PlaySoundFromMessage Applause\nsend GameEngine PlaySoundFromMessage Applause\nshow GameEngine GameEngine.AllSoundsPlaying\nwait 3.1\nshow GameEngine GameEngine.AllSoundsPlaying\ncall GameEngine.PlaySound Applause true\nshow GameEngine GameEngine.AllSoundsPlaying\ncall GameEngine.PlaySound Missing\ncall GameEngine.PlaySoundPitch CarAlarm-1.5\ncall GameEngine.PlaySoundReverse crashcollision\nshow GameEngine GameEngine.AllSoundsPlaying\nsend GameEngine AdjustMusicVolumeFromMessage 0.3\nshow Sounds/Music AudioSource.volume\n");
		Assert.Equal("[Applause@1]", Play.Value(output, "GameEngine.AllSoundsPlaying", "show GameEngine"));
		Assert.Equal("[]", Play.Value(output, "GameEngine.AllSoundsPlaying", "wait 3.1"));
		Assert.Equal("[Applause@1 looping]", Play.Value(output, "GameEngine.AllSoundsPlaying", "call GameEngine.PlaySound Applause true"));
		// An unknown sound name only logs this line and adds nothing to the playing list.
		Assert.Contains("Could not play sound: Missing. Add it to the list.", output);
		Assert.Equal("[Applause@1 looping, CarAlarm@1.5, crashcollision@-1]", Play.Value(output, "GameEngine.AllSoundsPlaying", "call GameEngine.PlaySoundReverse"));
		Assert.Equal("0.3", Play.Value(output, "AudioSource.volume"));
	}

	[Fact]
	public void ClientMessageShowsInTheMenuForThreeSeconds()
	{
		// The first message shows at once. The second is sent 2 s later, is still shown 1.5 s
		// after that and is gone 3.1 s after it was sent.
		string output = Play.Run(Play.ToMenu + "send GameEngine DisplayWaitMessageFromMessage Hello\nshow ClientMessage\nwait 2\ncall GameEngine.DisplayClientMessage Second two true\nwait 1.5\nshow ClientMessage\nwait 1.6\nshow ClientMessage\n");
		Assert.Equal("Hello", Play.Value(output, "text Message", "show ClientMessage"));
		Assert.Equal("two", Play.Value(output, "text Message", "wait 1.5"));
		Assert.Equal("", Play.Value(output, "text Message", "wait 1.6"));
	}

	[Fact]
	public void MenuModesChangeWhenTheirTweensEnd()
	{
		string output = Play.Run(Play.ToMenu + "wait 2\nsend Menu SettingsButtonPressed\nshow - Menu.MenuMode\nwait 1.1\nshow - Menu.MenuMode\ncall Menu.SetModeHomeFromAnywhere\nwait 1.1\nshow - Menu.MenuMode\nsend Menu CreditsButtonPressed\nwait 1.1\nshow - Menu.MenuMode\nwait 1\nswipe up\nwait 1.1\nshow - Menu.MenuMode\nsend Menu UpgradeButtonPressed\nwait 2.6\nshow - Menu.MenuMode\nsend Menu HomeButtonPressedFromUpgrade\nwait 2.6\nsend Menu RightArrowPressed\nwait 0.1\nsend Menu StartButtonPressed\nwait 1.1\nshow - Menu.MenuMode\n");
		// These are parallel arrays: modes[i] is the mode read first after script step after[i].
		// For example, it is Busy straight after SettingsButtonPressed because the tween is still
		// running.
		string[] modes = { "Busy", "Settings", "Credits", "Home", "Upgrade" };
		string[] after = { "send Menu SettingsButtonPressed", "wait 1.1", "send Menu CreditsButtonPressed", "swipe up", "send Menu UpgradeButtonPressed" };
		for (int i = 0; i < modes.Length; i++) Assert.Equal(modes[i], Play.Value(output, "Menu.MenuMode", after[i]));
		Assert.Equal("Home", Play.Value(output, "Menu.MenuMode", "call Menu.SetModeHomeFromAnywhere"));
		// After returning home, browsing to the next vehicle and pressing Start, the mode reads
		// Home 1.1 s later.
		Assert.Equal("Home", Play.Value(output, "Menu.MenuMode", "send Menu StartButtonPressed"));
	}

	[Fact]
	public void SettingsSlidersChangeAndKeepTheVolumes()
	{
		// Each AdjustSliderDown lowers the selected slider by 0.01 from 1, so two steps give FX
		// 0.98 and one gives music 0.99. Both are saved to prefs, which are compared by prefix
		// because they may print more digits.
		string output = Play.Run(Play.ToMenu + "send Menu SelectFX\nsend Menu AdjustSliderDown\nsend Menu AdjustSliderDown\nsend Menu SelectMusic\nsend Menu AdjustSliderDown\nshow - GameEngine.FXVolume\nshow Sounds/Music AudioSource.volume\nprefs FXVolume MusicVolume\n");
		Assert.Equal("0.98", Play.Value(output, "GameEngine.FXVolume"));
		Assert.Equal("0.99", Play.Value(output, "AudioSource.volume"));
		Assert.StartsWith("0.98", Play.Value(output, "pref FXVolume"));
		Assert.StartsWith("0.99", Play.Value(output, "pref MusicVolume"));
	}

	[Fact]
	public void CreditsHaveOneLinePerLineOfAboutAndScroll()
	{
		string output = Play.Run(Play.ToMenu + "send Menu CreditsScrollBoxScrollDown\nshow CreditsList UIScrollList.Count UIScrollList.ScrollPosition\n");
		// The About text yields 8 list items, and one scroll step moves the position from 0 to
		// 0.01.
		Assert.Equal("8", Play.Value(output, "UIScrollList.Count"));
		Assert.Equal("0.01", Play.Value(output, "UIScrollList.ScrollPosition"));
		Assert.Contains("text TextItem(Clone)=\\nThank you for playing!", output);
	}

	[Fact]
	public void ShowroomShowsTheNextVehiclesSpecsLockAndPriceAndStopsScrollingWhenTouched()
	{
		// RightArrow moves to the Buggy, which is locked at a price of 500 and shows no message.
		// After 4 s the specs list has scrolled on its own, and a touch stops it, so the position
		// is the same 2 s later. Two LeftArrow presses from the Buggy land on the Truck, wrapping
		// past the first vehicle.
		string output = Play.Run(Play.ToMenu + "send Menu RightArrowPressed\nwait 0.2\nshow ClientMessage\nwait 3.8\nshow Menu/MainMenu/Home/VehicleSpecs UIScrollList.ScrollPosition\nshow Menu/MainMenu/Home/BuyButton\nsend Menu/MainMenu/Home/VehicleSpecs OnInput\nwait 2\nshow Menu/MainMenu/Home/VehicleSpecs UIScrollList.ScrollPosition\nsend Menu LeftArrowPressed\nsend Menu LeftArrowPressed\nwait 0.1\nshow - Vehicles.CurrentVehicleGO\n");
		Assert.Contains("text TextItem(Clone)=Buggy\n  text TextItem(Clone)=[Locked]", output);
		Assert.Contains("text TextItem(Clone)=AWD\n  text TextItem(Clone)=Diff Type:\n  text TextItem(Clone)=LimitedSlip", output);
		Assert.Contains("text TextItem(Clone)=1.6 Ton", output);
		Assert.Contains("text TextItem(Clone)=348 at 4031RPM", output);
		Assert.Equal("500", Play.Value(output, "text BuyButtonPrice"));
		Assert.Equal("", Play.Value(output, "text Message"));
		string before = Play.Value(output, "UIScrollList.ScrollPosition", "wait 3.8");
		Assert.NotEqual("0", before);
		Assert.Equal(before, Play.Value(output, "UIScrollList.ScrollPosition", "wait 2"));
		Assert.Equal("Truck(Clone)", Play.Value(output, "Vehicles.CurrentVehicleGO"));
	}

	[Fact]
	public void BuyingAVehicleUnlocksItOnlyWithEnoughTBucks()
	{
		// With 600 TBucks the 500 Buggy is bought, leaving 100 and setting its bought flag.
		string bought = Play.Run(Play.ToMenu + "send Menu RightArrowPressed\nwait 0.1\nsend Menu BuyButtonPressed\nwait 0.1\nprefs TBucks VehicleBuggyBought\n", Play.Prefs("TBucks", 600));
		Assert.Equal("100", Play.Value(bought, "pref TBucks"));
		Assert.Equal("1", Play.Value(bought, "pref VehicleBuggyBought"));
		// With 400 TBucks the buy is refused: the alarm plays, the counter and GetMore button
		// slide in, and the balance and flag stay as they were.
		string refused = Play.Run(Play.ToMenu + "wait 2\nsend Menu RightArrowPressed\nwait 0.1\nsend Menu BuyButtonPressed\nshow GameEngine GameEngine.AllSoundsPlaying\nshow TBucksCounter\nwait 1\nshow GetMoreButton\nprefs TBucks VehicleBuggyBought\n", Play.Prefs("TBucks", 400));
		Assert.Contains("CarAlarm", Play.Value(refused, "GameEngine.AllSoundsPlaying"));
		Assert.Contains("TBucksCounter: active=True position=(-5.90", refused);
		Assert.Contains("GetMoreButton: active=True position=(0.84, 8.15", refused);
		Assert.Equal("400", Play.Value(refused, "pref TBucks"));
		Assert.Equal("", Play.Value(refused, "pref VehicleBuggyBought"));
	}

	[Fact]
	public void LevelSelectListsLevelsWithLocksStarsAndBonusAndLoadsThePickedOne()
	{
		// Level 2 is unlocked and level 1 has one star. Four levels make a list of 4, so one step
		// right scrolls to 1/3, shown as 0.333. A second step reaches the locked level 3, whose A
		// press keeps the Menu scene; stepping back left to level 2 loads Level2 and records it as
		// last played.
		string output = Play.Run(Play.ToMenu + "show LevelSelect UIScrollList.Count\nsend Menu StartButtonPressed\nwait 1.1\nsend Menu AdjustLevelsRight\nshow LevelSelect UIScrollList.ScrollPosition\nshow LevelSelect/LevelSelectListItem(Clone)/Star(Clone)\nsend Menu AdjustLevelsRight\nsend Menu LevelSelectAButtonPressed\nwait 1.1\nscene\nsend Menu AdjustLevelsLeft\nsend Menu LevelSelectAButtonPressed\nwait 1.1\nscene\nshow - Levels.LastLevelPlayed\n", Play.Prefs("Level2Active", 1, "Level1Star1", 1));
		Assert.Equal("4", Play.Value(output, "UIScrollList.Count"));
		Assert.Contains("text LevelSelectListItem(Clone)/LevelNameText=2", output);
		Assert.Contains("text LockedLevelItem(Clone)/LevelDescriptionText=Bonus Run", output);
		Assert.Contains("text LockedLevelItem(Clone)/BonusRound(Clone)=Bonus", output);
		Assert.Contains("LevelSelect/LevelSelectListItem(Clone)/Star(Clone): active=True", output);
		Assert.Equal("0.333", Play.Value(output, "UIScrollList.ScrollPosition"));
		Assert.Equal("Menu", Play.Value(output, "scene", "send Menu LevelSelectAButtonPressed"));
		Assert.Equal("Level2", Play.Value(output, "scene"));
		Assert.Equal("2", Play.Value(output, "Levels.LastLevelPlayed"));
	}
}
