/*
 * Measures frames per second over each frequency-second window in a coroutine that Start launches.
 * It stores the result in FramesPerSec, shows it in the attached guiText only in debug mode, and
 * uses it to switch the shadow type of the lights collected at level load.
 */
using UnityEngine;
using System.Collections.Generic;

public class FPSCounter : MonoBehaviour
{
	// Initialize the FPS counter with some default values
	public static int FramesPerSec { get; protected set; }
	public float frequency = 0.5f; // The update frequency of the fps in seconds
	
	private List<Light> ShadowCastingLights = new List<Light>();

	private static bool DisplayFPS = true;

	void Start()
	{	
		StartCoroutine(FPS());
		
		if(GameEngine.StaticDebugMode){
			DisplayFPS = true;
		} else {
			// Outside debug mode the text component is removed and the flag cleared, so the loop
			// below never writes to it.
			Destroy(guiText);
			DisplayFPS = false;
		}
	}

	void OnLevelWasLoaded () {

		// Only lights whose shadows are on at load time are listed; ones later turned to None stay
		// listed, so faster frames can turn them back on.
		ShadowCastingLights.Clear();

		Light[] lightsInScene = (GameObject.FindObjectsOfType(typeof(Light)) as Light[]);
		foreach (Light light in lightsInScene) {
			if(light.shadows != LightShadows.None){
				ShadowCastingLights.Add(light);
			}
		}

	}

	private System.Collections.IEnumerator FPS()
	{
		for(;;){
			// Capture frame-per-second
			int lastFrameCount = Time.frameCount;
			float lastTime = Time.realtimeSinceStartup;
			yield return new WaitForSeconds(frequency);
			// Real time is used, so 30 frames over 0.5 real seconds gives FramesPerSec 60.
			float timeSpan = Time.realtimeSinceStartup - lastTime;
			int frameCount = Time.frameCount - lastFrameCount;
			
			// Display it
			FramesPerSec = Mathf.RoundToInt(frameCount / timeSpan);
			if(DisplayFPS) guiText.text = FramesPerSec.ToString() + " fps";
			// Adjust shadow type
			if(ShadowCastingLights.Count > 0){
				// No shadow
				if(FramesPerSec < 30){
					foreach(Light ShadowCastingLight in ShadowCastingLights){
						if(ShadowCastingLight.shadows != LightShadows.None){
							ShadowCastingLight.shadows = LightShadows.None;
						}
					}
				}		
				// Hard shadow
				if(FramesPerSec > 40){
					// Above 50 fps this loop and the soft one both run, so lights end on Soft;
					// from 30 to 40 nothing changes.
					foreach(Light ShadowCastingLight in ShadowCastingLights){
						if(ShadowCastingLight.shadows != LightShadows.Hard){
							ShadowCastingLight.shadows = LightShadows.Hard;
						}
					}
				}		
				// Soft shadow
				if(FramesPerSec > 50){
					foreach(Light ShadowCastingLight in ShadowCastingLights){
						if(ShadowCastingLight.shadows != LightShadows.Soft){
							ShadowCastingLight.shadows = LightShadows.Soft;
						}
					}
				}
	
			}
	
		}

	}
}
