using UnityEngine;

/// <summary>
/// GameEngine finds this component through the object name "SoundsForThisLevel" and matches clips
/// by name.
/// </summary>
public class SoundsForThisLevel : MonoBehaviour {

	// Use this for initialization
	public AudioClip[] AllSoundsForLevel;
			
}
