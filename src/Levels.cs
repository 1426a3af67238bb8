using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// The level list from the settings blocks "Levels Fields" / "Levels", the level being played,
/// unlocking the next level and the stars earned.
/// </summary>
public static class Levels {

	private static List<Level> levelList;
	private static Level currentLevel;
	public static string LastLevelPlayed;

	public static List<Level> LevelList {
		get {
			if(levelList == null){
				levelList = new List<Level>();
				foreach(string Row in Regex.Split(GameEngine.GetSettingBlock("Levels"), "\n")){
					Level TheLevel = new Level();
					TheLevel.LevelName = Regex.Split(Row, ",")[0];
					TheLevel.LevelDescription = GameEngine.GetSettingField("Levels", TheLevel.LevelName, "LevelDescription");
					TheLevel.LevelType = GameEngine.GetSettingField("Levels", TheLevel.LevelName, "LevelType");
					TheLevel.RequiredTimeToComplete = float.Parse(GameEngine.GetSettingField("Levels", TheLevel.LevelName, "RequiredTimeToComplete"));
					TheLevel.FirstLevel = levelList.Count == 0;
					levelList.Add(TheLevel);
				}
			}
			return levelList;
		}
	}

	// Until a level is picked, the first one is played.
	public static Level CurrentLevel {
		get {
			if(currentLevel == null){
				currentLevel = LevelList[0];
			}
			return currentLevel;
		}
	}

	public static void SetCurrentLevel (string LevelName) {
		currentLevel = LevelList.Find(TheLevel => TheLevel.LevelName == LevelName);
	}

	// The level after the current one, or null after the last.
	static Level NextLevel () {
		int NextIndex = LevelList.IndexOf(CurrentLevel) + 1;
		return NextIndex < LevelList.Count ? LevelList[NextIndex] : null;
	}

	public static void ActivateNextLevel () {
		Level Next = NextLevel();
		if(Next != null){
			PlayerPrefs.SetInt("Level" + Next.LevelName + "Active", 1);
		}
	}

	public static bool NextLevelIsActive () {
		Level Next = NextLevel();
		return Next != null && Next.Active;
	}

	public static string NextLevelName () {
		Level Next = NextLevel();
		return Next == null ? string.Empty : Next.LevelName;
	}

	public static void SetStar1 () { SetStar(1); }
	public static void SetStar2 () { SetStar(2); }
	public static void SetStar3 () { SetStar(3); }

	static void SetStar (int Star) {
		PlayerPrefs.SetInt("Level" + CurrentLevel.LevelName + "Star" + Star, 1);
	}

}
