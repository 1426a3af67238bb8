using UnityEngine;

/// <summary>
/// The finish line. When the car enters its trigger the timer stops, the time is stored in the
/// current level and the HUD shows "LevelCompleted".
/// </summary>
public class EndCollider : MonoBehaviour {

	public static GameObject Car;
	public static bool LevelCompleted;

	void Awake () {
		LevelCompleted = false;
	}

	void OnTriggerEnter (Collider other) {
		if(LevelCompleted || Car == null || other.transform.root.gameObject != Car){
			return;
		}
		LevelCompleted = true;
		TimeCounter.PauseCounter();
		Levels.CurrentLevel.TimeToCompleteThisLevel = TimeCounter.CurrentTime;
		GameObject.Find("HUD").GetComponent<Hud>().ShowLevelControls("LevelCompleted");
	}

}
