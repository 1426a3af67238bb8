using UnityEngine;
using System;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Persistent singleton that loads the settings text, plays pooled sounds, and keeps volumes and
/// play counts in PlayerPrefs.
/// </summary>
public class GameEngine : MonoBehaviour {

	public delegate IEnumerator DisplayClientMessageFunction (string Title, string MessageToDisplay, bool ShowButton);
	public static DisplayClientMessageFunction DisplayClientMessageFunctions;
	// The client message on show, so a cancel or a newer message can take it down
	private static IEnumerator ClientMessage;

	#region variables
	// Setup singleton pattern
	private static GameEngine instance;
	// This will be the loaded version of this script on the game object
	private static GameObject ThisGameObject;
	// Game Engine Ready Function - all other game scripts use this to register themselves with the game engine (Observer Pattern)
	public static event Action<string> GameEngineReady;
	// Game settings are stored in a CSV file and loaded as the gamesettings string
	public TextAsset GameSettingsText; 
	public static string GameSettings;
	// This just stores the game settings that have been loaded from the csv file.
	private string GameName;
	// List of all of the sounds that are currently playing - this is so we only play one instance of a sound
	private List<AudioSource> AllSoundsPlaying;
	// FX and music volume that are stored in game engine and persisted in PlayerPrefs
	public static float FXVolume = 0;
	public static float MusicVolume;
	// Store all music in the level
	private AudioSource Music;
	// Keeps track of whether the gameengine is loaded to avoid duplicates
	public static bool Loaded = false;
	// On the client you can automatically rotate the orientation by moving the device around
	public bool allowLandscapeOrientationFlipping = true;
	// Used for temporarily storing sounds - particularly when instantiating prefabs that make noises.
	private static AudioClip[] AllSoundsForLevel;	
	// Resetting the game will erase all saved variables and restart the game
	public bool ResetGameOnStart = false;	
	// Debug Mode will display extra messages in the debug console - the GameEngine turns off debugmode when a
	// built project is created.
	public bool DebugMode;
	//hack to get around the issue where editor script is reporting that this value is not always
	//ticked when both before initalise, not sure why as it should always be set
	public static bool StaticDebugMode;
	#endregion
	
	/// <summary>
	/// Valid only after OnEnable has set ThisGameObject. Before that, the getter dereferences null.
	/// </summary>
	public static GameEngine Instance {
		
		// GameEngine Instance Pattern - all other scripts use the GameEngine.FunctionName to call the gameengine functions.
		get {
			
			if( instance == null ){
				// this is the first time we have ever created a GameEngine - thank GOD!
				instance = ThisGameObject.GetComponent<GameEngine>();
			}
			return instance;

		}
	
	}
		
	void Awake() {
		
		// A little wierd underneath there is some culture specific (en-US) C# methods - this may break on foreign platforms
		System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");

	}
	
	// Used in prefab buttons
	void CancelClientMessageFromMessage (){
		
		CancelClientMessage();
	
	}
	
	// Cancel client message: stop its three-second wait and run its clear now
	public static void CancelClientMessage () {
	
		if(ClientMessage != null){
			Instance.StopCoroutine(ClientMessage);
			ClientMessage.MoveNext();
			ClientMessage = null;
		}
	
	}
	
	// Used by prefab buttons
	public void DisplayWaitMessageFromMessage (string MessageToDisplay){
		
		DisplayWaitMessage(MessageToDisplay);
	
	}
	
	// Display a client messages with no title that disappears after two seconds.
	public static void DisplayWaitMessage (string MessageToDisplay){
			
		DisplayClientMessage(string.Empty, MessageToDisplay, false);
	
	}
	
	/// <summary>
	/// Invoking the multicast delegate returns only the last subscriber's IEnumerator, so only that
	/// coroutine is started.
	/// </summary>
	public static void DisplayClientMessage (string Title, string MessageToDisplay, bool CloseButton) {
		
		// This will display a message to the client, whic CloseButton will cancel next time it comes through

		CancelClientMessage();

		if(DisplayClientMessageFunctions != null){
			ClientMessage = DisplayClientMessageFunctions(Title, MessageToDisplay, CloseButton);
			Instance.StartCoroutine(ClientMessage);
		}
	}

	// The game settings contain fields saved in a single spreadsheet
	public static string GetSettingBlock (string BlockName) {
		
		string StartBlock = "#" + BlockName + " Start#\n";
		string EndBlock = "#" + BlockName + " End#";
		
		// For "#App Name Start#\nZombies\n#App Name End#" this returns "Zombies". The minus one
		// drops the "\n" before the end marker, so both markers must be present.
		int StartIndex = GameSettings.IndexOf(StartBlock);
		int EndIndex = GameSettings.IndexOf(EndBlock) - 1;
		
		int StartIndexFrontTrimmed = StartIndex + StartBlock.Length;
		return GameSettings.Substring(StartIndexFrontTrimmed, EndIndex - StartIndexFrontTrimmed);
		
	}
	
	/// <summary>
	/// With "Weapons Fields" holding "Name,Damage" and a row "Pistol,5",
	/// ("Weapons","Pistol","Damage") returns "5". An unknown field leaves index 0 and returns the
	/// name itself.
	/// </summary>
	public static string GetSettingField (string Setting, string Name, string Field) {
		
		// Get field list first
		string Fields = GetSettingBlock(Setting + " Fields");
		// Split using commas
		string[] FieldArray = Regex.Split(Fields, ",");	
		// Find index
		int FieldIndex = 0;
		for(int i = 0; i <= FieldArray.Length - 1; i++){
			if(FieldArray[i] == Field){
				FieldIndex = i;
			}
		}
		
		// Get block
		string GameSettingBlock = GetSettingBlock(Setting);
		// Split by lines
		string[] Lines = Regex.Split(GameSettingBlock, "\n");
		foreach(string Line in Lines){
			// Split by commas
			string[] LineFields = Regex.Split(Line, ",");
			// The first row whose first value equals Name wins. With no match, the result is "Not
			// Found".
			if(Name == LineFields[0]){
				return LineFields[FieldIndex];
			}
		}
		return "Not Found";

	}
		
	void OnEnable () {
				
		// Tell everybody that we are using debug mode in this game.
		StaticDebugMode = DebugMode;

		// Only load this script once, check loaded flag
		if(Loaded){
			Debug.Log("There is already a gameEngine in the scene, destroy this one.");
			Destroy(gameObject);
			return;
		}
		Loaded = true;		
		
		AllSoundsPlaying = new List<AudioSource>();
		
		// Set this script reference
		ThisGameObject = gameObject;
		// This is stored as a text asset in the resource folder
		GameSettings = GameSettingsText.text;	
		
		// If the Game has changed since the last run date then we want to reset
		// PlayerPrefs to avoid conflicts. This has no security ramifications.
		string GameVersionString = GetSettingBlock("Game Version");
		// PlayerPrefs are wiped only when the version differs and the reset block is exactly
		// "yes". The new version is then stored so this happens once.
		if(GameVersionString != PlayerPrefs.GetString("Game Version") && GetSettingBlock("Reset Game settings if version has changed") == "yes"){
			Debug.Log("Game version changed from " + PlayerPrefs.GetString("Game Version") + " to " + GameVersionString + " - Resseting game variables.");
			PlayerPrefs.DeleteAll();
			PlayerPrefs.SetString("Game Version", GameVersionString);
		}
				
		
		// This branch wipes the saved game and reloads the scene; the setup below then runs on the
		// wiped values, and DontDestroyOnLoad keeps this engine through the reload.
		if(ResetGameOnStart){
			Debug.Log("Resetting Game");
			ResetGame();
			PlayerPrefs.SetString("Game Version", GameVersionString);
		}

		Application.targetFrameRate = 60;
		GameName = GetSettingBlock("App Name");
		
		// Preserve instances of this script throughout scenes
		DontDestroyOnLoad(this);
		// Adjust music and FX volume preferences
		//Adjust volume - these values are from the spreadsheet
		if(PlayerPrefs.GetInt("MusicVolumeAjusted") == 0){
			PlayerPrefs.SetFloat("FXVolume", 1f);
			PlayerPrefs.SetFloat("MusicVolume", 1f);
			PlayerPrefs.SetInt("MusicVolumeAjusted", 1);
		}
		
		FXVolume = PlayerPrefs.GetFloat("FXVolume");
		MusicVolume = PlayerPrefs.GetFloat("MusicVolume");
		RateThisApp();
		
	}

	/// <summary>
	/// Start runs after Awake and OnEnable, so listeners registered there receive "Done".
	/// </summary>
	void Start () {
		
		if(GameEngineReady != null){
			GameEngineReady("Done");
		}
		
	}

	public static void RateFromButton () {

		Application.OpenURL("market://details?id=" + Application.bundleIdentifier);

	}

	// This methods is used to control the display and Play Count of the Rate this App Screen
	void RateThisApp () {
		
		// A missing key reads as 0, so the first run stores 1.
		int PlayCount = PlayerPrefs.GetInt("GameOpenedNumberOfTimes");		
		PlayerPrefs.SetInt("GameOpenedNumberOfTimes", PlayCount + 1);
	}

	void OnApplicationPause (bool pause) {
	}

	public void AdjustMusicVolumeFromMessage(float Volume){
		
		AdjustMusicVolume(Volume);
	
	}

	public static void PlayMusic () {
		
		// Requires an object found at the path "Sounds/Music" with an AudioSource.
		GameObject MusicObject = GameObject.Find("Sounds/Music");
		
		AudioSource MusicAudio = MusicObject.GetComponent<AudioSource>();
		MusicAudio.volume = PlayerPrefs.GetFloat("MusicVolume");
		
		MusicAudio.Play();
	
	}

	/// <summary>
	/// Changes the static value and the playing source, and saves it to PlayerPrefs as
	/// AdjustFXVolume does.
	/// </summary>
	public static void AdjustMusicVolume(float Volume){
		
		GameObject MusicObject = GameObject.Find("Sounds/Music");
				
		AudioSource MusicAudio = MusicObject.GetComponent<AudioSource>();
		MusicAudio.volume = Volume;
	
		MusicVolume = Volume;	
		PlayerPrefs.SetFloat("MusicVolume", MusicVolume);

	}

	public static void AdjustFXVolume(float Volume){
		
		FXVolume = Volume;
		
		PlayerPrefs.SetFloat("FXVolume", FXVolume);
		
	}

	public static AudioSource PlaySoundPitch (string SoundToPlay, float Volume) {
		
		// "Jump-1.5" plays clip "Jump" at a fixed pitch of 1.5. Without a dash the pitch is
		// random, and parts after the second dash are ignored.
		if(SoundToPlay.Contains("-")){
			
			string[] SoundToPlayArray = SoundToPlay.Split("-"[0]);

			return PlaySound(SoundToPlayArray[0], false, true, float.Parse(SoundToPlayArray[1]), Volume, false, true, false, true);
		
		}
		
		return PlaySound(SoundToPlay, true, Volume);
		
	}

	public static AudioSource PlaySoundPitch (string SoundToPlay) {
		
		return PlaySoundPitch(SoundToPlay, 1f);
		
	}

	public static AudioSource PlaySound (string SoundToPlay, float Volume) {
		
		return PlaySound(SoundToPlay, false, Volume);
		
	}
	
	public AudioSource PlaySoundFromMessage (string SoundToPlay) {
		
		return PlaySound(SoundToPlay);
		
	}
	
	public static AudioSource PlaySound (string SoundToPlay) {
		
		return PlaySound(SoundToPlay, false, 1f);
		
	}

	private void ResetGame (){
		
		// Reset all settings
		PlayerPrefs.DeleteAll();
		
		// Restart the game
		Application.LoadLevel(Application.loadedLevelName);
	
	}
		
	public static AudioSource PlaySound (string SoundToPlay, bool RandomPitch, float Volume) {
		
		return PlaySound(SoundToPlay, RandomPitch, false, 1f, Volume, false, true, false, true);

	}

	private void Testfunction () {
		
	}
	
	public static AudioSource PlaySoundReverse (string SoundToPlay) {
	
		// A negative pitch plays backwards from the clip's end.
		return PlaySound(SoundToPlay, false, true, -1f, 1f, false, true, false, true);
		
	}
		
	public static AudioSource PlaySound (string SoundToPlay, bool Loop) {
	
		return PlaySound(SoundToPlay, false, true, 1f, 1f, Loop, true, false, true);
		
	}

	void OnLevelWasLoaded () {
		
		GameObject TemporarySoundsHolder = GameObject.Find("SoundsForThisLevel");
	
		if(TemporarySoundsHolder == null){
			return;
		}
		
		// Refreshes the clip cache per level. PlaySound fills it lazily when it is null.
		AllSoundsForLevel = TemporarySoundsHolder.GetComponent<SoundsForThisLevel>().AllSoundsForLevel;
		
	}

	/// <summary>
	/// FixedPitch overrides RandomPitch. The final volume is FXVolume times Volume, so 0.5 times
	/// 0.8 gives 0.4.
	/// </summary>
	public static AudioSource PlaySound (string SoundToPlay, bool RandomPitch, bool FixedPitch, float pitch, float Volume, bool Loop, bool SingleInstance, bool InterruptCurrentSound, bool DestroyWhenDone) {
		
		// Created before any lookup, so every failing path destroys it again.
		AudioSource newaudio = Instance.gameObject.AddComponent("AudioSource") as AudioSource;
		
		bool SoundFound = false;
		
		// This is the common area where all in game prefabs sounds are stored. The game engine is on the client's/dispatcher's computer as well - so this would break.
		if(AllSoundsForLevel == null){
			
			GameObject TemporarySoundsHolder = GameObject.Find("SoundsForThisLevel");
			if(TemporarySoundsHolder == null){
				Debug.Log("Could not play " + SoundToPlay + " because there is no gameobject called SoundsForThisLevel in the scene");	
				Destroy(newaudio);
				return null;
			}
			
			AllSoundsForLevel = TemporarySoundsHolder.GetComponent<SoundsForThisLevel>().AllSoundsForLevel;

		}
		
		foreach(AudioClip WorldSound in AllSoundsForLevel){
			// The last clip with a matching name wins.
			if(WorldSound.name == SoundToPlay){
				newaudio.clip = WorldSound;
				SoundFound = true;
			}
		}
		
		if(SoundFound == false){
			Debug.Log("Could not play sound: " + SoundToPlay + ". Add it to the list.");	
			Destroy(newaudio);
			return null;
		}
		

		if(FixedPitch){
			
			newaudio.pitch = pitch;
		
		}else if(RandomPitch){

			// Random pitch falls between 0.8 and 1.2.
			newaudio.pitch = UnityEngine.Random.Range(0.8f,1.2f);
		
		}else{

			newaudio.pitch = 1f;
		}

		newaudio.volume = FXVolume * Volume;
		
		if(newaudio.pitch < 0){
			
			// Starting at the end gives a negative pitch audio to play.
			newaudio.time = newaudio.clip.length;
		
		}
		
		// Prevents the same sound being played more than once at the same time (will ignor extra requests after first is played)
		AudioSource SameSound = null;
		if(SingleInstance){
			
			foreach(AudioSource SoundPlaying in Instance.AllSoundsPlaying){
				if(SoundPlaying.clip.name == SoundToPlay){
					
					SameSound = SoundPlaying;
				}
			}
			// If a clip with the same name is tracked, the new source is dropped. Either null is
			// returned or the existing source is replayed.
			if(SameSound != null){
				Destroy(newaudio);
				if(InterruptCurrentSound){
					newaudio = SameSound;
				}else{
					return null;
				}
			}
		}
		
		// A reused source is already tracked, so only new sources are added.
		if(SameSound == null){
			
			Instance.AllSoundsPlaying.Add(newaudio);

		}
		
		newaudio.Play();
		
		// Looping sources are never removed from the list here, so later single-instance requests
		// for that clip find them.
		if(Loop){
			
			newaudio.loop = true;
			
		}else if(DestroyWhenDone){
			
			Instance.StartCoroutine(DestroySoundWhenFinishedPlaying(newaudio));
			
		}
		
		return newaudio;

	}

	public static IEnumerator DestroySoundWhenFinishedPlaying(AudioSource Audio){
			
		// Polls once per frame until playback ends.
		while(Audio.isPlaying){
			
			yield return true;
			
		}

		// Remove from array - this ensures only a single pitch sound is heard
		Instance.AllSoundsPlaying.Remove(Audio);
		
		Destroy(Audio);
		
	}

	/// <summary>
	/// Sets activeSelf on every descendant as well as the root, so children that were off are
	/// changed too.
	/// </summary>
	public static void SetActiveRecursively (Transform Parent, bool State) {
		foreach (Transform child in Parent) {
	
			child.gameObject.SetActive(State);
			
			SetActiveRecursively(child, State);
		}
		
		Parent.gameObject.SetActive(State);
	}
	
	/// <summary>
	/// The parent's own renderer is untouched, and every descendant must have a renderer.
	/// </summary>
	public static void SetRendererRecursively (Transform Parent, bool State) {
		foreach (Transform child in Parent) {
			
			child.gameObject.renderer.enabled = State;
			
			SetRendererRecursively(child, State);
		}
	}
	
	public static void StopSound (string SoundToStop) {
	
		 // The name is appended as given, so "/Music" finds "Sounds/Music".
		 GameObject.Find("Sounds" + SoundToStop).GetComponent<AudioSource>().Stop();
		
	}
	
	void Update () {

		// Only the two landscape orientations are followed, and portrait readings are ignored.
		// Screen.orientation is assigned only when it differs.
		if(allowLandscapeOrientationFlipping){

			if(Input.deviceOrientation == DeviceOrientation.LandscapeRight  && Screen.orientation != ScreenOrientation.LandscapeRight){

				Screen.orientation = ScreenOrientation.LandscapeRight;

			}

			if(Input.deviceOrientation == DeviceOrientation.LandscapeLeft && Screen.orientation != ScreenOrientation.LandscapeLeft){

				Screen.orientation = ScreenOrientation.LandscapeLeft;

			}

		}

	}

}
