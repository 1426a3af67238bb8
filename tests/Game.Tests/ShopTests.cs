/*
 * Drives the menu's upgrade shop, store, rating and newsletter screens through scripted runs and
 * checks texts, prefs and sounds. ToUpgrades opens the upgrade screen and waits 2.6 s for its
 * tween, and ToEngineUpgrades adds the engine category on top. Runs that share one folder keep
 * their prefs; that is how a bought upgrade shows up in a later level run and how a repeat sign-up
 * is refused.
 */
using System.Collections.Generic;
using Xunit;

public class ShopTests
{
	const string ToUpgrades = Play.ToMenu + "send Menu UpgradeButtonPressed\nwait 2.6\n";
	const string ToEngineUpgrades = ToUpgrades + "send Menu EngineUpgradeItemClicked\n";

	[Fact]
	public void AnUpgradeIsPaidOnceFittedKeptAndUsedInTheLevel()
	{
		string folder = Play.Folder();
		// Starting with 1000 TBucks, buying item 2 for 500 marks it Fitted. Selecting item 1 and
		// then item 2 again ends at 300, so the second selection of item 2 costs nothing.
		string menu = Play.Run(ToEngineUpgrades + "show UpgradeMenuEngine\nsend Menu UpgradeItem2Selected\nshow UpgradeMenuEngine\nsend Menu UpgradeItem1Selected\nsend Menu UpgradeItem2Selected\nprefs TBucks\nshow Menu/MainMenu/Home/VehicleSpecs\n", Play.Prefs("TBucks", 1000), folder: folder);
		Assert.Equal("452 at 4031RPM", Play.Value(menu, "text Product2/DescriptionText", "show UpgradeMenuEngine"));
		Assert.Equal("500", Play.Value(menu, "text Product2/PriceText", "show UpgradeMenuEngine"));
		Assert.Equal("Fitted", Play.Value(menu, "text Product2/PriceText", "send Menu UpgradeItem2Selected"));
		Assert.Equal("300", Play.Value(menu, "pref TBucks"));
		// Only the output from the VehicleSpecs show onward is searched, and there the torque line
		// reads the upgraded 452 at 4031RPM.
		Assert.Contains("Torque:\n  text TextItem(Clone)=452 at 4031RPM", menu.Substring(menu.IndexOf("> show Menu/MainMenu/Home/VehicleSpecs")));
		// The second run uses the same folder, so the upgrade pref carries into the level and
		// reshapes the torque curve to peak at 455 at 4000 RPM.
		string level = Play.Run(Play.ToLevel1 + "show @car VehicleEngine.torqueCurve\n", folder: folder);
		Assert.Equal("0:0 1000:260 4000:455 6000:325", Play.Value(level, "VehicleEngine.torqueCurve"));
	}

	[Fact]
	public void ChassisUpgradesSetTheirFieldsAndTransmissionsTheirRatios()
	{
		// With 2000 TBucks this buys suspension item 3, rear wheel radius item 1 and transmission
		// item 1. After Level1 loads, the chassis fields and wheel collider 3 show the fitted
		// values, while the front wheel radius stays at 0.3.
		string output = Play.Run(ToUpgrades + "send Menu SuspensionUpgradeItemClicked\nsend Menu UpgradeItem3Selected\nsend Menu RearWheelRadiusUpgradeItemClicked\nsend Menu UpgradeItem1Selected\nsend Menu TransmissionUpgradeItemClicked\nsend Menu UpgradeItem1Selected\nframes 1\nload Level1\nwait 1\nshow @car VehicleChassis.frontSuspensionDistance VehicleChassis.rearSuspensionDistance VehicleChassis.rearWheelRadius VehicleChassis.frontWheelRadius VehicleEngine.gearRatios\nshow \"@car/Wheel Collider 3\" WheelCollider.radius WheelCollider.suspensionDistance\n", Play.Prefs("TBucks", 2000));
		Assert.Equal("0.8", Play.Value(output, "VehicleChassis.frontSuspensionDistance"));
		Assert.Equal("0.8", Play.Value(output, "VehicleChassis.rearSuspensionDistance"));
		Assert.Equal("0.35", Play.Value(output, "VehicleChassis.rearWheelRadius"));
		Assert.Equal("0.3", Play.Value(output, "VehicleChassis.frontWheelRadius"));
		// Gear ratios print as gear:ratio, from reverse (-1) through neutral (0) to fifth gear.
		Assert.Equal("-1:-3.5 0:0 1:3.22 2:2.024 3:1.38 4:1.012 5:0.828", Play.Value(output, "VehicleEngine.gearRatios"));
		Assert.Equal("0.35", Play.Value(output, "WheelCollider.radius"));
		Assert.Equal("0.8", Play.Value(output, "WheelCollider.suspensionDistance"));
	}

	[Fact]
	public void AnUpgradeWithoutEnoughTBucksIsRefused()
	{
		// 999 TBucks is one short of item 3's price of 1000, so the buy plays the alarm and brings
		// in the GetMore button, and it leaves both the balance and the upgrade pref untouched.
		string output = Play.Run(ToEngineUpgrades + "send Menu UpgradeItem3Selected\nshow GameEngine GameEngine.AllSoundsPlaying\nwait 1\nshow GetMoreButton\nshow UpgradeMenuEngine\nprefs TBucks UpgradeJeepEngine3\n", Play.Prefs("TBucks", 999));
		Assert.Contains("CarAlarm", Play.Value(output, "GameEngine.AllSoundsPlaying"));
		Assert.Contains("GetMoreButton: active=True position=(-2.77, 5.71", output);
		Assert.Equal("1000", Play.Value(output, "text Product3/PriceText"));
		Assert.Equal("999", Play.Value(output, "pref TBucks"));
		Assert.Equal("", Play.Value(output, "pref UpgradeJeepEngine3"));
	}

	[Fact]
	public void TheControllerWalksTheUpgradeItems()
	{
		// Item order is checked relative to the starting item: one step back gives Rear Wheel
		// Radius, and two steps forward from there give Transmission.
		string output = Play.Run(ToUpgrades + "send Menu SelectPreviousUpgradeItem\nshow - Products.CurrentProductMenuItem\nsend Menu SelectNextUpgradeItem\nsend Menu SelectNextUpgradeItem\nshow - Products.CurrentProductMenuItem\n");
		Assert.Equal("Rear Wheel Radius", Play.Value(output, "Products.CurrentProductMenuItem", "send Menu SelectPreviousUpgradeItem"));
		Assert.Equal("Transmission", Play.Value(output, "Products.CurrentProductMenuItem"));
	}

	[Fact]
	public void StoreShowsTheProductsAndAnUnpaidPurchaseAddsNoTBucks()
	{
		// Opening the store moves the menu up to y 100, and three AdjustProductsUp steps select
		// tbucks.large, whose billing answer is not paid. The message shows and TBucks stay at 10.
		// Closing and waiting 0.6 s returns to Upgrade mode with the menu back at y 1 and the
		// product buttons gone.
		string output = Play.Run(ToUpgrades + "send Menu GetMoreButtonPressed\nshow Menu\nshow Store\nsend Menu AdjustProductsUp\nsend Menu AdjustProductsUp\nsend Menu AdjustProductsUp\nsend Menu StoreBuyButtonPressed\nshow ClientMessage\nprefs TBucks\nsend Store CloseButtonPressed\nwait 0.6\nshow - Menu.MenuMode\nshow Menu\nshow Store\n", Play.Prefs("TBucks", 10));
		Assert.Contains("Menu: active=True position=(0.00, 100.00", output);
		Assert.Contains("text ProductButton(Clone)/Title=5000 TBucks\n  text ProductButton(Clone)/Description=A bag of TBucks\n  text ProductButton(Clone)/Price=$2.99", output);
		Assert.Contains("text CloseStoreButton(Clone)/Label=Close", output);
		Assert.Contains("Billing: tbucks.large not paid", output);
		Assert.Equal("The purchase was not completed.", Play.Value(output, "text Message"));
		Assert.Equal("10", Play.Value(output, "pref TBucks"));
		Assert.Equal("Upgrade", Play.Value(output, "Menu.MenuMode"));
		Assert.Contains("Menu: active=True position=(0.00, 1.00", output);
		// Only the output after the last show Store is searched, so product buttons shown earlier
		// do not count.
		Assert.DoesNotContain("ProductButton(Clone)", output.Substring(output.LastIndexOf("> show Store")));
	}

	[Fact]
	public void RatingGivesTBucks()
	{
		// Rating from the free screen opens the store page, sets GameWasRated to 1 and shows 250
		// TBucks on the counter.
		string output = Play.Run(Play.ToMenu + "send Menu ShowFreeScreen\nsend Menu RateButtonPressed\nwait 0.6\nshow TBucksCounter\nprefs GameWasRated\n");
		Assert.Equal("250", Play.Value(output, "text ."));
		Assert.Equal("1", Play.Value(output, "pref GameWasRated"));
		Assert.Contains("Application.OpenURL: market://details?id=com.studio.game", output);
	}

	/// <summary>
	/// In the sign-up script the keyboard asks first for a name and then for an email. The address
	/// is formatted into {0}, and the message, prefs and button are read after the reply.
	/// </summary>
	const string SignUp = Play.ToMenu + "send Menu ShowFreeScreen\nsend Menu NewsLetterSignup\nshow FreeTBucks\ntype Alice\nshow FreeTBucks\ntype {0}\nshow ClientMessage\nprefs TBucks\nwait 1\nshow FreeTBucks/NewsletterButton\n";

	[Fact]
	public void NewsletterSignUpGivesTBucksOnceAndRemovesTheButton()
	{
		string folder = Play.Folder();
		// A valid address earns 250 TBucks once and removes the button, and the meant argument
		// marks that object as expected to be missing.
		string output = Play.Run(string.Format(SignUp, "alice@example.org"), folder: folder, meant: "host: no object FreeTBucks/NewsletterButton");
		Assert.Equal("Enter Your Name:", Play.Value(output, "text KeyboardPrompt", "show FreeTBucks"));
		Assert.Equal("Enter Your Email Address:", Play.Value(output, "text KeyboardPrompt", "type Alice"));
		// The name and email are sent URL-encoded, with the @ sign as %40 and the empty last name
		// as a plus.
		Assert.Contains("Addnew.php?FirstName=Alice&LastName=+&Email=alice%40example.org", output);
		Assert.Equal("Thank you!", Play.Value(output, "text Subject"));
		Assert.Equal("250", Play.Value(output, "pref TBucks"));
		Assert.Contains("host: no object FreeTBucks/NewsletterButton", output);
		// Repeating with the same folder and 5 TBucks returns the already-signed-up message and
		// gives no reward.
		string again = Play.Run(string.Format(SignUp, "alice@example.org"), Play.Prefs("TBucks", 5), folder: folder);
		Assert.Equal("This e-mail address is already signed up.", Play.Value(again, "text Message"));
		Assert.Equal("5", Play.Value(again, "pref TBucks"));
	}

	[Fact]
	public void NewsletterShowsTheServersErrorOrThatThereIsNoConnection()
	{
		// An address with no domain gets the server's error text and no TBucks, and the button
		// stays.
		string output = Play.Run(string.Format(SignUp, "alice"));
		Assert.Equal("Oops!", Play.Value(output, "text Subject"));
		Assert.Equal("Please enter a valid e-mail address.", Play.Value(output, "text Message"));
		Assert.Equal("", Play.Value(output, "pref TBucks"));
		Assert.Contains("FreeTBucks/NewsletterButton: active=True", output);
		// A proxy on an unreachable local port makes the request fail, which gives the
		// no-connection message.
		string offline = Play.Run(string.Format(SignUp, "bob@example.org"), env: new Dictionary<string, string> { { "http_proxy", "http://127.0.0.1:9" } });
		Assert.Equal("Could not connect to the internet.", Play.Value(offline, "text Message"));
	}
}
