/*
 * Runs the main menu of a vehicle game. Start fills the credits, level-select and vehicle-spec
 * lists, and iTween slides whole panels on and off screen. The static MenuMode string records
 * which screen is showing. It reads "Busy" while a transition plays, and only an iTween onComplete
 * callback sets the new screen, once the motion ends. A second static flag, BumperMode, is set to
 * "Busy" by the step-by-step navigation handlers and back to "Done" after a short delay or
 * animation. Each vehicle spawned through Vehicles is turned into a display model by
 * LockVehicleAfterDelay. The static members (Instance, Show, Hide, RefreshSpecs) reach the single
 * menu through ThisGameObject, so Start must have run before any of them is called.
 */
using UnityEngine;
using System.Collections;

public class Menu : MonoBehaviour {

	public GameObject MainMenu;
	public GameObject Home;
	public GameObject Settings;
	public GameObject Credits;

	public GameObject StartButton;
	public GameObject StartButtonLock;
	public GameObject ActualStartButton;
	public GameObject SettingsButton;
	public GameObject CreditsButton;
	public GameObject BuyButton;
	public SpriteText BuyButtonPrice;
	public GameObject UpgradeButton;
	public GameObject UpgradeButtons;
	public GameObject UpgradeMenu;
	public GameObject UpgradeMenuEngine;
	public GameObject UpgradeMenuTransmission;
	public GameObject UpgradeMenuGeneric;

	public GameObject GetMoreButton;

	public GameObject LevelSelectScrollBoxGo;
	
	public Transform VehicleLaunchPos;
	public int CurrentVehicle;

	int LevelSelectIndex;
	int ProductIndex;
	
	/// <summary>
	/// Holds "Home", "Settings", "Credits", "LevelSelect", "Upgrade", or "Busy" while a panel tween
	/// runs. Every check compares exact strings, so a misspelt mode matches no branch.
	/// </summary>
	public static string MenuMode = "Home";
	/// <summary>
	/// ShowMenu reads this to pick the screen to return to: "Home" returns Home, and any other
	/// value returns Upgrade. Nothing in this class assigns it.
	/// </summary>
	public static string ModeBeforeStore = "Home";
	string SavedMenuMode = "Home";
	/// <summary>
	/// Written here as "Busy" by navigation handlers and reset to "Done" by
	/// SetBumperModeDoneAfterDelay or BumperModeDone. No code in this class reads it.
	/// </summary>
	public static string BumperMode = "Done";
	public UIScrollList CreditsScrollBox;
	public UIScrollList VehicleSpecsScrollBox;
	public TextAsset AboutTextDoc;
	public GameObject playerItemPrefabWhite;
	public GameObject playerItemPrefabBlack;
	public GameObject playerItemPrefab;
	
	public GameObject Music;
	public UISlider MusicSlider;
	public UISlider EffectsSlider;
	/// <summary>
	/// Stamped by IgnoreFingerGestures whenever a slider or scroll list is touched. Swipes within
	/// 0.9 s of this time are ignored, so dragging a control does not also count as a swipe.
	/// </summary>
	float TimeOfLastInput;
	public UIScrollList LevelSelectScrollBox;
	
	public GameObject LevelSelectListItemPrefab;
	public GameObject LevelSelectListItemDisabledPrefab;
	public GameObject StarPrefab;
	public GameObject BonusRoundPrefab;
	
	public Camera MainCam;
	public GameObject RotatingWheel;
	public GameObject RotatingWheelBase;
	public GameObject EngineCurve;
	public GameObject GearRatioCurve;
	public Texture2D TorqueCurveTexture;
	public Texture2D TorqueCurveTexture1;
	public Texture2D TorqueCurveTexture2;
	public Texture2D TorqueCurveTexture3;
	public Texture2D TransmissionCurveTexture1;
	public Texture2D TransmissionCurveTexture2;
	public Texture2D TransmissionCurveTexture3;
	public Texture2D EmptyTorqueCurveTexture;
	public Texture2D GearRatioCurveTexture;
	public Texture2D EmptyGearRatioCurveTexture;

	/// <summary>
	/// Set in Start and used only by Instance and as the onCompleteTarget of every iTween callback.
	/// The iTween callbacks are found by method name on this object.
	/// </summary>
	static GameObject ThisGameObject;
	
	public GameObject[] UpgradeItems;
	/// <summary>
	/// Index into UpgradeItems. It wraps at both ends in SelectNext/SelectPreviousUpgradeItem.
	/// </summary>
	int CurrentUpgradeItem;
	public GameObject StorekitScript;
	public GameObject OuyaButtons;
	public GameObject OuyaAButton;
	public GameObject OuyaAButtonClone;
	public GameObject OuyaOButtonClone;
	public GameObject OuyaOButton;
	public GameObject EffectsSliderGO;
	public GameObject MusicSliderGO;
	public GameObject FreeTBucks;
	public GameObject FacebookFreeButton;
	public GameObject NewsletterFreeButton;
	public GameObject FreeTBucksButton;

	/// <summary>
	/// While true, Update auto-scrolls the spec list. Touching the list clears it, and only the
	/// next SpinStartButton sets it again.
	/// </summary>
	bool ShouldScrollSpecs = true;

	/// <summary>
	/// Shared by the two entry stages in Update: first the name prompt (ShowKeyboard), then the
	/// email prompt (ShowKeyboardEmail). At most one of the two flags is true at a time.
	/// </summary>
	TouchScreenKeyboard keyboard;
	bool ShowKeyboardEmail=false;
	bool ShowKeyboard=false;
	public SpriteText KeybordEntryText;
	public SpriteText KeybordPromptText;
	public SpriteText ClientMessageSubject;
	public SpriteText ClientMessageMessage;
	
	/// <summary>
	/// Chooses which slider AdjustSliderUp/Down change: "Music" or "FX", set by SelectMusic and
	/// SelectFX.
	/// </summary>
	string SliderToAdjust="Music";
	
	static Menu instance;
	public static Menu Instance
	{
        get
		{
			// Filled lazily from the object stored in Start. If Start has not run, ThisGameObject
			// is still null and this line throws.
			if (instance == null)
			{
				
				instance = ThisGameObject.GetComponent<Menu>();
			}
			return instance;
        }
	}
	
	/// <summary>
	/// Hold the name typed in the first keyboard stage until the email stage completes and both are
	/// sent together.
	/// </summary>
	string Name=string.Empty;
	string Email=string.Empty;
	
	/// <summary>
	/// Example with four items: index 3 wraps to 0. The old item is deactivated before the index
	/// moves, so only one item is active at a time.
	/// </summary>
	void SelectNextUpgradeItem()
	{
		UpgradeItems[CurrentUpgradeItem].SendMessage("DeActivate");
		if(CurrentUpgradeItem<UpgradeItems.Length-1)
		{
			CurrentUpgradeItem++;
		}
		else
		{
			CurrentUpgradeItem=0;
		}
		HighlightUpgradeItem();
	}
	
	void SelectPreviousUpgradeItem()
	{
		UpgradeItems[CurrentUpgradeItem].SendMessage("DeActivate");
		if(CurrentUpgradeItem>0)
		{
			CurrentUpgradeItem--;
		}
		else
		{
			// Stepping back from 0 wraps to the last item, Length-1.
			CurrentUpgradeItem=UpgradeItems.Length-1;
		}
		HighlightUpgradeItem();
	}
	
	void HighlightUpgradeItem()
	{
		BumperMode="Busy";
		// Dispatches by naming convention: an item named "Engine" invokes EngineUpgradeItemClicked
		// on this object. Each UpgradeItems entry must therefore be named after one of the
		// ...UpgradeItemClicked handlers.
		gameObject.SendMessage(UpgradeItems[CurrentUpgradeItem].name+"UpgradeItemClicked");
		UpgradeItems[CurrentUpgradeItem].SendMessage("Activate");
		StartCoroutine(SetBumperModeDoneAfterDelay());
	}
	
		/// <summary>
		/// Registered with GameEngine.DisplayClientMessageFunctions in Start. It shows the title
		/// and message, then clears both after 3 s.
		/// </summary>
		IEnumerator DisplayClientMessageFunction(string Title, string MessageToDisplay, bool ShowButton)
	{
		Debug.Log("Title:"+Title+" - MessageToDisplay:"+MessageToDisplay);
		ClientMessageSubject.Text=Title;
		ClientMessageMessage.Text=MessageToDisplay;
		
		yield return new WaitForSeconds(3);
		// Unity's == reports a destroyed component as null, so if the menu was torn down during
		// the 3 s wait the clearing is skipped.
		if(ClientMessageSubject!=null)
		{
			ClientMessageSubject.Text=string.Empty;
			ClientMessageMessage.Text=string.Empty;
		}
	}
	void OnDestroy()
	{
		// Removes the handler added in Start so GameEngine does not call back into a destroyed
		// menu.
		GameEngine.DisplayClientMessageFunctions-=DisplayClientMessageFunction;
	}
	void Start () {
		ThisGameObject=gameObject;
		GameEngine.DisplayClientMessageFunctions+=DisplayClientMessageFunction;
		KeybordEntryText.Text=string.Empty;
		
		MusicSlider.AddValueChangedDelegate(MusicSliderValueChanged);
		EffectsSlider.AddValueChangedDelegate(EffectsSliderValueChanged);
		LevelSelectScrollBox.AddValueChangedDelegate(LevelSelectScrollBoxValueChanged);
		CreditsScrollBox.AddInputDelegate(CreditsScrollBoxInput);
		VehicleSpecsScrollBox.AddInputDelegate(VehicleSpecsScrollBoxInput);
		
		// PlayerPrefs.GetFloat returns 0 for a missing key, so on first run both volumes start at
		// 0.
		float MusicVolume=PlayerPrefs.GetFloat("MusicVolume");
		Music.audio.volume=MusicVolume;
		MusicSlider.Value=MusicVolume;
		
		float FXVolume=PlayerPrefs.GetFloat("FXVolume");
		EffectsSlider.Value=FXVolume;
		
		// Splits on the first character of "\r\n", a carriage return, and each resulting piece
		// becomes one credits line.
		string[] Lines=AboutTextDoc.text.Split(new char[]{"\r\n"[0]});
		
		foreach(string TheLine in Lines)
		{
			CreditsScrollBox.CreateItem(playerItemPrefab,TheLine);
		}
		
		// Adds one list entry per level in LevelList order, so the LevelSelectIndex used by
		// AdjustLevelsLeft/Right counts in the same order. Active levels get name, description,
		// optional bonus badge and one star per earned flag at fixed offsets. Inactive levels use
		// the disabled prefab, which gets no name text.
		foreach(Level TheLevel in Levels.LevelList)
		{
			if(TheLevel.Active)
			{
				IUIListObject NewLevelSelectListItem=LevelSelectScrollBox.CreateItem(LevelSelectListItemPrefab);
				Transform LevelNameTextTransform=NewLevelSelectListItem.transform.Find("LevelNameText");
				SpriteText LevelNameText=LevelNameTextTransform.gameObject.GetComponent<SpriteText>();
				LevelNameText.Text=TheLevel.LevelName;
				
				Transform LevelDescriptionTextTransform=NewLevelSelectListItem.transform.Find("LevelDescriptionText");
				SpriteText LevelDescriptionText=LevelDescriptionTextTransform.gameObject.GetComponent<SpriteText>();
				LevelDescriptionText.Text=TheLevel.LevelDescription;

				if(TheLevel.LevelType=="Bonus")
				{
					GameObject TheBonusRoundGo=Instantiate(BonusRoundPrefab) as GameObject;
					TheBonusRoundGo.transform.parent=NewLevelSelectListItem.transform;
					TheBonusRoundGo.transform.localPosition=new Vector3(0.5f,0.25f,-1);
				}
				
				if(TheLevel.Star1)
				{
					GameObject TheGo=Instantiate(StarPrefab) as GameObject;
					TheGo.transform.parent=NewLevelSelectListItem.transform;
					TheGo.transform.localPosition=new Vector3(-0.49f,0.25f,-1);
				}
				if(TheLevel.Star2)
				{
					GameObject TheGo=Instantiate(StarPrefab) as GameObject;
					TheGo.transform.parent=NewLevelSelectListItem.transform;
					TheGo.transform.localPosition=new Vector3(-0.04f,0.26f,-1);	
				}
				if(TheLevel.Star3)
				{
					GameObject TheGo=Instantiate(StarPrefab) as GameObject;
					TheGo.transform.parent=NewLevelSelectListItem.transform;
					TheGo.transform.localPosition=new Vector3(0.38f,0.18f,-1);		
				}
			}
			else
			{
				IUIListObject NewLevelSelectListItem=LevelSelectScrollBox.CreateItem(LevelSelectListItemDisabledPrefab);
				Transform LevelDescriptionTextTransform=NewLevelSelectListItem.transform.Find("LevelDescriptionText");
				SpriteText LevelDescriptionText=LevelDescriptionTextTransform.gameObject.GetComponent<SpriteText>();
				LevelDescriptionText.Text=TheLevel.LevelDescription;
				
				if(TheLevel.LevelType=="Bonus")
				{
					GameObject TheBonusRoundGo=Instantiate(BonusRoundPrefab) as GameObject;
					TheBonusRoundGo.transform.parent=NewLevelSelectListItem.transform;
					// The disabled prefab has its own layout, hence a different badge offset from
					// the active one at (0.5, 0.25).
					TheBonusRoundGo.transform.localPosition=new Vector3(1.6f,0.96f,-1);
				}
			}
		}
		
		// A one-shot flag: it is cleared before acting, so only this menu load opens straight into
		// the upgrade view, and the next one shows the home buttons.
		if(PlayerPrefs.GetInt("SkipToUpgrade")==1)
		{
			PlayerPrefs.SetInt("SkipToUpgrade",0);
			UpgradeButtonPressed();
		}
		else
		{
			BringInButtons();
		}
		
		// The launch transform is assigned before InstantiateVehicle, the same order
		// BuyButtonPressed uses when it respawns a purchased vehicle.
		Vehicles.VehicleTransform=VehicleLaunchPos;
		Vehicles.InstantiateVehicle();
		
		SpinStartButton();
		
		// Turns the freshly spawned vehicle into a static display model and fills the spec list.
		StartCoroutine(LockVehicleAfterDelay(Vehicles.CurrentVehicleGO));
		
		DestroyFreeButtons();
	}
	
	/// <summary>
	/// Removes each free-offer button whose PlayerPrefs completion key is 1. Only when none is left
	/// does it also remove FreeTBucksButton, the button that opens the offers.
	/// </summary>
	void DestroyFreeButtons()
	{
		bool ButtonsStillAvailable=false;
		PlayerPrefs.SetInt("FacebookLoginCompleted",1);
		if(PlayerPrefs.GetInt("FacebookLoginCompleted")==1)
		{
			Destroy(FacebookFreeButton);
		}
		else
		{
			ButtonsStillAvailable=true;
		}
		
		if(PlayerPrefs.GetInt("NewsletterSignupCompleted")==1)
		{
			Destroy(NewsletterFreeButton);
		}
		else
		{
			ButtonsStillAvailable=true;
		}
		
		if(!ButtonsStillAvailable)
		{
			Destroy(FreeTBucksButton);
		}
	}
	
	void HomeButtonPressedFromUpgrade()
	{
		RemovePreviousUpgradeMenu();
		BringInButtons();
	}
	/// <summary>
	/// Only the StartButton tween carries the onComplete, so MenuMode reads "Busy" until it lands
	/// at 2.5 s. The Settings button arrives at 2.0 s (1.0 delay + 1.0), Credits at 2.5 s and the
	/// spec box at 3.0 s. Upgrade buttons and menu are pushed off-screen (y 20 and 10) at the same
	/// time.
	/// </summary>
	void BringInButtons()
	{
		SetModeBusy();
		
		iTween.MoveTo(StartButton,iTween.Hash("y",2.9f,"time",2.5f,"easetype","easeOutSine","islocal",true,"onComplete","SetModeHome","onCompleteTarget",ThisGameObject));
		iTween.MoveTo(SettingsButton,iTween.Hash("y",1.12f,"time",1.0f,"easetype","easeOutSine","islocal",true,"delay",1.0f));
		iTween.MoveTo(CreditsButton,iTween.Hash("y",0.88f,"time",1.0f,"easetype","easeOutSine","islocal",true,"delay",1.5f));
		iTween.MoveTo(VehicleSpecsScrollBox.gameObject,iTween.Hash("y",3.1f,"time",1.0f,"easetype","easeOutSine","islocal",true,"delay",2.0f));
		iTween.MoveTo(UpgradeButtons,iTween.Hash("y",20f,"time",0.5f,"easetype","easeOutSine","islocal",true));
		iTween.MoveTo(UpgradeMenu,iTween.Hash("y",10f,"time",0.5f,"easetype","easeOutSine","islocal",true));
	}
	
	/// <summary>
	/// The reverse of BringInButtons. Home controls leave the screen, upgrade buttons reach y 0 in
	/// 0.5 s and the upgrade menu reaches y 1 after its 1.5 s delay, at 2.0 s. MenuMode becomes
	/// "Upgrade" only when StartButton finishes at 2.5 s.
	/// </summary>
	void TakeOutButtons()
	{
		SetModeBusy();
		
		iTween.MoveTo(StartButton,iTween.Hash("y",5.3f,"time",2.5f,"easetype","easeOutSine","islocal",true,"onComplete","SetModeUpgrade","onCompleteTarget",ThisGameObject));
		iTween.MoveTo(SettingsButton,iTween.Hash("y",-3.5f,"time",1.0f,"easetype","easeOutSine","islocal",true));
		iTween.MoveTo(CreditsButton,iTween.Hash("y",-3.4f,"time",1.0f,"easetype","easeOutSine","islocal",true));
		iTween.MoveTo(VehicleSpecsScrollBox.gameObject,iTween.Hash("y",7.0f,"time",1.0f,"easetype","easeOutSine","islocal",true));
		iTween.MoveTo(UpgradeButtons,iTween.Hash("y",0f,"time",0.5f,"easetype","easeOutSine","islocal",true));
		iTween.MoveTo(UpgradeMenu,iTween.Hash("y",1f,"time",0.5f,"easetype","easeOutSine","islocal",true,"delay",1.5f));
	}
	
	/// <summary>
	/// Called by name from iTween's onComplete and directly from ShowMenu.
	/// </summary>
	void SetModeUpgrade()
	{
		MenuMode="Upgrade";
	}
	
	/// <summary>
	/// Selects the entry the highlight currently sits on. BumperMode is set to "Busy" here with no
	/// reset scheduled in this method.
	/// </summary>
	void LevelSelectAButtonPressed()
	{
		BumperMode="Busy";
		LevelSelectScrollBox.SetSelectedItem(LevelSelectIndex);
	}
	
	/// <summary>
	/// Scroll fraction between 0 and 1, advanced by Update and reset to 0 by SpinStartButton.
	/// </summary>
	float VehicleSpecsScrollBoxPosistion;
	
	/// <summary>
	/// Only items whose object name contains "LevelSelectListItem" proceed. The level name is read
	/// back from the entry's own LevelNameText, and the scene loaded is "Level" plus that text,
	/// e.g. a level named "3" loads "Level3".
	/// </summary>
	void LevelSelectScrollBoxValueChanged(IUIObject obj)
	{
		IUIListObject TheObject=LevelSelectScrollBox.SelectedItem;
		if(TheObject.gameObject.name.Contains("LevelSelectListItem"))
		{
			Transform LevelNameTextTransform=TheObject.transform.Find("LevelNameText");
			SpriteText LevelNameText=LevelNameTextTransform.gameObject.GetComponent<SpriteText>();
			
			string LevelName=LevelNameText.Text;
			Levels.SetCurrentLevel(LevelName);
			LoadLevel("Level" + LevelName);
		}
	}
	
	
	public static void LoadLevel(string Level)
	{
		LevelGameEngine.LoadLevel(Level);
	}
	
	/// <summary>
	/// Applies the volume to the music source and GameEngine and persists it, so Start restores it
	/// next time. The input stamp keeps the drag from also counting as a swipe.
	/// </summary>
	void MusicSliderValueChanged(IUIObject obj)
	{
		IgnoreFingerGestures();
		
		Music.audio.volume=MusicSlider.Value;
		GameEngine.MusicVolume=MusicSlider.Value;
		PlayerPrefs.SetFloat("MusicVolume",MusicSlider.Value);
	}
	/// <summary>
	/// Each call moves the credits list by 0.01 of its length while the position is at most 1. A
	/// call moves it by at most 0.01 past either end.
	/// </summary>
	void CreditsScrollBoxScrollDown()
	{
		if(CreditsScrollBox.ScrollPosition<=1)
		{
			CreditsScrollBox.ScrollListTo(CreditsScrollBox.ScrollPosition + 0.01f);
		}
	}
	
	void CreditsScrollBoxScrollUp()
	{
		if(CreditsScrollBox.ScrollPosition>=0)
		{
			CreditsScrollBox.ScrollListTo(CreditsScrollBox.ScrollPosition - 0.01f);
		}
	}
	
	/// <summary>
	/// Stops at the last entry. The highlight is refreshed even when the index did not move, in
	/// which case Previous and Next are the same item and its pulse restarts.
	/// </summary>
	void AdjustLevelsRight()
	{
		int PreviousIndex=LevelSelectIndex;
		if(LevelSelectIndex<LevelSelectScrollBox.Count-1)
		{
			BumperMode="Busy";
			LevelSelectIndex++;
			IUIListObject NewSelection=LevelSelectScrollBox.GetItem(LevelSelectIndex);
			LevelSelectScrollBox.ScrollToItem(NewSelection,0.25f);
			StartCoroutine(SetBumperModeDoneAfterDelay());
		}
		HightlightLevelSelection(PreviousIndex,LevelSelectIndex);
	}
	
		/// <summary>
		/// Stops any tween on the previous entry and resets its scale to 1, then starts an endless
		/// ping-pong pulse of 1.05 over 0.5 s on the new entry. OuyaAButtonClone is re-parented to
		/// that entry, placed at local (2,2,-0.1) and slid to (1,1,-0.1). All three coordinates of
		/// Temp are overwritten, so the position it starts from never matters.
		/// </summary>
		void HightlightLevelSelection(int Previous,int Next)
	{
		GameObject PreviousButton=LevelSelectScrollBox.GetItem(Previous).gameObject;
		iTween.Stop(PreviousButton);
		PreviousButton.transform.localScale=new Vector3(1,1,1);
		
		GameObject NextButton=LevelSelectScrollBox.GetItem(Next).gameObject;
		iTween.ScaleBy(NextButton,iTween.Hash("amount",new Vector3(1.05f,1.05f,1.05f),"time",0.5f,"easetype","easeOutSine","islocal",true,"looptype","pingPong"));
		OuyaAButtonClone.transform.parent=NextButton.transform;
		Vector3 Temp=OuyaAButtonClone.transform.position;
		Temp.x=2f;
		Temp.y=2f;
		Temp.z=-0.1f;
		OuyaAButtonClone.transform.localPosition=Temp;
		Temp.x=1f;
		Temp.y=1f;
		Temp.z=-0.1f;
		iTween.MoveTo(OuyaAButtonClone,iTween.Hash("position",Temp,"time",0.5f,"easetype","easeOutSine","islocal",true));
	}
	
	void AdjustLevelsLeft()
	{
		int PreviousIndex=LevelSelectIndex;
		if(LevelSelectIndex>0)
		{
			BumperMode="Busy";
			LevelSelectIndex--;
			IUIListObject NewSelection=LevelSelectScrollBox.GetItem(LevelSelectIndex);
			LevelSelectScrollBox.ScrollToItem(NewSelection,0.25f);
			StartCoroutine(SetBumperModeDoneAfterDelay());
		}
		HightlightLevelSelection(PreviousIndex,LevelSelectIndex);
	}
	/// <summary>
	/// The 0.25 s wait matches the 0.25 s ScrollToItem in the level handlers, so BumperMode returns
	/// to "Done" when the scroll ends.
	/// </summary>
	IEnumerator SetBumperModeDoneAfterDelay()
	{
		yield return new WaitForSeconds(0.25f);
		BumperMode="Done";
	}
	/// <summary>
	/// Steps the slider chosen by SliderToAdjust down by 0.01 while its value is at least 0.
	/// Setting Value fires the matching value-changed delegate, which applies the volume.
	/// </summary>
	void AdjustSliderDown()
	{
		if(SliderToAdjust=="Music" && MusicSlider.Value>=0)
		{
			MusicSlider.Value -= 0.01f;
		}
		if(SliderToAdjust=="FX" && EffectsSlider.Value>=0)
		{
			EffectsSlider.Value -= 0.01f;
		}
	}
	
	/// <summary>
	/// Stops the FX pulse and starts a 1.1 ping-pong pulse on the music slider, so only the slider
	/// being adjusted pulses.
	/// </summary>
	void SelectMusic()
	{
		SliderToAdjust="Music";
		iTween.Stop(EffectsSliderGO);
		iTween.ScaleBy(MusicSliderGO,iTween.Hash("amount",new Vector3(1.1f,1.1f,1.1f),"time",0.25f,"easetype","easeOutSine","islocal",true,"looptype","pingPong"));
	}
	
	void SelectFX()
	{
		SliderToAdjust="FX";
		iTween.Stop(MusicSliderGO);
		iTween.ScaleBy(EffectsSliderGO,iTween.Hash("amount",new Vector3(1.1f,1.1f,1.1f),"time",0.25f,"easetype","easeOutSine","islocal",true,"looptype","pingPong"));
	}
	
	void AdjustSliderUp()
	{
		if(SliderToAdjust=="Music" && MusicSlider.Value<=1)
		{
			MusicSlider.Value += 0.01f;
		}
		if(SliderToAdjust=="FX" && EffectsSlider.Value<=1)
		{
			EffectsSlider.Value += 0.01f;
		}
	}
	
	void CreditsScrollBoxInput(ref POINTER_INFO ptr)
	{
		IgnoreFingerGestures();
	}
	
	/// <summary>
	/// Any touch on the spec list stops auto-scrolling so the player's own scrolling is not
	/// overridden, and also blocks swipes briefly.
	/// </summary>
	void VehicleSpecsScrollBoxInput(ref POINTER_INFO ptr)
	{
		ShouldScrollSpecs=false;
		
		IgnoreFingerGestures();
	}
	
	void EffectsSliderValueChanged(IUIObject obj)
	{
		IgnoreFingerGestures();
		// Plays a button sound so the new effects level can be heard at once.
		GameEngine.AdjustFXVolume(EffectsSlider.Value);
		GameEngine.PlaySound("ButtonSound");	
	}
	void OnEnable()
	{
		// Subscribed and unsubscribed in OnEnable/OnDisable so a disabled menu gets no swipe
		// events.
		FingerGestures.OnFingerSwipe += FingerGestures_OnFingerSwipe;
	}
	void OnDisable()
	{
		FingerGestures.OnFingerSwipe -= FingerGestures_OnFingerSwipe;
	}
	void IgnoreFingerGestures()
	{
		TimeOfLastInput=Time.time;
	}
	void FingerGestures_OnFingerSwipe (int fingerIndex, Vector2 startPos, FingerGestures.SwipeDirection direction, float velocity)
    {
		// Swipes within 0.9 s of a slider or list touch are ignored. Of the branches below, only
		// an upward swipe on the Credits screen does anything: it goes back home.
		if(((Time.time - TimeOfLastInput)>0.9f))
		{
			if(direction == FingerGestures.SwipeDirection.Up && MenuMode=="Home")
			{
			}
			if(direction == FingerGestures.SwipeDirection.Up && MenuMode=="Credits")
			{
				HomeButtonPressedFromCredits();
			}
			if(direction == FingerGestures.SwipeDirection.Down && MenuMode=="Home")
			{
			}
			
			
			if(direction == FingerGestures.SwipeDirection.Down && MenuMode=="Settings")
			{
			}
			
			if(direction == FingerGestures.SwipeDirection.Right && MenuMode!="Settings" &&  MenuMode=="Home")
			{
			}
			
			if(direction == FingerGestures.SwipeDirection.Left && MenuMode=="LevelSelect")
			{
			}
		}
	}
	
	void CreditsButtonPressed()
	{
		SetModeBusy();
		// Home slides out to x = -10 as Credits slides in to x = 0 over 1 s. MenuMode stays "Busy"
		// until the Home tween completes.
		iTween.MoveTo(Home,iTween.Hash("x",-10f,"time",1.0f,"easetype","easeOutSine","islocal",true,"onComplete","SetModeCredits","onCompleteTarget",ThisGameObject));
		iTween.MoveTo(Credits,iTween.Hash("x",0f,"time",1.0f,"easetype","easeOutSine","islocal",true));
		
		GameEngine.PlaySoundPitch("ButtonSound");
	}
	
	void SetModeCredits()
	{
		MenuMode="Credits";
	}
	
	void SettingsButtonPressed()
	{
		SetModeBusy();
		// Mirror of CreditsButtonPressed: Home exits to the right (x = 10) and the screen is
		// marked Settings after 1 s.
		iTween.MoveTo(Home,iTween.Hash("x",10f,"time",1.0f,"easetype","easeOutSine","islocal",true,"onComplete","SetModeSettings","onCompleteTarget",ThisGameObject));
		iTween.MoveTo(Settings,iTween.Hash("x",0f,"time",1.0f,"easetype","easeOutSine","islocal",true));
		
		GameEngine.PlaySoundPitch("ButtonSound");
	}
	
	void SetModeSettings()
	{
		MenuMode="Settings";
	}
	/// <summary>
	/// Routes to the return handler for the current screen. In "Home" or "Busy" nothing happens, so
	/// a call made mid-transition is dropped.
	/// </summary>
	public static void SetModeHomeFromAnywhere()
	{
		if(MenuMode=="Settings")
		{
			Instance.HomeButtonPressedFromSettings();
		}
		if(MenuMode=="Credits")
		{
			Instance.HomeButtonPressedFromCredits();
		}
		if(MenuMode=="LevelSelect")
		{
			Instance.HomeButtonPressedFromLevelSelect();
		}
		if(MenuMode=="Upgrade")
		{
			Instance.HomeButtonPressedFromUpgrade();
		}
	}
	
	/// <summary>
	/// Unlike the outbound handlers, this does not set Busy first, so MenuMode still reads
	/// "Settings" until Home arrives back at x = 0 after 1 s.
	/// </summary>
	void HomeButtonPressedFromSettings()
	{
		iTween.MoveTo(Home,iTween.Hash("x",0f,"time",1.0f,"easetype","easeOutSine","islocal",true,"onComplete","SetModeHome","onCompleteTarget",ThisGameObject));
		iTween.MoveTo(Settings,iTween.Hash("x",-10f,"time",1.0f,"easetype","easeOutSine","islocal",true));
		GameEngine.PlaySoundPitch("ButtonSound");
	}
	
	void SetModeHome()
	{
		MenuMode="Home";
	}
	
	void SetModeBusy()
	{
		MenuMode="Busy";
	}
	
	void HomeButtonPressedFromCredits()
	{
		iTween.MoveTo(Home,iTween.Hash("x",0f,"time",1.0f,"easetype","easeOutSine","islocal",true,"onComplete","SetModeHome","onCompleteTarget",ThisGameObject));
		iTween.MoveTo(Credits,iTween.Hash("x",10f,"time",1.0f,"easetype","easeOutSine","islocal",true));
		GameEngine.PlaySoundPitch("ButtonSound");
	}
	
	void StartButtonPressed()
	{
		// A locked vehicle cannot start: it plays the car alarm instead of opening level select.
		if(Vehicles.CurrentVehicle.Active)
		{
			SetModeBusy();
			// The main menu rises to y = 6 in 1 s and the level list slides in over 1.5 s.
			// MenuMode becomes "LevelSelect" when the main menu finishes.
			iTween.MoveTo(MainMenu,iTween.Hash("y",6f,"time",1.0f,"easetype","easeOutSine","islocal",true,"onComplete","SetModeLevelSelect","onCompleteTarget",ThisGameObject));
			iTween.MoveTo(LevelSelectScrollBoxGo, iTween.Hash("x",-0.4f,"time",1.5f,"easetype","easeOutSine","islocal",true));
			GameEngine.PlaySoundPitch("ButtonSound");
			StartCoroutine(SwitchMainCam(false));
		}
		else
		{
			GameEngine.PlaySound("CarAlarm");
		}
	}
	
	void SetModeLevelSelect()
	{
		MenuMode="LevelSelect";
	}
	
	void HomeButtonPressedFromLevelSelect()
	{
		iTween.MoveTo(MainMenu,iTween.Hash("y",1f,"time",1.0f,"easetype","easeOutSine","islocal",true));
		// The onComplete sits on the slower 1.5 s list tween, so Home is set only after both
		// panels finish.
		iTween.MoveTo(LevelSelectScrollBoxGo, iTween.Hash("x",9f,"time",1.5f,"easetype","easeOutSine","islocal",true,"onComplete","SetModeHome","onCompleteTarget",ThisGameObject));
		GameEngine.PlaySoundPitch("ButtonSound");
		StartCoroutine(SwitchMainCam(true));
	}
	
	/// <summary>
	/// The order is reversed by direction. When hiding, the wheel renderers switch off at once and
	/// Home is deactivated after 0.5 s. When showing, Home is activated at once and the wheel
	/// renderers return after 0.5 s.
	/// </summary>
	IEnumerator SwitchMainCam(bool OnOff)
	{
		if(OnOff==false)
		{
			
			RotatingWheel.renderer.enabled=OnOff;
			RotatingWheelBase.renderer.enabled=OnOff;
		}
		else
		{
			Home.SetActive(OnOff);
		}
		yield return new WaitForSeconds(0.5f);
		Home.SetActive(OnOff);
		RotatingWheel.renderer.enabled=OnOff;
		RotatingWheelBase.renderer.enabled=OnOff;
	}
	
	void LeftArrowPressed()
	{	
		// BumperMode returns to "Done" through the SpinStartButton that GetPreviousVehicle runs,
		// when its spin tween completes.
		BumperMode="Busy";
		StartCoroutine(GetPreviousVehicle());
	}
	
	IEnumerator GetPreviousVehicle()
	{	
		GameEngine.DisplayClientMessage(string.Empty,"Loading..",false);
		// The short wait lets at least one frame draw the "Loading.." message before the vehicle
		// swap runs.
		yield return new WaitForSeconds(0.01f);
		Vehicles.GetPreviousVehicle(VehicleLaunchPos);
		
		StartCoroutine(LockVehicleAfterDelay(Vehicles.CurrentVehicleGO));
		
		SpinStartButton();
		
		GameEngine.CancelClientMessage();
	}
	
	void RightArrowPressed()
	{	
		BumperMode="Busy";
		StartCoroutine(GetNextVehicle());
	}
	IEnumerator GetNextVehicle()
	{	
		GameEngine.DisplayClientMessage(string.Empty,"Loading..",false);
		yield return new WaitForSeconds(0.01f);
		Vehicles.GetNextVehicle(VehicleLaunchPos);
		
		StartCoroutine(LockVehicleAfterDelay(Vehicles.CurrentVehicleGO));
		
		SpinStartButton();
		
		GameEngine.CancelClientMessage();
	}
	
	/// <summary>
	/// Everything before the yield runs in the same frame. It refreshes the specs and stops the
	/// vehicle colliding with the upgrade buttons. It freezes X and Z so the body can only move
	/// vertically, and strips driving, audio, transmission and control components and crash
	/// colliders. It also hides the Upgrade button (y = 20) and the Buy button with its price.
	/// </summary>
	public IEnumerator LockVehicleAfterDelay(GameObject VehicleToLock)
	{
		DisplayVehicleSpecs();
		
		BoxCollider[] UpgradeColliders = UpgradeButtons.GetComponentsInChildren<BoxCollider>();
		BoxCollider VehicleBoxCollider=Vehicles.CurrentVehicleGO.GetComponent<BoxCollider>();

		foreach(BoxCollider UpgradeCollider in UpgradeColliders)
		{
			Physics.IgnoreCollision(UpgradeCollider, VehicleBoxCollider);
		}
		
		Vehicles.CurrentVehicleGO.rigidbody.constraints=RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
		Destroy(VehicleToLock.GetComponent<VehicleEngine>());
		Destroy(VehicleToLock.GetComponent<EngineAudio>());
		Destroy(VehicleToLock.GetComponent<VehicleAutoTransmission>());
		Destroy(VehicleToLock.GetComponent<VehicleManualTransmission>());
		Destroy(VehicleToLock.GetComponent<VehicleControl>());
		Destroy(VehicleToLock.transform.Find("crashcolliders").gameObject);
		
		Vector3 Temp;
		Temp=UpgradeButton.transform.localPosition;
		Temp.y=20;
		UpgradeButton.transform.localPosition=Temp;
		
		BuyButtonPrice.gameObject.renderer.enabled=false;
		BuyButton.renderer.enabled=false;
		
		yield return new WaitForSeconds(3.5f);
		// After 3.5 s this checks Vehicles.CurrentVehicle, not VehicleToLock. If the player
		// switched vehicles during the wait, the Buy/Upgrade choice follows the vehicle now
		// selected. A locked vehicle shows Buy with its price, and an owned one brings the Upgrade
		// button back to y = 0.
		if(Vehicles.CurrentVehicle.Active==false)
		{
			BuyButton.renderer.enabled=true;
			BuyButtonPrice.gameObject.renderer.enabled=true;
			BuyButtonPrice.Text=string.Empty + Vehicles.CurrentVehicle.Price;
		}
		else
		{
			
			Temp=UpgradeButton.transform.localPosition;
			Temp.y=0;
			UpgradeButton.transform.localPosition=Temp;
		}

		// Unity's bool conversion is false for a destroyed object, so this part runs only if the
		// vehicle still exists. Removing the chassis script and wheel colliders and making the
		// body kinematic freezes the model where it has settled.
		if(VehicleToLock)
		{
			VehicleChassis ChasisScript=VehicleToLock.GetComponent<VehicleChassis>();
			Destroy(ChasisScript);
			
			WheelCollider[] WheelColliders = VehicleToLock.GetComponentsInChildren<WheelCollider>();
    		foreach (WheelCollider TheWheelCollider in WheelColliders)
			{
				Destroy(TheWheelCollider.gameObject);
			}
			VehicleToLock.rigidbody.isKinematic=true;
		}
	}
	
	/// <summary>
	/// The lock overlay shows for locked vehicles. The button spins three full turns (3 × 360 =
	/// 1080 degrees) in 1 s, and its onComplete releases BumperMode. Spec auto-scroll restarts from
	/// the top.
	/// </summary>
	void SpinStartButton()
	{
		if(Vehicles.CurrentVehicle.Active)
		{
			StartButtonLock.renderer.enabled=false;
		}
		else
		{
			StartButtonLock.renderer.enabled=true;
		}
		
		iTween.RotateAdd(ActualStartButton,iTween.Hash("x",360*3f,"time",1f,"easetype","easeOutSine","islocal",true,"onComplete","BumperModeDone","onCompleteTarget",ThisGameObject));
		ShouldScrollSpecs=true;
		VehicleSpecsScrollBoxPosistion=0;
	}
	
	void BumperModeDone()
	{
		BumperMode="Done";
	}
	
	void UpgradeButtonPressed()
	{
		TakeOutButtons();
	}
	void BuyButtonPressed()
	{	
		BumperMode="Busy";
		StartCoroutine(SetBumperModeDoneAfterDelay());
		
		if(Vehicles.CurrentVehicle.Active==false)
		{
			// Coins.Purchase decides the outcome. On success the vehicle is activated, respawned
			// at the launch point and locked for display. On failure the player gets the alarm,
			// coin shake and the Get More button.
			if(Coins.Purchase(Vehicles.CurrentVehicle.Price))
			{
				Vehicles.ActivateVehicle();
				Vehicles.VehicleTransform=VehicleLaunchPos;
				Vehicles.InstantiateVehicle();
				
				StartCoroutine(LockVehicleAfterDelay(Vehicles.CurrentVehicleGO));
		
				SpinStartButton();
			}
			else
			{
				GameEngine.PlaySound("CarAlarm");
				Coins.ShakeCoins();
				ShowGetMoreButton();
				OuyaAButton.renderer.enabled=true;
			}
		}
	}
	
	/// <summary>
	/// Acts only on the Home or Upgrade screen and does nothing in any other mode. The button snaps
	/// to a start point and slides in over 0.5 s: on Home it rises from y 4.30 to 7.15, on Upgrade
	/// it drops from y 7.79 to 4.71.
	/// </summary>
	static public void ShowGetMoreButton()
	{
		if(MenuMode=="Home")
		{
			Vector3 Temp=Instance.GetMoreButton.transform.position;
			Temp.y=4.298665f;
			Temp.x=0.8412808f;
			Instance.GetMoreButton.transform.position=Temp;
			iTween.MoveTo(Instance.GetMoreButton,iTween.Hash("y",7.150649f,"x",0.8412808f,"time",0.5f,"easetype","easeOutSine","islocal",true));
		}
		
		if(MenuMode=="Upgrade")
		{
			Vector3 Temp=Instance.GetMoreButton.transform.position;
			Temp.y=7.786134f;
			Temp.x=-2.769305f;
			Instance.GetMoreButton.transform.position=Temp;
			iTween.MoveTo(Instance.GetMoreButton,iTween.Hash("y",4.710448f,"x",-2.769305f,"time",0.5f,"easetype","easeOutSine","islocal",true));
		}
	}
	
	public static void RefreshSpecs()
	{
		Instance.DisplayVehicleSpecs();
	}
	
	/// <summary>
	/// Rebuilds the whole list on every call: cleared, then black label items followed by white
	/// value items. The torque curve is plotted over x 0–6000 and y 0–800 into TorqueCurveTexture
	/// and the string Draw returns is listed. The gear ratios are plotted over x 0–6 and y 0–7 into
	/// GearRatioCurveTexture.
	/// </summary>
	void DisplayVehicleSpecs()
	{
		VehicleSpecsScrollBox.ClearList(true);
		
		VehicleSpecsScrollBox.CreateItem(playerItemPrefabBlack, "----------------------");
		VehicleSpecsScrollBox.CreateItem(playerItemPrefabBlack, "----------------------           ");
		
		VehicleSpecsScrollBox.CreateItem(playerItemPrefabBlack, "Vehicle: ");
		VehicleSpecsScrollBox.CreateItem(playerItemPrefabWhite, Vehicles.CurrentVehicle.VehicleName);
		if(Vehicles.CurrentVehicle.Active==false)
		{
			VehicleSpecsScrollBox.CreateItem(playerItemPrefabWhite, "[Locked]");
		}
		
		VehicleSpecsScrollBox.CreateItem(playerItemPrefabBlack, "Torque:");
		string TextureString=DrawAnimationCurve.Draw(Vehicles.CurrentVehicleEngine.torqueCurve,EmptyTorqueCurveTexture,TorqueCurveTexture,0,6000,0,800);
		VehicleSpecsScrollBox.CreateItem(playerItemPrefabWhite, TextureString);
		VehicleSpecsScrollBox.CreateItem(EngineCurve);
		
		VehicleSpecsScrollBox.CreateItem(playerItemPrefabBlack, " ");
		
		VehicleSpecsScrollBox.CreateItem(playerItemPrefabBlack, "Drive Type:");
		VehicleSpecsScrollBox.CreateItem(playerItemPrefabWhite, string.Empty + Vehicles.CurrentVehicleChassis.driveType);
		
		VehicleSpecsScrollBox.CreateItem(playerItemPrefabBlack, "Diff Type:");
		VehicleSpecsScrollBox.CreateItem(playerItemPrefabWhite, string.Empty + Vehicles.CurrentVehicleChassis.diffType);
		
		VehicleSpecsScrollBox.CreateItem(playerItemPrefabBlack, "Mass:");
		// Mass is divided by 1000 for display, e.g. a rigidbody mass of 1500 shows "1.5 Ton".
		VehicleSpecsScrollBox.CreateItem(playerItemPrefabWhite, string.Empty + Vehicles.CurrentVehicleGO.rigidbody.mass/1000f + " Ton");
		
		VehicleSpecsScrollBox.CreateItem(playerItemPrefabBlack, "Suspension Distance:        ");
		VehicleSpecsScrollBox.CreateItem(playerItemPrefabWhite, string.Empty + Vehicles.CurrentVehicleChassis.frontSuspensionDistance);
		
		VehicleSpecsScrollBox.CreateItem(playerItemPrefabBlack, "Front Spring:        ");
		VehicleSpecsScrollBox.CreateItem(playerItemPrefabWhite, string.Empty + Vehicles.CurrentVehicleChassis.frontSpring);
		
		VehicleSpecsScrollBox.CreateItem(playerItemPrefabBlack, "Front Damper:       ");
		VehicleSpecsScrollBox.CreateItem(playerItemPrefabWhite, string.Empty + Vehicles.CurrentVehicleChassis.frontDamper);
		
		VehicleSpecsScrollBox.CreateItem(playerItemPrefabBlack, "Rear Spring:    ");
		VehicleSpecsScrollBox.CreateItem(playerItemPrefabWhite, string.Empty + Vehicles.CurrentVehicleChassis.rearSpring);
		
		VehicleSpecsScrollBox.CreateItem(playerItemPrefabBlack, "Rear Damper:    ");
		VehicleSpecsScrollBox.CreateItem(playerItemPrefabWhite, string.Empty + Vehicles.CurrentVehicleChassis.rearDamper);
		
		VehicleSpecsScrollBox.CreateItem(playerItemPrefabBlack, "Front Wheel Radius:     ");
		VehicleSpecsScrollBox.CreateItem(playerItemPrefabWhite, string.Empty + Vehicles.CurrentVehicleChassis.frontWheelRadius);
		
		VehicleSpecsScrollBox.CreateItem(playerItemPrefabBlack, "Rear Wheel Radius:     ");
		VehicleSpecsScrollBox.CreateItem(playerItemPrefabWhite, string.Empty + Vehicles.CurrentVehicleChassis.rearWheelRadius);
		
		VehicleSpecsScrollBox.CreateItem(playerItemPrefabBlack, "Gears:");
		VehicleSpecsScrollBox.CreateItem(playerItemPrefabWhite, string.Empty + Vehicles.CurrentVehicleEngine.numberOfGears);
		
		VehicleSpecsScrollBox.CreateItem(playerItemPrefabBlack, "Gear Ratios:     ");
		DrawAnimationCurve.Draw(Vehicles.CurrentVehicleEngine.gearRatios,EmptyGearRatioCurveTexture,GearRatioCurveTexture,0,6,0,7);
		VehicleSpecsScrollBox.CreateItem(GearRatioCurve);
		
		VehicleSpecsScrollBox.CreateItem(playerItemPrefabBlack, " ");
		
		VehicleSpecsScrollBox.CreateItem(playerItemPrefabBlack, "Final Drive Ratio:     ");
		// "F1" keeps one decimal place, e.g. 3.42 shows as "3.4".
		VehicleSpecsScrollBox.CreateItem(playerItemPrefabWhite, string.Empty + Vehicles.CurrentVehicleEngine.finalDriveRatio.ToString("F1"));
		
		VehicleSpecsScrollBox.CreateItem(playerItemPrefabBlack, "----------------------");
		VehicleSpecsScrollBox.CreateItem(playerItemPrefabBlack, "----------------------");
		
	}
	
	void Update () {
		if(ShouldScrollSpecs==true)
		{
			// Adds deltaTime/60 per frame, so a full pass from top to bottom takes 60 s, after
			// which the position wraps to 0.
			VehicleSpecsScrollBoxPosistion+=Time.deltaTime/60;
			if(VehicleSpecsScrollBoxPosistion>=1)
			{
				VehicleSpecsScrollBoxPosistion=0;
			}
			VehicleSpecsScrollBox.ScrollListTo(VehicleSpecsScrollBoxPosistion);
		}
		
		// Polls the open keyboard each frame and mirrors its text. When the name stage completes,
		// the name is kept and an email keyboard opens with the flags swapped, so the next frame
		// continues in the email stage.
		if(ShowKeyboard==true)
		{
			if(keyboard.done==false)
			{
				KeybordEntryText.Text=keyboard.text;
			}
			else
			{
				Name=keyboard.text;
				Email=string.Empty;
				KeybordPromptText.Text="Enter Your Email Address:";
				keyboard = TouchScreenKeyboard.Open(Email, TouchScreenKeyboardType.EmailAddress);
				ShowKeyboardEmail=true;
				ShowKeyboard=false;
			}
		}
		
		if(ShowKeyboardEmail==true)
		{
			if(keyboard.done==false)
			{
				KeybordEntryText.Text=keyboard.text;
			}
			else
			{
				// On completion the collected name and email are submitted with a single space as
				// the last name and "Newsletter" as the source.
				Email=keyboard.text;
				AddEmailToMailingList(Name," ",Email,"Newsletter");
				ShowKeyboardEmail=false;
			}
		}
			
	}
	
	
	/// <summary>
	/// Sends every child of UpgradeMenu that is not exactly at y 2.3 back to local y 2.3 in 0.2 s,
	/// retracting any open sub-menu.
	/// </summary>
	void RemovePreviousUpgradeMenu()
	{
		GameEngine.PlaySoundPitch("ButtonSound");
		foreach(Transform child in UpgradeMenu.transform)
		{
			Vector3 Temp= child.position;
			if(Temp.y != 2.3f)
			{
				iTween.MoveTo(child.gameObject,iTween.Hash("y",2.3f,"time",0.2f,"easetype","easeOutSine","islocal",true));
			}
		}
	}
	
	/// <summary>
	/// Numbers 1–3 choose the target texture, and any other number leaves it null. The prefab path
	/// joins the vehicle name and number, e.g. vehicle "Truck" and engine 2 loads
	/// "VehiclePrefabs/Engines/Truck2". The prefab is instantiated only to read its torque curve
	/// and is destroyed right after.
	/// </summary>
	string DrawTorqueCurve(int EngineNumber)
	{
		Texture2D Texture=null;
		
		if(EngineNumber==1) { Texture=TorqueCurveTexture1; }
		if(EngineNumber==2) { Texture=TorqueCurveTexture2; }
		if(EngineNumber==3) { Texture=TorqueCurveTexture3; }
		
		GameObject SpareEngineGo = Instantiate(Resources.Load("VehiclePrefabs/Engines/" + Vehicles.CurrentVehicle.VehicleName + EngineNumber)) as GameObject;
		AnimationCurve TheTorqueCurve=SpareEngineGo.GetComponent<SpareEngine>().torqueCurve;
		string TextureString=DrawAnimationCurve.Draw(TheTorqueCurve,EmptyTorqueCurveTexture,Texture,0,6000,0,800);
		Destroy(SpareEngineGo);
		
		return TextureString;
	}
	
	/// <summary>
	/// Same pattern as DrawTorqueCurve for gearbox prefabs under "VehiclePrefabs/GearBoxes/". The
	/// string Draw returns is discarded, and only the texture is updated.
	/// </summary>
	void DrawTransmissionCurve(int TransmissionNumber)
	{
		Texture2D Texture=null;
		
		if(TransmissionNumber==1) { Texture=TransmissionCurveTexture1; }
		if(TransmissionNumber==2) { Texture=TransmissionCurveTexture2; }
		if(TransmissionNumber==3) { Texture=TransmissionCurveTexture3; }
		
		GameObject SpareGearBoxGo = Instantiate(Resources.Load("VehiclePrefabs/GearBoxes/" + Vehicles.CurrentVehicle.VehicleName + TransmissionNumber)) as GameObject;
		AnimationCurve TheGearRatioCurve=SpareGearBoxGo.GetComponent<SpareGearbox>().gearRatios;
		DrawAnimationCurve.Draw(TheGearRatioCurve,EmptyGearRatioCurveTexture,Texture,0,6,0,7);
		Destroy(SpareGearBoxGo);
	}
	
	void EngineUpgradeItemClicked()
	{
		DisplayUpgradeMenu("Engine",UpgradeMenuEngine);
		
		// These run after DisplayUpgradeMenu, so the curve strings are written as descriptions
		// after Products.SetCurrentProducts has run.
		Products.SetValue(1,DrawTorqueCurve(1),"Description");
		Products.SetValue(2,DrawTorqueCurve(2),"Description");
		Products.SetValue(3,DrawTorqueCurve(3),"Description");
	}

	void TransmissionUpgradeItemClicked()
	{
		DisplayUpgradeMenu("Transmission",UpgradeMenuTransmission);
		
		DrawTransmissionCurve(1);
		DrawTransmissionCurve(2);
		DrawTransmissionCurve(3);
		
		Products.SetValue(1,"Transmission 1","Description");
		Products.SetValue(2,"Transmission 2","Description");
		Products.SetValue(3,"Transmission 3","Description");
	}

	void SuspensionUpgradeItemClicked()
	{
		DisplayUpgradeMenu("Suspension",UpgradeMenuGeneric);
	}

	/// <summary>
	/// Labels the chosen sub-menu and records it on Products, then retracts the open sub-menus over
	/// 0.2 s. The 0.2 s delay holds back the slide to y 0.41 until that retraction ends.
	/// </summary>
	void DisplayUpgradeMenu(string TheMenuItem, GameObject UpgradeMenuGo)
	{
		UpgradeMenuGo.transform.Find("DescriptionText").GetComponent<SpriteText>().Text=TheMenuItem;			
		Products.CurrentProductMenuItem=TheMenuItem;
		Products.CurrentProductMenu=UpgradeMenuGo;
		
		RemovePreviousUpgradeMenu();
		iTween.MoveTo(UpgradeMenuGo,iTween.Hash("y",0.41f,"time",0.2f,"easetype","easeOutSine","islocal",true,"delay",0.2f));
		Products.SetCurrentProducts();
	}

	void FrontDamperUpgradeItemClicked()
	{
		DisplayUpgradeMenu("Front Damper",UpgradeMenuGeneric);
	}

	void FrontSpringUpgradeItemClicked()
	{
		DisplayUpgradeMenu("Front Spring",UpgradeMenuGeneric);
	}

	void FrontWheelRadiusUpgradeItemClicked()
	{
		DisplayUpgradeMenu("Front Wheel Radius",UpgradeMenuGeneric);
	}
	
	void RearWheelRadiusUpgradeItemClicked()
	{
		DisplayUpgradeMenu("Rear Wheel Radius",UpgradeMenuGeneric);
	}
	

	void RearDamperUpgradeItemClicked()
	{
		DisplayUpgradeMenu("Rear Damper",UpgradeMenuGeneric);
	}

	void RearSpringUpgradeItemClicked()
	{
		DisplayUpgradeMenu("Rear Spring",UpgradeMenuGeneric);
	}

	/// <summary>
	/// Store-slot handlers called by message. Each blocks bumper input for 0.25 s and passes its
	/// slot number (1–3) to Products.SelectItem.
	/// </summary>
	void UpgradeItem1Selected()
	{
		BumperMode="Busy";
		StartCoroutine(SetBumperModeDoneAfterDelay());
		UpgradeItemSelected(1);
	}
	
	void UpgradeItem2Selected()
	{
		BumperMode="Busy";
		StartCoroutine(SetBumperModeDoneAfterDelay());
		UpgradeItemSelected(2);
	}

	void UpgradeItem3Selected()
	{
		BumperMode="Busy";
		StartCoroutine(SetBumperModeDoneAfterDelay());
		UpgradeItemSelected(3);
	}

	void UpgradeItemSelected(int Item)
	{
		Products.SelectItem(Item);
	}

	/// <summary>
	/// Parks the whole menu at world y = 100, out of view. ShowMenu brings it back to y = 1.
	/// </summary>
	public static void Hide()
	{
		Vector3 Temp=Instance.transform.position;
		Temp.y=100;
		Instance.transform.position=Temp;
	}
	
	void GetMoreButtonPressed()
	{
		BumperMode="Busy";
		StartCoroutine(SetBumperModeDoneAfterDelay());
		// The store object is reached by SendMessage, so it must have a method named
		// "ShowProducts".
		StorekitScript.SendMessage("ShowProducts");
	}
	
	void StoreBuyButtonPressed()
	{
		BumperMode="Busy";
		StartCoroutine(SetBumperModeDoneAfterDelay());
		DisplayProducts.BuyButtonPressed(ProductIndex);
	}
	
	/// <summary>
	/// Same highlight pattern as level selection, indexing DisplayProducts.AllButtons.
	/// OuyaOButtonClone's scale is reset to 1, then it is placed at local (2,2,-0.1) on the new
	/// button and slides to (2,0,-0.1).
	/// </summary>
	void HightlightProduct(int Previous,int Next)
	{
		GameObject PreviousButton=DisplayProducts.AllButtons[Previous];
		iTween.Stop(PreviousButton);
		PreviousButton.transform.localScale=new Vector3(1,1,1);
		OuyaOButtonClone.transform.localScale=new Vector3(1,1,1);
		
		GameObject NextButton=DisplayProducts.AllButtons[Next];
		
		iTween.ScaleBy(NextButton,iTween.Hash("amount",new Vector3(1.05f,1.05f,1.05f),"time",0.5f,"easetype","easeOutSine","islocal",true,"looptype","pingPong"));
		OuyaOButtonClone.transform.parent=NextButton.transform;
		Vector3 Temp=OuyaOButtonClone.transform.position;
		Temp.x=2f;
		Temp.y=2f;
		Temp.z=-0.1f;
		OuyaOButtonClone.transform.localPosition=Temp;
		Temp.x=2f;
		Temp.y=0f;
		Temp.z=-0.1f;
		iTween.MoveTo(OuyaOButtonClone,iTween.Hash("position",Temp,"time",0.5f,"easetype","easeOutSine","islocal",true));
	}
	
	void AdjustProductsDown()
	{
		
		int PreviousIndex=ProductIndex;
		// Stops at 0, and the highlight is refreshed even when the index did not move.
		if(ProductIndex>0)
		{
			BumperMode="Busy";
			ProductIndex--;
			StartCoroutine(SetBumperModeDoneAfterDelay());
		}
		HightlightProduct(PreviousIndex,ProductIndex);
	}
	
	void AdjustProductsUp()
	{
		int PreviousIndex=ProductIndex;
		// The highest index this reaches is Count-2. With 5 buttons, ProductIndex stops at 3.
		if(ProductIndex<DisplayProducts.AllButtons.Count-2)
		{
			BumperMode="Busy";
			ProductIndex++;
			StartCoroutine(SetBumperModeDoneAfterDelay());
		}
		
		HightlightProduct(PreviousIndex,ProductIndex);
	}
	
	/// <summary>
	/// Hides the main menu, snaps the free-offer panel to local y -1.47 and slides it to y -6.3 in
	/// 0.5 s.
	/// </summary>
	void ShowFreeScreen()
	{
		Hide();
		Vector3 Temp=FreeTBucks.transform.localPosition;
		Temp.y=-1.47f;
		FreeTBucks.transform.localPosition=Temp;
		iTween.MoveTo(FreeTBucks,iTween.Hash("y",-6.3f,"time",0.5f,"easetype","easeOutSine","islocal",true));
	}
	
	void HideFreeMenu()
	{
		Vector3 Temp=FreeTBucks.transform.localPosition;
		Temp.y=100;
		FreeTBucks.transform.localPosition=Temp;
	}
	
	void HideFreeTBucks()
	{
	}
	
	/// <summary>
	/// Grants 250 coins, brings the menu back and records GameWasRated, then re-runs
	/// DestroyFreeButtons.
	/// </summary>
	void RateButtonPressed()
	{
		GameEngine.RateFromButton();
		Coins.AddCoins(250);
		Menu.Show();
		
		PlayerPrefs.SetInt("GameWasRated",1);
		DestroyFreeButtons();
	}
	
	void CancelFreeMenuButtonPressed()
	{
		Show();
	}
	
	
	
	public static void AddEmailToMailingList(string FirstName, string LastName, string Email, string Source)
	{
		Instance.AddEmailViaPHPScript(FirstName, LastName, Email, Source);	
	}
	
	/// <summary>
	/// Opens the first keyboard stage. Update then carries the entry through to the email prompt
	/// and the submission.
	/// </summary>
	void NewsLetterSignup()
	{
		Name=string.Empty;
		KeybordPromptText.Text="Enter Your Name:";
		keyboard = TouchScreenKeyboard.Open(Name, TouchScreenKeyboardType.Default);
		ShowKeyboard=true;
	}
	
	/// <summary>
	/// Submits both fields in one step, with the same single-space last name and "Newsletter"
	/// source as the keyboard flow.
	/// </summary>
	void twoFieldPromptTextEntered(string Name, string Email)
	{
		AddEmailToMailingList(Name," ", Email,"Newsletter");
	}
	
	/// <summary>
	/// Sends first name, last name and email as URL-escaped query parameters. Source is not sent
	/// and only chooses which completion key to set. The finally loop spins until isDone, so the
	/// current frame does not end until the request finishes.
	/// </summary>
	void AddEmailViaPHPScript(string FirstName, string LastName, string Email, string Source)
	{
		GameEngine.DisplayClientMessage("Please Wait","Contacting server",false);
		string Url="http://www.mailinglist.example/Mailinglist/Addnew.php?FirstName=" + WWW.EscapeURL(FirstName) + "&LastName=" + WWW.EscapeURL(LastName) + "&Email=" + WWW.EscapeURL(Email);
		Debug.Log(Url);
		
		WWW HTMLDataFetcher=null;
		
		try
		{
			HTMLDataFetcher=new WWW(Url);
		}
		catch(System.Exception)
		{
		}
		
		finally
		{
			while (!HTMLDataFetcher.isDone)
    		{ }
		}
		
		Debug.Log(HTMLDataFetcher.text);
		
		// Three outcomes: a transport error reports no connection, the exact reply "Success"
		// grants 250 coins, and any other reply text is shown as the message.
		if(HTMLDataFetcher.error!=null)
		{
			GameEngine.DisplayClientMessage("Error","Could not connect to the internet.",true);
		}
		else if(HTMLDataFetcher.text=="Success")
		{
			GameEngine.DisplayClientMessage("Thank you!","You have earned 250 free TBucks!!",true);
			Coins.AddCoins(250);
			Menu.Show();
			// Only "Facebook" and "Newsletter" sources mark an offer complete. Setting the key
			// before DestroyFreeButtons removes that offer's button right away.
			if(Source=="Facebook")
			{
				PlayerPrefs.SetInt("FacebookLoginCompleted",1);
				DestroyFreeButtons();
			}
			if(Source=="Newsletter")
			{
				PlayerPrefs.SetInt("NewsletterSignupCompleted",1);
				DestroyFreeButtons();
			}
		}
		else
		{
			GameEngine.DisplayClientMessage("Oops!",HTMLDataFetcher.text,true);
		}
	}
	
	public static void Show()
	{
		// The coroutine runs on the instance because static methods cannot start coroutines.
		Instance.StartCoroutine(Instance.ShowMenu());
	}
	
	IEnumerator ShowMenu()
	{
		// After a 0.5 s wait, both highlight hint clones are detached and parked at world
		// (0,10,-0.1), and the menu is restored to y = 1. The mode is then chosen from
		// ModeBeforeStore, and the free-offer panel is hidden.
		yield return new WaitForSeconds(0.5f);
		Instance.OuyaOButtonClone.transform.parent=null;
		Vector3 Temp=Instance.OuyaOButtonClone.transform.position;
		Temp.x=0f;
		Temp.y=10f;
		Temp.z=-0.1f;
		Instance.OuyaOButtonClone.transform.position=Temp;
		
		Instance.OuyaAButtonClone.transform.parent=null;
		Temp=Instance.OuyaAButtonClone.transform.position;
		Temp.x=0f;
		Temp.y=10f;
		Temp.z=-0.1f;
		Instance.OuyaAButtonClone.transform.position=Temp;
		
		Temp=Instance.transform.position;
		Temp.y=1;
		Instance.transform.position=Temp;
		if(ModeBeforeStore=="Home")
		{
			Instance.SetModeHome();
		}
		else
		{
			Instance.SetModeUpgrade();
		}
		Instance.HideFreeMenu();
	}
}
