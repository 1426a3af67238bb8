// Builds what the Unity editor would hold: the scenes "Loading", "LevelChangeScene", "Menu" and
// "Level<name>" for each level of the settings, and the prefabs, with just the objects, names,
// children and fields that the scripts look up. Art and sounds are blank placeholders.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

static class Scenes
{
	/// <summary>
	/// Set from the command line before Register runs. DebugMode is copied into the GameEngine
	/// prefab, and Device or Desktop decides whether the menu gets a ClientServer object.
	/// </summary>
	public static bool DebugMode, Device, Desktop;
	/// <summary>
	/// The port handed to ClientServer in the menu; --port replaces it.
	/// </summary>
	public static int Port = 7780;
	/// <summary>
	/// Read by Register. It defaults to Resources beside the program, and --settings replaces it.
	/// </summary>
	public static string SettingsFile = Path.Combine(System.AppContext.BaseDirectory, "Resources", "GameSettings.txt");

	/// <summary>
	/// Clips are shared by name. The first call creates the clip with its length, and later calls
	/// return that same clip whatever length they pass, so MenuMusic in Loading and in Menu is one
	/// clip.
	/// </summary>
	static readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();
	/// <summary>
	/// Built once by BuildPrefabs and reused by every scene builder, so the builders rely on
	/// Register having run first.
	/// </summary>
	static GameObject gameEngine, dust, star, bonus, textItem, curveItem, levelItem, lockedLevelItem, productButton, closeButton;
	static string settings;

	static AudioClip Clip(string name, float length)
	{
		if (!clips.ContainsKey(name)) clips[name] = new AudioClip(name, length);
		return clips[name];
	}

	static AudioClip[] LevelSounds()
	{
		return new[] { Clip("ButtonSound", 0.3f), Clip("CarAlarm", 2f), Clip("Applause", 3f), Clip("AllLevelsCompleted", 4f), Clip("crashcollision", 1.5f), Clip("dustroadsound", 2f) };
	}

	/// <summary>
	/// Every object gets a MeshRenderer. The parent is set before localPosition, so x and y are
	/// relative to the parent; z is always 0.
	/// </summary>
	static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<MeshRenderer>();
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	/// <summary>
	/// The label sits on a new child named name, not on parent itself.
	/// </summary>
	static SpriteText Text(string name, GameObject parent, string text = "")
	{
		SpriteText label = Make(name, parent).AddComponent<SpriteText>();
		label.Text = text;
		return label;
	}

	static T With<T>(string name, GameObject parent = null, float x = 0, float y = 0) where T : Component
	{
		return Make(name, parent, x, y).AddComponent<T>();
	}

	/// <summary>
	/// Always returns four materials in the order RoadSide, DirtRoad, Trees, Rocks, each with look
	/// appended: "Snow" gives RoadSideSnow, DirtRoadSnow, TreesSnow and RocksSnow. BuildLevel
	/// indexes them by this order.
	/// </summary>
	static Material[] Materials(string look)
	{
		return new[] { "RoadSide", "DirtRoad", "Trees", "Rocks" }.Select(m => new Material(m + look)).ToArray();
	}

	/// <summary>
	/// Thirteen vertices two apart along x at i*2-12, from -12 at i=0 to 12 at i=12. The mesh has
	/// no triangles.
	/// </summary>
	static Mesh Road()
	{
		Mesh mesh = new Mesh();
		mesh.vertices = Enumerable.Range(0, 13).Select(i => new Vector3(i * 2 - 12, 0, 0)).ToArray();
		return mesh;
	}

	/// <summary>
	/// Adds a root SoundsForThisLevel object holding the six level sounds. It also adds a root
	/// Sounds object whose Music child plays music and carries a MusicLoopPlayer with three loop
	/// clips. The Music object is returned.
	/// </summary>
	static GameObject Sounds(AudioClip music)
	{
		With<SoundsForThisLevel>("SoundsForThisLevel").AllSoundsForLevel = LevelSounds();
		GameObject sounds = Make("Sounds");
		AudioSource source = With<AudioSource>("Music", sounds);
		source.clip = music;
		MusicLoopPlayer loops = source.gameObject.AddComponent<MusicLoopPlayer>();
		loops.Loops = new[] { Clip("MusicLoopA", 8f), Clip("MusicLoopB", 8f), Clip("MusicLoopC", 8f) };
		loops.Sequence = "0102";
		return source.gameObject;
	}

	public static void Register()
	{
		// The text goes into GameEngine.GameSettings before any GetSettingBlock call, because
		// BuildPrefabs and the loop below read the Vehicles and Levels blocks from it. A missing
		// file throws here, and Main does not catch it.
		settings = File.ReadAllText(SettingsFile);
		GameEngine.GameSettings = settings;
		// Prefabs are made between BeginBuild and EndBuild. Scenes are only registered as
		// builders, and each builder runs whenever its scene is loaded.
		Engine.BeginBuild();
		BuildPrefabs();
		Engine.EndBuild();
		Engine.RegisterScene("Loading", BuildLoading);
		Engine.RegisterScene("LevelChangeScene", () => Make("LevelChange").AddComponent<LevelChange>());
		Engine.RegisterScene("Menu", BuildMenu);
		// Each Levels row names a scene by its first comma field, so a row starting "Forest,"
		// registers "LevelForest". Every level scene shares BuildLevel.
		foreach (string row in GameEngine.GetSettingBlock("Levels").Split('\n')) Engine.RegisterScene("Level" + row.Split(',')[0], BuildLevel);
	}

	static void BuildPrefabs()
	{
		GameEngine engine = With<GameEngine>("GameEngine");
		// The GameEngine prefab carries the settings text and the debug flag; BuildLoading hands
		// it to LoadGameEngine.
		engine.GameSettingsText = new TextAsset(settings);
		engine.DebugMode = DebugMode;
		gameEngine = Engine.MakePrefab(engine.gameObject);

		// Components are added to the object MakePrefab returns, after the call.
		dust = Engine.MakePrefab(Make("Dust"));
		dust.AddComponent<ParticleEmitter>();
		star = Engine.MakePrefab(Make("Star"));
		star.AddComponent<SpriteText>().Text = "*";
		bonus = Engine.MakePrefab(Make("BonusRound"));
		bonus.AddComponent<SpriteText>().Text = "Bonus";
		textItem = Engine.MakePrefab(Make("TextItem"));
		textItem.AddComponent<SpriteText>();
		curveItem = Engine.MakePrefab(Make("CurveItem"));
		levelItem = Engine.MakePrefab(Make("LevelSelectListItem"));
		Text("LevelNameText", levelItem);
		Text("LevelDescriptionText", levelItem);
		lockedLevelItem = Engine.MakePrefab(Make("LockedLevelItem"));
		Text("LevelDescriptionText", lockedLevelItem);
		productButton = Engine.MakePrefab(Make("ProductButton"));
		ProductToDisplay product = productButton.AddComponent<ProductToDisplay>();
		product.nameText = Text("Title", productButton);
		product.descriptionText = Text("Description", productButton);
		product.priceText = Text("Price", productButton);
		closeButton = Engine.MakePrefab(Make("CloseStoreButton"));
		Text("Label", closeButton, "Close");

		// A row's index in the Vehicles block is its kind, passed to Vehicle. Each vehicle
		// registers VehiclePrefabs/<name>, plus spares at VehiclePrefabs/Engines/<name>1 to 3 and
		// VehiclePrefabs/GearBoxes/<name>1 to 3.
		string[] rows = GameEngine.GetSettingBlock("Vehicles").Split('\n');
		for (int kind = 0; kind < rows.Length; kind++)
		{
			string name = rows[kind].Split(',')[0];
			Engine.RegisterResource("VehiclePrefabs/" + name, Vehicle(name, kind));
			for (int n = 1; n <= 3; n++)
			{
				// Spare n scales the base torque by 1+0.15n and the ratios by 1-0.08n. Spare 1
				// peaks at 402.5 instead of 350 with ratios 0.92 of base; spare 3 uses 1.45 and
				// 0.76.
				float boost = 1 + 0.15f * n;
				SpareEngine spare = With<SpareEngine>("SpareEngine");
				spare.torqueCurve = AnimationCurve.Linear(0, 0, 1000, 200 * boost, 4000, 350 * boost, 6000, 250 * boost);
				Engine.RegisterResource("VehiclePrefabs/Engines/" + name + n, spare.gameObject);
				SpareGearbox box = With<SpareGearbox>("SpareGearbox");
				box.gearRatios = Ratios(1 - 0.08f * n);
				Engine.RegisterResource("VehiclePrefabs/GearBoxes/" + name + n, box.gameObject);
			}
		}
	}

	static AnimationCurve Ratios(float scale)
	{
		// Keys run at times -1 through 5. The values -3.5 at -1 and 0 at 0 stay fixed, and only
		// the five positive keys are scaled, so Ratios(0.92) makes the key at 1 equal 3.22.
		return AnimationCurve.Linear(-1, -3.5f, 0, 0, 1, 3.5f * scale, 2, 2.2f * scale, 3, 1.5f * scale, 4, 1.1f * scale, 5, 0.9f * scale);
	}

	/// <summary>Kind 0 is rear-wheel drive, 1 all-wheel drive, 2 front-wheel drive with the manual gearbox and one engine sound.</summary>
	static GameObject Vehicle(string name, int kind)
	{
		GameObject car = Make(name);
		car.AddComponent<BoxCollider>();
		VehicleEngine engine = car.AddComponent<VehicleEngine>();
		// Kinds 0, 1 and 2 weigh 1200, 1600 and 2000. This method never adds the rigidbody,
		// VehicleChassis or EngineAudio it uses; it relies on adding VehicleEngine having brought
		// them.
		car.rigidbody.mass = 1200 + 400 * kind;
		VehicleChassis chassis = car.GetComponent<VehicleChassis>();
		// The drive type value goes through the table {1,2,0}: kind 0 gets 1, kind 1 gets 2 and
		// kind 2 gets 0. The diff type value is the kind itself.
		chassis.driveType = (VehicleChassis.DriveType)new[] { 1, 2, 0 }[kind];
		chassis.diffType = (VehicleChassis.DiffType)kind;
		chassis.DustPrefab = dust;
		// Wheels come in the order FL, FR, RL, RR. Even indices sit at x -0.8 and odd at 0.8; the
		// first two sit at z 1.3 and the rest at -1.3, so WheelRR (i=3) is at (0.8, -0.3, -1.3).
		// This position replaces the one Make set.
		chassis.wheelTransforms = new[] { "WheelFL", "WheelFR", "WheelRL", "WheelRR" }.Select((w, i) =>
		{
			GameObject wheel = Make(w, car);
			wheel.transform.localPosition = new Vector3(i % 2 == 0 ? -0.8f : 0.8f, -0.3f, i < 2 ? 1.3f : -1.3f);
			Make("Mesh", wheel).AddComponent<MeshFilter>();
			return wheel.transform;
		}).ToArray();
		chassis.DirtRoadTireSound = With<AudioSource>("DirtRoadTireSound", car);
		chassis.WindSound = With<AudioSource>("WindSound", car);
		engine.torqueCurve = AnimationCurve.Linear(0, 0, 1000, 200, 4000, 350, 6000, 250);
		engine.gearRatios = Ratios(1);
		// Kind 2 gets one TruckEngine clip and a VehicleManualTransmission. The other kinds get
		// three engine clips and a VehicleAutoTransmission with an Exhaust emitter child.
		car.GetComponent<EngineAudio>().clips = kind == 2 ? new[] { Clip("TruckEngine", 2) } : new[] { Clip("EngineLow", 2), Clip("EngineMid", 2), Clip("EngineHigh", 2) };
		if (kind == 2) car.AddComponent<VehicleManualTransmission>();
		else car.AddComponent<VehicleAutoTransmission>().exhaust = With<ParticleEmitter>("Exhaust", car);
		car.AddComponent<VehicleControl>().speedDampening = AnimationCurve.Linear(0, 1, 30, 0.5f);
		// A trigger box 0.8 above the car's origin carries CrashCollider, and CameraTarget sits 1
		// above.
		BoxCollider crash = With<BoxCollider>("crashcolliders", car, 0, 0.8f);
		crash.isTrigger = true;
		crash.gameObject.AddComponent<CrashCollider>();
		Make("CameraTarget", car, 0, 1);
		return car;
	}

	static void BuildLoading()
	{
		GameObject loader = Make("Loader");
		Make("LoadGameEngine", loader).AddComponent<LoadGameEngine>().GameEnginePrefab = gameEngine;
		Sounds(Clip("MenuMusic", 30));
		Loading splash = With<Loading>("Splash");
		// The splash names Menu as its next level, and both lightning bolts start disabled.
		splash.LevelToLoad = "Menu";
		splash.PlayMusic = true;
		splash.gameObject.AddComponent<AudioSource>().clip = Clip("SplashMusic", 3);
		splash.InAssociationWith = Make("InAssociationWith", splash.gameObject);
		splash.ClientLogo = Make("ClientLogo", splash.gameObject);
		splash.BelvavelLogo = Make("StudioLogo", splash.gameObject);
		splash.LightningTarget = Make("LightningTarget", splash.gameObject);
		splash.Bolts = new[] { With<LightningBolt>("Bolt1", splash.gameObject), With<LightningBolt>("Bolt2", splash.gameObject) };
		foreach (LightningBolt bolt in splash.Bolts) bolt.enabled = false;
		splash.TheSplineControllers = new[] { With<SplineController>("Spline", splash.gameObject) };
		Make("Obb").AddComponent<DownloadObbExample>();
	}

	static GameObject UpgradePanel(string name, GameObject parent)
	{
		// Each panel sits 2.3 above its parent. It holds a DescriptionText and Product1 to
		// Product3 at x = -2+2n (0, 2 and 4), each with a DescriptionText and a PriceText.
		GameObject panel = Make(name, parent, 0, 2.3f);
		Text("DescriptionText", panel);
		for (int n = 1; n <= 3; n++)
		{
			GameObject product = Make("Product" + n, panel, -2 + 2 * n, 0);
			Text("DescriptionText", product);
			Text("PriceText", product);
		}
		return panel;
	}

	/// <summary>
	/// Each call makes a new blank 64x32 texture, so no two menu fields share one.
	/// </summary>
	static Texture2D Texture() { return new Texture2D(64, 32); }

	static void BuildMenu()
	{
		// The Music object returned here is handed to menu.Music below.
		GameObject music = Sounds(Clip("MenuMusic", 30));
		Menu menu = With<Menu>("Menu", null, 0, 1);
		GameObject root = menu.gameObject;
		menu.MainMenu = Make("MainMenu", root, 0, 1);
		menu.Home = Make("Home", menu.MainMenu);
		menu.Settings = Make("Settings", menu.MainMenu, 10, 0);
		menu.Credits = Make("Credits", menu.MainMenu, -10, 0);
		menu.StartButton = Make("StartButton", menu.Home, 0, 5.3f);
		menu.ActualStartButton = Make("ActualStartButton", menu.StartButton);
		menu.StartButtonLock = Make("StartButtonLock", menu.StartButton);
		menu.SettingsButton = Make("SettingsButton", menu.Home, -3, -3.5f);
		menu.CreditsButton = Make("CreditsButton", menu.Home, 3, -3.4f);
		menu.BuyButton = Make("BuyButton", menu.Home, 2, 2);
		menu.BuyButtonPrice = Text("BuyButtonPrice", menu.BuyButton);
		menu.UpgradeButton = Make("UpgradeButton", menu.Home, -2, 20);
		menu.GetMoreButton = Make("GetMoreButton", root, 0.84f, 10);
		menu.FreeTBucksButton = Make("FreeTBucksButton", menu.Home, 4, 4);
		menu.RotatingWheel = Make("RotatingWheel", menu.Home, 0, -1);
		menu.RotatingWheel.AddComponent<RotateWorld>();
		menu.RotatingWheelBase = Make("RotatingWheelBase", menu.Home, 0, -1.5f);
		menu.VehicleLaunchPos = Make("VehicleLaunchPos", menu.Home, 0, 0).transform;
		menu.VehicleSpecsScrollBox = With<UIScrollList>("VehicleSpecs", menu.Home, 5, 7);
		menu.MusicSlider = With<UISlider>("MusicSlider", menu.Settings, 0, 1);
		menu.MusicSliderGO = menu.MusicSlider.gameObject;
		menu.EffectsSlider = With<UISlider>("EffectsSlider", menu.Settings, 0, -1);
		menu.EffectsSliderGO = menu.EffectsSlider.gameObject;
		menu.CreditsScrollBox = With<UIScrollList>("CreditsList", menu.Credits);
		// About.txt is read every time the Menu scene is built, so a missing file throws when Menu
		// loads.
		menu.AboutTextDoc = new TextAsset(File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Resources", "About.txt")));
		menu.UpgradeButtons = Make("UpgradeButtons", root, 0, 20);
		// Nine upgrade items in this fixed order sit at x -4 to 4 (i-4). Each has a collider and a
		// HighlightUpgradeItem.
		menu.UpgradeItems = new[] { "Engine", "Transmission", "Suspension", "FrontSpring", "RearSpring", "FrontDamper", "RearDamper", "FrontWheelRadius", "RearWheelRadius" }
			.Select((item, i) => { GameObject go = Make(item, menu.UpgradeButtons, i - 4, 0); go.AddComponent<BoxCollider>(); go.AddComponent<HighlightUpgradeItem>(); return go; }).ToArray();
		menu.UpgradeMenu = Make("UpgradeMenu", root, 0, 10);
		menu.UpgradeMenuEngine = UpgradePanel("UpgradeMenuEngine", menu.UpgradeMenu);
		menu.UpgradeMenuTransmission = UpgradePanel("UpgradeMenuTransmission", menu.UpgradeMenu);
		menu.UpgradeMenuGeneric = UpgradePanel("UpgradeMenuGeneric", menu.UpgradeMenu);
		// The level list sits at the root, not under the Menu object.
		menu.LevelSelectScrollBox = With<UIScrollList>("LevelSelect", null, 9, 0);
		menu.LevelSelectScrollBoxGo = menu.LevelSelectScrollBox.gameObject;
		// All three player item prefabs are the one TextItem prefab, and EngineCurve and
		// GearRatioCurve below share CurveItem.
		menu.playerItemPrefab = menu.playerItemPrefabWhite = menu.playerItemPrefabBlack = textItem;
		menu.LevelSelectListItemPrefab = levelItem;
		menu.LevelSelectListItemDisabledPrefab = lockedLevelItem;
		menu.StarPrefab = star;
		menu.BonusRoundPrefab = bonus;
		menu.EngineCurve = menu.GearRatioCurve = curveItem;
		menu.TorqueCurveTexture = Texture(); menu.TorqueCurveTexture1 = Texture(); menu.TorqueCurveTexture2 = Texture(); menu.TorqueCurveTexture3 = Texture();
		menu.TransmissionCurveTexture1 = Texture(); menu.TransmissionCurveTexture2 = Texture(); menu.TransmissionCurveTexture3 = Texture();
		menu.EmptyTorqueCurveTexture = Texture(); menu.GearRatioCurveTexture = Texture(); menu.EmptyGearRatioCurveTexture = Texture();
		menu.MainCam = With<Camera>("MainCamera", null, 0, 1);
		menu.Music = music;
		DisplayProducts store = With<DisplayProducts>("Store", null, 0, 100);
		store.ProductButtonPrefab = productButton;
		store.CloseButtonPrefab = closeButton;
		// StorekitScript is the Store object, which holds the product and close button prefabs.
		menu.StorekitScript = store.gameObject;
		menu.OuyaButtons = Make("OuyaButtons", root);
		menu.OuyaAButton = Make("OuyaAButton", menu.OuyaButtons);
		menu.OuyaOButton = Make("OuyaOButton", menu.OuyaButtons);
		menu.OuyaAButtonClone = Make("OuyaAButtonClone", null, 0, 10);
		menu.OuyaOButtonClone = Make("OuyaOButtonClone", null, 0, 10);
		menu.FreeTBucks = Make("FreeTBucks", null, 0, 100);
		menu.FacebookFreeButton = Make("FacebookButton", menu.FreeTBucks);
		menu.NewsletterFreeButton = Make("NewsletterButton", menu.FreeTBucks);
		Make("RateButton", menu.FreeTBucks);
		menu.KeybordPromptText = Text("KeyboardPrompt", menu.FreeTBucks);
		menu.KeybordEntryText = Text("KeyboardEntry", menu.FreeTBucks);
		GameObject message = Make("ClientMessage");
		menu.ClientMessageSubject = Text("Subject", message);
		menu.ClientMessageMessage = Text("Message", message);
		Coins counter = With<Coins>("TBucksCounter", null, -6, 4);
		// The counter's SpriteText sits on the counter's own object, not on a child.
		counter.CounterText = counter.gameObject.AddComponent<SpriteText>();
		Make("Gestures").AddComponent<FingerGestures>();
		// This object and its MobileToolkit exist only with --device or --desktop. IsDevice is
		// true only with --device.
		if (Device || Desktop)
		{
			ClientServer link = With<ClientServer>("MobileToolkit");
			link.IsDevice = Device;
			link.Port = Port;
			link.gameObject.AddComponent<MobileToolkit>();
		}
	}

	static void BuildLevel()
	{
		// Every level scene gets exactly these objects; nothing here depends on which level is
		// being loaded.
		Sounds(Clip("LevelMusic", 30));
		LevelGameEngine level = With<LevelGameEngine>("LevelEngine");
		level.RoadSideSnow = new Material("RoadSideSnow");

		Hud hud = With<Hud>("HUD");
		GameObject h = hud.gameObject;
		Buttonstates states = h.AddComponent<Buttonstates>();
		// The GUI camera sits 10 back under the HUD. Program's touch command uses it to find the
		// buttons on screen.
		states.GUICam = With<Camera>("GUICamera", h);
		states.GUICam.transform.localPosition = new Vector3(0, 0, -10);
		// Each HUD button is a 1x1 box centred on its position, 2 below the HUD at the given x.
		// Object paths must match the names as written, such as leanleftButton.
		UIButton Button(string name, float x)
		{
			UIButton b = With<UIButton>(name, h, x, -2);
			b.TopLeft = new Vector3(-0.5f, 0.5f, 0);
			b.BottomRight = new Vector3(0.5f, -0.5f, 0);
			return b;
		}
		states.GoButton = Button("GoButton", 6);
		states.StopButton = Button("StopButton", 4);
		states.LeanLeftButton = Button("leanleftButton", -6);
		states.LeanRightButton = Button("leanrightButton", -4);
		hud.GoButton = states.GoButton.gameObject;
		hud.StopButton = states.StopButton.gameObject;
		hud.LeanLeftButton = states.LeanLeftButton.gameObject;
		hud.LeanRightButton = states.LeanRightButton.gameObject;
		// Gas hangs under GoButton, and Lean hangs under leanleftButton.
		hud.Gas = Make("Gas", hud.GoButton);
		hud.Lean = Make("Lean", hud.LeanLeftButton);
		hud.Hint = Make("Hint", h, 0, -160);
		hud.PauseButton = Make("PauseButton", h, 7, -151);
		GameObject control = Make("LevelControl", h);
		hud.LevelControlBackground = Make("LevelControlBackground", control, 0, 1.56f);
		hud.GamePausedHeading = Make("GamePausedHeading", control, 0, 4.17f);
		hud.GameFailedHeading = Make("GameFailedHeading", control, 0, 4.17f);
		hud.LevelCompletedHeading = Make("LevelCompletedHeading", control, 0, 4.18f);
		hud.StarsBackground = Make("StarsBackground", control, 0, 2.55f);
		hud.QuitButton = Make("QuitButton", control, -2, 3.28f);
		hud.RetryButton = Make("RetryButton", control, 0, 3.56f);
		hud.NextButton = Make("NextButton", control, 2, 3.6f);
		hud.ResumeButton = Make("ResumeButton", control, 0, -151);
		hud.UpgradeButton = Make("UpgradeButton", control, 3.12f, -158.98f);
		hud.AllLevelsCompleted = Make("AllLevelsCompleted", control, 0, 4);
		hud.StarPrefab = star;
		hud.OuyaButtons = Make("OuyaButtons", h);
		hud.OuyaYButton = Make("OuyaYButton", hud.OuyaButtons);
		hud.OuyaOButton = Make("OuyaOButton", hud.OuyaButtons);
		hud.OuyaDPadRightButton = Make("OuyaDPadRightButton", hud.OuyaButtons);
		TimeCounter timer = With<TimeCounter>("Timer", h, 0, 4.5f);
		timer.TimeText = timer.gameObject.AddComponent<SpriteText>();
		level.TimeToBeatDisplay = Text("TimeToBeat", h);
		Coins counter = With<Coins>("TBucksCounter", h, -6, 4.5f);
		counter.CounterText = counter.gameObject.AddComponent<SpriteText>();

		GameObject terrain = Make("Terrain");
		Make("SpawnPos", terrain, 0, 1);
		Make("SpawnPosTest", terrain, 50, 1);
		// The Balloon rigidbody at (20, 8) is the object the chase and orbit cameras follow.
		Rigidbody balloon = With<Rigidbody>("Balloon", terrain, 20, 8);

		GameObject road = Make("RoadDirtTrack1");
		Make("Markers", road);
		GameObject side = Make("Side Objects", road);
		string[] names = { "Bootcamp Fence", "rocks", "rocksRight", "rocksRightBig", "GrassRight1", "GrassLeft1", "GrassOnRoad", "RoadSideRigt1", "RoadSideLeft1", "RoadDirt1" };
		// Side Objects gets the ten names above plus BushLeft1 to 6, BushRight1 to 6 and
		// TreesLeft1 to 5, 27 children in all.
		foreach (string name in names.Concat(Enumerable.Range(1, 6).SelectMany(i => new[] { "BushLeft" + i, "BushRight" + i })).Concat(Enumerable.Range(1, 5).Select(i => "TreesLeft" + i)))
			Make(name, side);
		// Only these three pieces get the road mesh, and only RoadDirt1 gets a collider, so
		// RoadDirt1 is the ground to name in the wheels command.
		foreach (string name in new[] { "RoadSideRigt1", "RoadSideLeft1", "RoadDirt1" }) side.transform.Find(name).gameObject.AddComponent<MeshFilter>().sharedMesh = Road();
		side.transform.Find("RoadDirt1").gameObject.AddComponent<BoxCollider>();

		// Three coins sit at x 10, 20 and 30, height 2, each a tagged trigger with Coins. They all
		// share the name Coin, so a path by name reaches only one of them.
		for (int i = 0; i < 3; i++)
		{
			GameObject coin = Make("Coin", null, 10 + 10 * i, 2);
			coin.tag = "Coin";
			coin.AddComponent<SphereCollider>().isTrigger = true;
			coin.AddComponent<Coins>();
		}
		// The finish is a trigger box at x 100 that carries EndCollider.
		GameObject finish = Make("Finish", null, 100, 0);
		finish.AddComponent<BoxCollider>().isTrigger = true;
		finish.AddComponent<EndCollider>();

		With<Camera>("MainCamera", null, 0, 3).gameObject.AddComponent<SmoothFollow>();
		CameraFollow chase = With<CameraFollow>("ChaseCamera", null, 0, 5);
		chase.Car = balloon;
		MouseOrbit orbit = With<MouseOrbit>("OrbitCamera", null, 0, 5);
		orbit.target = balloon.transform;
		orbit.distance = 10;
		With<LockRotation>("Sign", null, 5, 1);
		With<Light>("Sun", null, 0, 20).shadows = LightShadows.Soft;
		With<FPSCounter>("FPS").gameObject.AddComponent<GUIText>();
		With<MemoryManager>("MemoryManager").gameObject.AddComponent<GUIText>();
		With<DestroyAfterTime>("StartBanner", null, 0, 6).DestroyTime = 3;
		AssignMaterials looks = With<AssignMaterials>("Materials");
		// "Dessert" is the suffix these materials take, matching the looks fields below that use
		// the same spelling.
		Material[] snow = Materials("Snow"), grass = Materials("Grass"), dirt = Materials("Dirt"), desert = Materials("Dessert");
		// Indices 0 to 3 follow the order Materials builds: road side, dirt road, trees, rocks.
		looks.RoadSideSnow = snow[0]; looks.DirtRoadSnow = snow[1]; looks.TreesSnow = snow[2]; looks.RocksSnow = snow[3];
		looks.RoadSideGrass = grass[0]; looks.DirtRoadGrass = grass[1]; looks.TreesGrass = grass[2]; looks.RocksGrass = grass[3];
		looks.RoadSideDirt = dirt[0]; looks.DirtRoadDirt = dirt[1]; looks.TreesDirt = dirt[2]; looks.RocksDirt = dirt[3];
		looks.RoadSideDessert = desert[0]; looks.DirtRoadDessert = desert[1]; looks.TreesDessert = desert[2]; looks.RocksDessert = desert[3];
	}
}
