/*
 * Runs the opening logo sequence after ClientLogoDisplayTime seconds. One path loads LevelToLoad
 * at once. The other starts two coroutines side by side: one moves the logo and lightning target,
 * starts the splines and enables the bolts, and the other plays this object's audio and loads the
 * level when it stops.
 */
using UnityEngine;
using System.Collections;

public class Loading : MonoBehaviour {
	
	public string LevelToLoad;
	public GameObject InAssociationWith, ClientLogo, BelvavelLogo, LightningTarget;
	public LightningBolt[] Bolts;
	public SplineController[] TheSplineControllers;
	public float ClientLogoDisplayTime = 1;
	public bool PlayMusic = false;
	
	// Use this for initialization
	IEnumerator Start () {
			
		yield return new WaitForSeconds(ClientLogoDisplayTime);
		
		// Only whether BelvavelLogo is assigned decides which path runs.
		if(BelvavelLogo != null){
			
			StartCoroutine(WaitForMusicToFinish());
			iTween.MoveTo(ClientLogo, iTween.Hash("y", 36f, "time", 1f, "easetype", "easeOutSine", "islocal", true, "delay", 2f));
			
			StartCoroutine(Lightning());
			
		}else{
			
			LoadStartScene();
			
		}

	}
	
	IEnumerator Lightning(){
		
		yield return new WaitForSeconds(2f);
		
		iTween.MoveTo(LightningTarget, iTween.Hash("y", 9.5f, "time", 1f, "easetype", "easeOutSine", "islocal", true, "delay", 2f));
		
		
		foreach(SplineController TheSplineController in TheSplineControllers){
			TheSplineController.StartSpline();
			
		}
			
			yield return new WaitForSeconds(2.8f);
			
			// Bolts switch on one at a time, 0.1 s apart, the first 4.9 s after this coroutine
			// starts.
			foreach(LightningBolt Bolt in Bolts){
				
				yield return new WaitForSeconds(0.1f);
				Bolt.enabled = true;
				
			}

	}
	
	IEnumerator WaitForMusicToFinish(){
		
		yield return new WaitForSeconds(2f);

		audio.Play();
		
		while (true){
			
			// Polling every 0.2 s means the load can start up to 0.2 s after the clip ends, and it
			// does not wait for the lightning coroutine to finish.
			yield return new WaitForSeconds(0.2f);
			if(audio.isPlaying == false){
				break;
			}
			
		}
		LoadStartScene();
		
	}
	
	void LoadStartScene () {
		
		//Set up loading indicator.
				
		GameEngine.DisplayWaitMessage("Loading");
		
		// Music should begin in the .unity file
		if(PlayMusic){
		
			GameEngine.PlayMusic();
			
		}
		
		LevelGameEngine.LoadLevel(LevelToLoad);
		
	}
	
}
