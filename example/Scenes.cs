// The example plays the engine's part: the scenes, built in code as the editor would have saved them.
using UnityEngine;
using static Build;

/// <summary>
/// Builds each scene's objects in code when the engine loads that scene by name.
/// </summary>
public static class Scenes {
	/// <summary>
	/// Names of the empty root objects LevelScene creates, one for each kind of track object.
	/// </summary>
	public static readonly string[] holders = { "CheckPoints", "WayPoints", "Coins", "Nitros", "Zeppelins", "DarkClouds", "Balloons", "Rivals", "Clouds" };

	public static void Register() {
		Engine.RegisterScene("start_menu", StartMenuScene);
		Engine.RegisterScene("main_menu", MainMenuScene);
		Engine.RegisterScene("level_menu_3d", LevelMenuScene);
		Engine.RegisterScene("level_base", LevelScene);
		Engine.RegisterScene("credits", CreditsScene);
		Engine.RegisterScene("store_menu", StoreScene);
	}

	static void StartMenuScene() {
		Cam("Main Camera", null, 0, 1, -10);
		StartMenu menu = Obj("StartMenu").AddComponent<StartMenu>();
		menu.flags = Texs("flags", 2);
		// ChartBoostUtils.instance is set by the object Boot creates before the first load; the
		// implicit bool is false when it is null or destroyed.
		if(ChartBoostUtils.instance) {
			menu.chartBoostObject = ChartBoostUtils.instance.gameObject;
		}
		Fill(menu);
	}

	static void MainMenuScene() {
		Cam("Main Camera", null, 1.6f, 2.5f, 6.7f);
		GameObject barn = Mesh("barn");
		MainMenu menu = barn.AddComponent<MainMenu>();
		menu.leftBarnDoor = Mesh("leftBarnDoor", barn, -2f, 1.5f, 4f);
		menu.rightBarnDoor = Mesh("rightBarnDoor", barn, 5f, 1.5f, 4f);
		GameObject floor = Mesh("barnFloor", barn, 1.6f, -0.5f, 1.7f);
		Box(floor, 1f, false).size = new Vector3(10f, 1f, 10f);
		menu.planePivot = Obj("planePivot", barn, 1.6f, 0f, 1.7f);
		// Sized from the pilots list so index i matches pilot order; pilots stand 1.5 apart from x
		// -8, giving -8, -6.5, -5, -3.5 and -2.
		menu.chars = new GameObject[Prefabs.pilots.Length];
		for(int i = 0; i < menu.chars.Length; i++) {
			menu.chars[i] = Mesh(Prefabs.pilots[i], null, -8f + 1.5f * i, 0f, 0f);
			menu.chars[i].AddComponent<Animator>();
			menu.chars[i].AddComponent<PetsAnim>();
		}
		menu.propertyTextures = Texs("propertyTextures", 5);
		Fill(menu);
		SoundFx();
	}

	static void LevelMenuScene() {
		Cam("Main Camera", null, 0, 0, -10);
		LevelMenu3D menu = Obj("LevelMenu").AddComponent<LevelMenu3D>();
		menu.levelObjectRoot = Obj("levelObjectRoot");
		menu.guiCamera = Cam("guiCamera", null, 0, 0, -10);
		menu.guiCamera.orthographic = true;
		menu.guiCamera.orthographicSize = 4.5f;
		// Seven stage textures, stageTexs0 to stageTexs6.
		menu.stageTexs = Texs("stageTexs", 7);
		Fill(menu);
	}

	static void LevelScene() {
		Cam("Main Camera", null, 0, 40, 0);
		foreach(string holder in holders) {
			Obj(holder);
		}
		Mesh("sea", null, 0, -1, 0);
		Mesh("startBalloons", null, 0, 30, -90);
		SoundFx();
		GameObject crash = Obj("CrashFX");
		CrashFX fx = crash.AddComponent<CrashFX>();
		// Both effects start inactive, each with a particle child.
		fx.crashObject = Effect("crashObject", crash);
		fx.waterSplashObject = Effect("waterSplashObject", crash);
		LevelProperties level = Obj("LevelProperties").AddComponent<LevelProperties>();
		// Same distance Prefabs uses for its -ring offsets.
		level.pathRadius = ring;
	}

	static void CreditsScene() {
		Cam("Main Camera");
		Info("Credits", "start_menu", "Code: the studio", "Music: the studio");
	}

	static void StoreScene() {
		Cam("Main Camera");
		Info("Store", "main_menu",
			Soomla.SoomlaAssetsPets.GOLD_PACK_1_UM + ": " + SoomlaUtils.GOLD_PACK_1_VALUE + " gold",
			Soomla.SoomlaAssetsPets.GOLD_PACK_2_UM + ": " + SoomlaUtils.GOLD_PACK_2_VALUE + " gold",
			Soomla.SoomlaAssetsPets.GOLD_PACK_3_UM + ": " + SoomlaUtils.GOLD_PACK_3_VALUE + " gold");
	}

	/// <summary>
	/// MenuScreen reads fontGuiStyle and backTex, and Fill sets both: fontGuiStyle has no
	/// background because its name contains "font", while backTex gets a texture so the back button
	/// has a size.
	/// </summary>
	static void Info(string title, string back, params string[] lines) {
		MenuScreen screen = Obj(title).AddComponent<MenuScreen>();
		screen.title = title;
		screen.backScene = back;
		screen.lines = lines;
		Fill(screen);
	}

	static void SoundFx() {
		// Sounds gives each null public AudioSource field of SoundFX its own child source.
		Sounds(Obj("SoundFX").AddComponent<SoundFX>());
	}

	static GameObject Effect(string name, GameObject parent) {
		GameObject effect = Obj(name, parent);
		Obj("particles", effect).AddComponent<ParticleSystem>();
		effect.SetActive(false);
		return effect;
	}
}
