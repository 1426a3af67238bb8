/*
 * Loads the shipped settings text into GameEngine and checks its lookups. A named block comes back
 * as its raw lines, and a field is found by row key and column name. An unknown column returns the
 * row key itself, and an unknown row returns Not Found.
 */
using System;
using System.IO;
using Xunit;

public class SettingsTests
{
	[Fact]
	public void BlocksAndFieldsAnswerFromTheShippedSettingsFile()
	{
		GameEngine.GameSettings = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "GameSettings.txt"));
		Assert.Equal("Hill Climb Driving", GameEngine.GetSettingBlock("App Name"));
		Assert.Equal("1,Bootcamp,Normal,60\n2,Dirt Hills,Normal,75\n3,Rock Valley,Normal,90\n4,Bonus Run,Bonus,45", GameEngine.GetSettingBlock("Levels"));
		Assert.Equal("75", GameEngine.GetSettingField("Levels", "2", "RequiredTimeToComplete"));
		Assert.Equal("Buggy", GameEngine.GetSettingField("Vehicles", "Buggy", "NoSuchField"));
		Assert.Equal("Not Found", GameEngine.GetSettingField("Vehicles", "Bus", "Price"));
		Assert.Equal("3200", GameEngine.GetSettingField("Upgrades", "Rear Spring", "Value2"));
	}
}
