using UnityEngine;

public class LevelGameEngine : MonoBehaviour {
	
	public SpriteText TimeToBeatDisplay;
	public bool SkipSplineAndStartGame = false;
	public Material RoadSideSnow;
    private Transform SpawnPos;
	public static string LevelToLoad;
	
	/// <summary>
	/// The target is kept in a static field, which survives the switch to "LevelChangeScene", where
	/// LevelChange reads it.
	/// </summary>
	public static void LoadLevel (string Level)
	{
		LevelToLoad = Level;
		Application.LoadLevel("LevelChangeScene");
	}
	
	// Use this for initialization
	void Start () 
	{
		//Reset the values for the Current Level
		Levels.CurrentLevel.Coins = 0;
		
		// Any road found here must have a child named "Markers". Otherwise Find returns null and
		// .gameObject throws.
		GameObject RoadTar1 = GameObject.Find("RoadTar1");
		
		if(RoadTar1)
			Destroy(RoadTar1.transform.Find("Markers").gameObject);
		
		GameObject RoadTBelowBridge1 = GameObject.Find("RoadTBelowBridge1");
		
		if(RoadTBelowBridge1)
			Destroy(RoadTBelowBridge1.transform.Find("Markers").gameObject);
	

        GameObject RoadDirtTrack1 = GameObject.Find("RoadDirtTrack1");
		
		if(RoadDirtTrack1)
			Destroy(RoadDirtTrack1.transform.Find("Markers").gameObject);
		
		// These side objects are queued on MemoryManager.ObjectsToDestroy instead of being
		// destroyed here. GameObject.Find only sees active objects.
		GameObject BootcampFence = GameObject.Find("RoadDirtTrack1/Side Objects/Bootcamp Fence");
		
		if(BootcampFence)
			MemoryManager.ObjectsToDestroy.Add(BootcampFence);
	
	
		GameObject BootcampRocks = GameObject.Find("RoadDirtTrack1/Side Objects/rocks");
		
		if(BootcampRocks)
			MemoryManager.ObjectsToDestroy.Add(BootcampRocks);
	
		GameObject BootcampRocksRight = GameObject.Find("RoadDirtTrack1/Side Objects/rocksRight");
		
		if(BootcampRocksRight)
			MemoryManager.ObjectsToDestroy.Add(BootcampRocksRight);
		
		GameObject BootcampRocksRightBig = GameObject.Find("RoadDirtTrack1/Side Objects/rocksRightBig");
		
		if(BootcampRocksRightBig)
			MemoryManager.ObjectsToDestroy.Add(BootcampRocksRightBig);
		
		GameObject BootcampGrassR = GameObject.Find("RoadDirtTrack1/Side Objects/GrassRight1");
		
		if(BootcampGrassR)
			MemoryManager.ObjectsToDestroy.Add(BootcampGrassR);
		
		GameObject BootcampGrassL = GameObject.Find("RoadDirtTrack1/Side Objects/GrassLeft1");
		
		if(BootcampGrassL)
			MemoryManager.ObjectsToDestroy.Add(BootcampGrassL);
		
		GameObject GrassOnRoad = GameObject.Find("RoadDirtTrack1/Side Objects/GrassOnRoad");
		
		if(GrassOnRoad)
			MemoryManager.ObjectsToDestroy.Add(GrassOnRoad);
				
		

        // Check if there's an alternative spawn posistion setting
        if (GameEngine.GetSettingBlock("Alternative Spawn Posistion") == "yes")
        {

            // If yes, load "SpawnPosTest" transform so the Test Vehicle can be instantiated at this posistion, so the player won't be capable to start at this place normaly.
            SpawnPos = GameObject.Find("Terrain/SpawnPosTest").transform;
        }
        else
        {

            // If no, load "SpawnPos" transform so the desired Vehicle can be instantiated at this posistion.
            SpawnPos = GameObject.Find("Terrain/SpawnPos").transform;
        }



		//Update the vehicle transform position		
		Vehicles.VehicleTransform = SpawnPos;
		
		//Spawn the vehicle
		Vehicles.InstantiateVehicle();
		
		//Update the Levels.LastLevelPlayed variable
		Levels.LastLevelPlayed = Levels.CurrentLevel.LevelName;
		
		//Start the game timer
		TimeCounter.StartCounter();
		
		//If the Time To Beat Gameobject exists...
		if(TimeToBeatDisplay){
			//Set the Time To Beat display to the correct value
			TimeToBeatDisplay.Text = TimeCounter.FormatTime(Levels.CurrentLevel.RequiredTimeToComplete);
		}
		
		
		//Inform the camera what the current vehicle is
		SmoothFollow.Car = Vehicles.CurrentVehicleGO.rigidbody;
		
		//Inform the camera what it should be focussing on
		SmoothFollow.target = Vehicles.CurrentVehicleGO.transform.Find("CameraTarget");
		
		//Flag the camera to start following the camera target (no point doing it before this)
		SmoothFollow.ShouldFollow = true;
		
		//Inform the Hud what the current vehicle is
		Hud.Car = Vehicles.CurrentVehicleGO;
		
		//Inform the EndCollider what the current vehicle is
		EndCollider.Car = Vehicles.CurrentVehicleGO;

	}
}
