using UnityEngine;

/// <summary>
/// Hud keeps static state, and static fields survive scene loads, so values left from the previous
/// level carry over until something resets them.
/// </summary>
public class Hud : MonoBehaviour {

	public static bool ShowHint = true;
	public static string LevelControlStatus =  "NotShowing";
	public static GameObject Car;
	public GameObject GoButton, Gas;
	public GameObject StopButton;
	public GameObject LeanLeftButton;
	public GameObject LeanRightButton, Lean;
	public GameObject Hint;
	public GameObject PauseButton;
	public GameObject ResumeButton;
	public GameObject UpgradeButton;
	public GameObject GamePausedHeading;
	public GameObject GameFailedHeading;
	public GameObject LevelCompletedHeading;
	public GameObject StarsBackground;
	public GameObject LevelControlBackground;
	public GameObject StarPrefab;
	public GameObject QuitButton;
	public GameObject RetryButton;
	public GameObject NextButton;
	public GameObject AllLevelsCompleted;
	public GameObject OuyaButtons;
	public GameObject OuyaYButton;
	public GameObject OuyaOButton;
	public GameObject OuyaDPadRightButton;
	static GameObject ThisGameObject;
	
	static Hud instance;
	
	/// <summary>
	/// Found lazily from the object saved in Start, so static callers such as HideHint need Start
	/// to have run first.
	/// </summary>
	public static Hud Instance
	{
	   get 
	   {
	      if (instance == null)
	      {
	         instance = (Hud)ThisGameObject.GetComponent(typeof(Hud));
	      }
	      return instance;
	   }
	}
		
	
	/// <summary>
	/// The level-control panel is switched off here so that later tweens begin from an inactive
	/// panel.
	/// </summary>
	void Start () 
	{
		//Make an instance of this GameObject	
		ThisGameObject = gameObject;
		//Show the Hint at first
		ShowHint = true;
		//Animate the Buttons in
		BringInButtons(true);
		//Get the LevelControls and all their components and disable them to start with
		DisableLevelControl();
	}
	
	
		
	// Take out the Hint box
	public static void HideHint()
	{
		//Check that we need to take out the hint
		if(ShowHint){
			// Cleared before tweening, so a second call does nothing instead of restarting the
			// move.
			ShowHint = false;
			//Make sure it's not tweening anywhere
			iTween.Stop(Instance.Hint);
			//Move it out screen
			iTween.MoveTo(Instance.Hint, iTween.Hash("y", -150f, "time", 0.3f, "easetype", "easeOutSine", "islocal", true, "onComplete", "DisableHint", "onCompleteTarget", ThisGameObject));
		}	
	}	
	
	
	// Disable the Hint as it's now off screen
	void DisableHint()
	{	
		// Called by iTween when the hint finishes moving off screen.
		Instance.Hint.SetActive(false);
	}
	
	
	// Moves the Buttons out and Level Control Buttons in
	void BringInButtons(bool ShowHint)
	{
		// Go Button - Bring in
		GoButton.SetActive(true);
		// The parameter ShowHint hides the static field, so here the argument decides, not the
		// global flag.
		iTween.MoveTo(GoButton, iTween.Hash("y", 0.85f, "time", 0.5f, "easetype", "easeOutSine", "islocal", true));
		
		// Stop Button - Bring in
		StopButton.SetActive(true);
		iTween.MoveTo(StopButton, iTween.Hash("y", 0f, "time", 0.5f, "easetype", "easeOutSine", "islocal", true, "delay", 0.3f));
		
		// Left Lean Button - Bring in
		LeanLeftButton.SetActive(true);
		iTween.MoveTo(LeanLeftButton, iTween.Hash("y", 0f, "time", 1.5f, "easetype", "easeOutSine", "islocal", true, "delay", 1f));
	
		// Right Lean Button - Bring in
		LeanRightButton.SetActive(true);
		iTween.MoveTo(LeanRightButton, iTween.Hash("y", 0f, "time", 1.5f, "easetype", "easeOutSine", "islocal", true, "delay", 1f));
		
		//Only show the hint if need be
		if(ShowHint == true)
		{		
			//Hint - Bring in
			Hint.SetActive(true);
			iTween.MoveTo(Hint, iTween.Hash("y", -154.7f, "time", 2f, "easetype", "easeOutSine", "islocal", true, "delay", 1.5f));
		}
		//Pause Button - Bring in
		PauseButton.SetActive(true);
		// The status is set to "Not Showing" only when this tween finishes, after a 2s delay plus
		// 0.5s, which is 2.5s in. Until then ShowLevelControls ignores requests.
		iTween.MoveTo(PauseButton, iTween.Hash("y", -152f, "time", 0.5f, "easetype", "easeOutSine", "islocal", true, "delay", 2f, "onComplete", "LevelControlIsOut", "onCompleteTarget", ThisGameObject));
	}
	
	
	// Set the flag to for when the level control is out
	void LevelControlIsOut()
	{
		LevelControlStatus = "Not Showing";
	}

	
	
	// Moves the Buttons out
	void TakeOutButtons()
	{
		// All of these go to y -2 with no delay. Each one is tweened only and deactivated later in
		// DisableButtons.
		iTween.MoveTo(GoButton, iTween.Hash("y", -2f, "time", 0.5f, "easetype", "easeOutSine", "islocal", true));
		
		// Stop Button - Take Out
		iTween.MoveTo(StopButton, iTween.Hash("y", -2f, "time", 0.5f, "easetype", "easeOutSine", "islocal", true));
		
		// Left Lean Button - Take Out
		iTween.MoveTo(LeanLeftButton, iTween.Hash("y", -2f, "time", 1.5f, "easetype", "easeOutSine", "islocal", true));

		// Right Lean Button - Take Out
		iTween.MoveTo(LeanRightButton, iTween.Hash("y", -2f, "time", 1.5f, "easetype", "easeOutSine", "islocal", true));
		
		//Hint - Take Out
		iTween.MoveTo(Hint, iTween.Hash("y", -150f, "time", 2f, "easetype", "easeOutSine", "islocal", true, "onComplete", "DisableButtons", "onCompleteTarget", ThisGameObject));
		
		//Pause Button - Take Out
		iTween.MoveTo(PauseButton, iTween.Hash("y", -151f, "time", 0.5f, "easetype", "easeOutSine", "islocal", true));	
	}
	
	
	// Disable the buttons as they're now off screen
	void DisableButtons()
	{	
		GoButton.SetActive(false);
		StopButton.SetActive(false);
		LeanLeftButton.SetActive(false);
		LeanRightButton.SetActive(false);
		Hint.SetActive(false);
		PauseButton.SetActive(false);
	}
	
	
	
	
		//Bring in the background for when the game is completed, failed or paused
	void BringInLevelControl(string Mode)
	{
		//Code to wake-up Inactive GameObject's Children
		GameEngine.SetActiveRecursively(LevelControlBackground.transform.parent, true);
		
		// BACKGROUND - Bring In
		iTween.MoveTo(LevelControlBackground, iTween.Hash("y", 7.45f, "time", 0.5f, "easetype", "easeOutSine", "islocal", true));
		
		//When a level is completed...
		if(Mode == "LevelCompleted")
		{
			// LEVEL COMPLETED HEADING - Bring In
			iTween.MoveTo(LevelCompletedHeading, iTween.Hash("y", 9.74f, "time", 0.5f, "easetype", "easeOutSine", "islocal", true, "delay", 0.3f));		
			
			//Activate the next level
			Levels.ActivateNextLevel();
			
			//If this is NOT the last level
			if(Levels.NextLevelIsActive())
			{
				//Move in the Next Level Button
				iTween.MoveTo(NextButton, iTween.Hash("y", 5.43f, "time", 0.5f, "easetype", "easeOutSine", "islocal", true, "delay", 1.5f));
				GameEngine.PlaySound("Applause");
			}
		
			else
			{
				//Bring in the All Levels Completed Heading
				iTween.MoveTo(AllLevelsCompleted, iTween.Hash("y", 8.7f, "time", 0.5f, "easetype", "easeOutSine", "islocal", true, "delay", 1.5f));
				GameEngine.PlaySound("AllLevelsCompleted");
				OuyaDPadRightButton.SetActive(false);
			}
			
			//Activate the Star
			Levels.SetStar1();
			
			//Create a Star and give it the correct parent
			GameObject Star = (GameObject)Instantiate(StarPrefab);
			Star.transform.parent = StarsBackground.transform;
		
			// Set the Local Position of the star
			Star.transform.localPosition = new Vector3(-1.359191f, -0.1899414f, -0.1f);
			
			//Collect all the coins in the scene
			GameObject[] CoinArray = GameObject.FindGameObjectsWithTag("Coin");
			
			//If there are no coins left in the scene...
			if(CoinArray.Length == 0)
			{
				//Activate the second Star
				Levels.SetStar2();
				
				//Create a Star and give it the correct parent
				GameObject Star2 = (GameObject)Instantiate(StarPrefab);
				Star2.transform.parent = StarsBackground.transform;
		
				// Set the Local Position of the star
				Star2.transform.localPosition = new Vector3(-0.1076255f, -0.114563f, -0.1f);
			}
			
			
			
			//If the completed time is below the requirement then...
			if(Levels.CurrentLevel.TimeToCompleteThisLevel < Levels.CurrentLevel.RequiredTimeToComplete)
			{
				//Activate the Star
				Levels.SetStar3();
				
				//Create Star 3
				GameObject Star3 = (GameObject)Instantiate(StarPrefab);
				Star3.transform.parent = StarsBackground.transform;
		
				// Set the Local Position of the star
				Star3.transform.localPosition = new Vector3(1.219335f, -0.114563f, -0.1f);
			}
		}
		
		
		
		//When the game is paused...
		if(Mode == "Pause")
		{
			//UPGRADE BUTTON - Bring In
			iTween.MoveTo(UpgradeButton, iTween.Hash("y", -154.5155f, "x", 3.122618f, "time", 0.5f, "easetype", "easeOutSine", "islocal", true, "delay", 2f));

			
			// GAME PAUSED HEADING - Bring In
			iTween.MoveTo(GamePausedHeading, iTween.Hash("y", 9.76f, "time", 0.5f, "easetype", "easeOutSine", "islocal", true, "delay", 0.3f));
			
			//If the next level is active...
			Debug.Log("Current level is: " + Levels.CurrentLevel.LevelName + " and it is active: " + Levels.NextLevelIsActive());
			// Unlike the other modes, only Pause activates NextButton explicitly before moving it
			// in.
			if(Levels.NextLevelIsActive())
			{			
				//Bring in the Next Level button
				NextButton.SetActive(true);
				iTween.MoveTo(NextButton, iTween.Hash("y", 5.43f, "time", 0.5f, "easetype", "easeOutSine", "islocal", true, "delay", 1.5f));
			}
			
			else
			{
				OuyaDPadRightButton.SetActive(false);
			}
		}
		
		
		
		//When the player fails the level...
		if(Mode == "Failed")
		{
			OuyaYButton.SetActive(false);
			OuyaOButton.SetActive(false);
			// GAME FAILED HEADING - Bring In
			iTween.MoveTo(GameFailedHeading, iTween.Hash("y", 9.76f, "time", 0.5f, "easetype", "easeOutSine", "islocal", true, "delay", 0.3f));
			
			//If the next level is active...
			if(Levels.NextLevelIsActive())
			{			
				//Bring in the Next Level button
				iTween.MoveTo(NextButton, iTween.Hash("y", 5.43f, "time", 0.5f, "easetype", "easeOutSine", "islocal", true, "delay", 1.5f));
			}
			
			else
			{
				OuyaDPadRightButton.SetActive(false);
			}
		}
		
		
		// STARS BACKGROUND - Bring In
		iTween.MoveTo(StarsBackground, iTween.Hash("y", 7.88f, "time", 0.5f, "easetype", "easeOutSine", "islocal", true, "delay", 0.3f));
	
		
		// QUIT BUTTON - Bring In
		iTween.MoveTo(QuitButton, iTween.Hash("y", 5.45f, "time", 0.5f, "easetype", "easeOutSine", "islocal", true, "delay", 1f));

		
		// RETRY BUTTON - Bring In
		iTween.MoveTo(RetryButton, iTween.Hash("y", 5.42f, "time", 0.5f, "easetype", "easeOutSine", "islocal", true, "delay", 1.25f));

		
		//When the game is paused...
		if(Mode == "Pause")
		{
			// RESUME BUTTON - Bring In
			iTween.MoveTo(ResumeButton, iTween.Hash("y", -152f, "time", 0.5f, "easetype", "easeOutSine", "islocal", true, "delay", 2f, "onComplete", "LevelControlIsIn", "onCompleteTarget", ThisGameObject));
		}

		
		
		
	}
	
	
	// Set the flag to for when the level control is in
	void LevelControlIsIn()
	{
		LevelControlStatus = "Showing";
	}
	


	
	/// <summary>
	/// Every tween here takes 0.5s with no delay, so DisableLevelControl, attached to the resume
	/// tween, runs after all of them finish.
	/// </summary>
	void TakeOutLevelControl()
	{
		// BACKGROUND - Take Out
		iTween.MoveTo(LevelControlBackground, iTween.Hash("y", 1.56f, "time", 0.5f, "easetype", "easeOutSine", "islocal", true));
		
			// LEVEL COMPLETED HEADING - Take Out
		iTween.MoveTo(LevelCompletedHeading, iTween.Hash("y", 4.18f, "time", 0.5f, "easetype", "easeOutSine", "islocal", true));		
		
		// GAME PAUSED HEADING - Take Out
		iTween.MoveTo(GamePausedHeading, iTween.Hash("y", 4.17f, "time", 0.5f, "easetype", "easeOutSine", "islocal", true));
		
		// GAME FAILED HEADING - Take Out
		iTween.MoveTo(GameFailedHeading, iTween.Hash("y", 4.17f, "time", 0.5f, "easetype", "easeOutSine", "islocal", true));
		
		
		// STARS BACKGROUND - Take Out
		iTween.MoveTo(StarsBackground, iTween.Hash("y", 2.55f, "time", 0.5f, "easetype", "easeOutSine", "islocal", true));
	
		
		// QUIT BUTTON - Take Out
		iTween.MoveTo(QuitButton, iTween.Hash("y", 3.28f, "time", 0.5f, "easetype", "easeOutSine", "islocal", true));
		
		
		// RETRY BUTTON - Take Out
		iTween.MoveTo(RetryButton, iTween.Hash("y", 3.56f, "time", 0.5f, "easetype", "easeOutSine", "islocal", true));
		
		
		// NEXT BUTTON - Take Out
		iTween.MoveTo(NextButton, iTween.Hash("y", 3.6f, "time", 0.5f, "easetype", "easeOutSine", "islocal", true));
		
		
		// RESUME BUTTON - Take Out
		iTween.MoveTo(ResumeButton, iTween.Hash("y", -151f, "time", 0.5f, "easetype", "easeOutSine", "islocal", true, "onComplete", "DisableLevelControl", "onCompleteTarget", ThisGameObject));
		
		// UPGRADE BUTTON - Take Out
		iTween.MoveTo(UpgradeButton, iTween.Hash("y", -158.9782f, "time", 0.5f, "easetype", "easeOutSine", "islocal", true));
		
		OuyaButtons.SendMessage("Restore", "Hide");
	}
	
	
	// Disable the Level Controls - Called by OnComplete above
	void DisableLevelControl()
	{
		GameEngine.SetActiveRecursively(LevelControlBackground.transform.parent, false);
	}
	
	
	
	
	
	/// <summary>
	/// The status gate in ShowLevelControls means the timer and hint are still changed even when
	/// the panel doesn't open.
	/// </summary>
	void PauseButtonPressed()
	{
		//Hide the Hint if it's displayed, before the take-out tweens start on it
		HideHint();
		//Take out the buttons and Bring in the Level Controls
		PromptForUpgrade();
		//Pause the game timer
		TimeCounter.PauseCounter();
	}
	
	
	// Prompts the player to upgrade if they pause
	void PromptForUpgrade()
	{
		ShowLevelControls("Pause");	
	}
	
	
	// When the player clicks Yes
	void YesButtonPressed()
	{
		Upgrade();
	}
	
	
	// When the player clicks Not Now
	void NotNowButtonPressed()
	{
		//Take out the Not Now Button
		iTween.MoveTo(UpgradeButton, iTween.Hash("y", -158.9782f, "time", 0.5f, "easetype", "easeOutSine", "islocal", true, "onComplete", "DisableNotNowButton", "onCompleteTarget", ThisGameObject));
		
		// This has no effect unless the status is "Not Showing".
		ShowLevelControls("Pause");
	}

	
	
	// Disable the buttons as they're now off screen
	void DisableNotNowButton()
	{	
		GameEngine.SetActiveRecursively(UpgradeButton.transform, false);
	}
	
	
	public void ShowLevelControls(string Mode)
	{
		// "Bringing in" is set at once, so repeated presses during the animation are ignored.
		if(LevelControlStatus == "Not Showing")
		{
			LevelControlStatus = "Bringing in";
			//Take out the Buttons
			TakeOutButtons();
		
			//Bring in the Level Controls
			BringInLevelControl(Mode);
			
			// When the game is paused, stop the vehicle
			VehicleChassis Control = Car.GetComponent<VehicleChassis>();
			Control.brake = 1f;
		}
	}
	
	
	void ResumeButtonPressed()
	{
		// Resume only responds once the pause panel has finished coming in.
		if(LevelControlStatus == "Showing")
		{
			//Take out the Level Controls
			LevelControlStatus = "Taking Out";
			TakeOutLevelControl();
		
			//Bring in the Buttons
			BringInButtons(false);
			
			//Resume the game timer
			TimeCounter.StartCounter();
		}
	}
	
	
	void QuitButtonPressed()
	{
		//Load the Select Level Screen
		LevelGameEngine.LoadLevel("Menu");
	}
	
	
		
	void RetryButtonPressed()
	{
		//Load the Level Again
		LevelGameEngine.LoadLevel(Application.loadedLevelName);
		//Stops the NextButton being accidently pressed after dying
		LevelControlStatus = "Not Showing";
	}
	
	void UpgradeButtonPressed()
	{
		Upgrade();
	}
	
	void Upgrade ()
	{
		// Skip to Upgrade menu screen in Main Menu when Main Menu level loads.
		PlayerPrefs.SetInt("SkipToUpgrade", 1);
		// Then load
		LevelGameEngine.LoadLevel("Menu");
	}
	
	
	void NextButtonPressed()
	{
		//Get the next levels name
		string NextLevelName = Levels.NextLevelName();
		
		//Set the current level
		Levels.SetCurrentLevel(NextLevelName);
		
		// For example, a next level named "3" loads the scene "Level3".
		string LevelName = "Level" + NextLevelName;
		LevelGameEngine.LoadLevel(LevelName);
	}
	
	
	public static void DisplayCoins () 
	{
		
	}
}
