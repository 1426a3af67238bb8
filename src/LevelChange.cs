using UnityEngine;
using System.Collections;

public class LevelChange : MonoBehaviour {

	// Use this for initialization
	IEnumerator Start () {
		// This pauses for one second in the loading scene, then opens the scene that LoadLevel
		// stored in the static LevelToLoad.
		yield return new WaitForSeconds(1);
		Application.LoadLevel(LevelGameEngine.LevelToLoad);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
