using UnityEngine;

/// <summary>
/// The level timer. Each level starts at 0; StartCounter starts or resumes it, PauseCounter pauses
/// it, and the time is shown on TimeText as minutes:seconds.
/// </summary>
public class TimeCounter : MonoBehaviour {

	public SpriteText TimeText;
	public static float CurrentTime;
	private static bool Counting;

	// Awake runs before LevelGameEngine.Start starts the counter.
	void Awake () {
		CurrentTime = 0;
		Counting = false;
	}

	void Update () {
		if(Counting){
			CurrentTime += Time.deltaTime;
		}
		if(TimeText){
			TimeText.Text = FormatTime(CurrentTime);
		}
	}

	public static void StartCounter () {
		Counting = true;
	}

	public static void PauseCounter () {
		Counting = false;
	}

	// 75 seconds gives "1:15".
	public static string FormatTime (float Seconds) {
		int WholeSeconds = Mathf.FloorToInt(Seconds);
		return (WholeSeconds / 60) + ":" + (WholeSeconds % 60).ToString("00");
	}

}
