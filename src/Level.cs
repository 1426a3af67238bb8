using UnityEngine;

/// <summary>
/// One row of the settings table "Levels". Whether it is unlocked and which stars it has earned
/// are kept in PlayerPrefs, so they survive a restart; the first level is always unlocked.
/// </summary>
public class Level {

	public string LevelName;
	public string LevelDescription;
	public string LevelType;
	public float RequiredTimeToComplete;
	public float TimeToCompleteThisLevel;
	public int Coins;
	public bool FirstLevel;

	public bool Active {
		get { return FirstLevel || PlayerPrefs.GetInt("Level" + LevelName + "Active") == 1; }
	}

	public bool Star1 { get { return HasStar(1); } }
	public bool Star2 { get { return HasStar(2); } }
	public bool Star3 { get { return HasStar(3); } }

	bool HasStar (int Star) {
		return PlayerPrefs.GetInt("Level" + LevelName + "Star" + Star) == 1;
	}

}
