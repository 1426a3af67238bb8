using UnityEngine;

/// <summary>
/// Placed in a scene to create the GameEngine and optional game-specific prefab only when no
/// GameEngine has loaded.
/// </summary>
public class LoadGameEngine : MonoBehaviour {
	
	// Setup singleton pattern
	private static LoadGameEngine instance;
	private static GameObject ThisGameObject;
	public GameObject GameEnginePrefab, GameSpecificPrefab;

	public static LoadGameEngine Instance {
		
		get {
			
			if( instance == null ){
								
				// Works inside Awake because ThisGameObject is assigned first.
				instance = ThisGameObject.GetComponent<LoadGameEngine>();

			}

			return instance;

		}
	
	}
	
	void Awake () {
		
		// Store reference to this loader
		ThisGameObject = gameObject;
		
		// Game Engine hasnt loaded yet - load it
		if(GameEngine.Loaded == false){
			
			// Instantiate the game engine in the scene
			GameObject TemporaryGameEngine = Instantiate(Instance.GameEnginePrefab, new Vector3 (0,0,0), Quaternion.identity) as GameObject;
			// GameEngine.OnEnable runs during Instantiate, so Loaded is already true after that
			// call.
			TemporaryGameEngine.name = "GameEngine";
			TemporaryGameEngine.transform.parent = transform.parent;
			// Keeps the loader's parent, and with it both instantiated children, across scene
			// loads. A parent must exist.
			DontDestroyOnLoad(transform.parent);

			// Instantiate the game specific prefab 
			if(GameSpecificPrefab != null){
				
				GameObject TemporaryGameSpecificPrefab = Instantiate(Instance.GameSpecificPrefab, new Vector3 (0,0,0), Quaternion.identity) as GameObject;
				TemporaryGameSpecificPrefab.name = "GameSpecific";
				TemporaryGameSpecificPrefab.transform.parent = transform.parent;
				
			}
		
		}

	}

}
