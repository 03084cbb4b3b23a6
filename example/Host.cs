// The example plays the engine's part: boots the game, runs its frames and takes typed commands.
using System;
using System.Globalization;
using System.IO;
using System.Diagnostics;
using System.Text;
using System.Threading;
using UnityEngine;

/// <summary>
/// Drives the engine from text: each command steps frames or feeds input and returns a one-line
/// reply, or a scene listing for look.
/// </summary>
public static class Host {
	/// <summary>
	/// When true, Frames paces steps to the wall clock instead of handing the whole span to
	/// Engine.Run.
	/// </summary>
	public static bool realTime;
	public const string usage = "commands: load SCENE | wait SECONDS | click NAME [N] | tap X Y | hold KEY SECONDS | background | look | quit";

	/// <summary>
	/// Engine.Reset runs before any object is created, and the data folder exists before
	/// persistentDataPath points at it, so saves made during ResetGame have somewhere to go.
	/// </summary>
	public static void Boot(string dataFolder) {
		Engine.Reset();
		Directory.CreateDirectory(dataFolder);
		Application.persistentDataPath = Path.GetFullPath(dataFolder);
		ResetGame();
		Scenes.Register();
		Prefabs.Register();
		// Built here rather than by a scene builder; SoundUtils.Awake calls DontDestroyOnLoad, so
		// the music object survives scene loads.
		GameObject sound = new GameObject("SoundUtils");
		AudioSource menuMusic = Build.Sound("menuMusic", sound);
		AudioSource gameMusic = Build.Sound("gameMusic", sound);
		SoundUtils utils = sound.AddComponent<SoundUtils>();
		utils.menuMusic = menuMusic;
		utils.gameMusic = gameMusic;
		new GameObject("ChartBoostUtils").AddComponent<ChartBoostUtils>();
		new GameObject("FBManager").AddComponent<FBManager>();
		Build.Fill(new GameObject("SoomlaUtils").AddComponent<SoomlaUtils>());
		Engine.LoadScene("start_menu");
		Engine.Step();
	}

	/// <summary>
	/// Static state lives for the whole process, and the initialisers in Common run only once, so a
	/// second Boot must set these again; SDK delegates are cleared so handlers a previous boot
	/// subscribed do not run twice.
	/// </summary>
	static void ResetGame() {
		GameData.generateGameData();
		lang.suffix = "en";
		Common.mainMenuState = "pilotSelect";
		Common.dialogActive = false;
		Common.controllerSelection = GameData.getStatusValue("controller");
		Common.selectedLevel = 0;
		Common.selectedCharId = GameData.getStatusValue("char");
		Common.selectedPlaneId = GameData.getStatusValue("plane");
		Common.setSelectedPlaneSkinId(GameData.getStatusValue("skin"), "equal");
		LevelProperties.username = "embedded";
		LevelProperties.levelNo = 1;
		LevelProperties.demoLevelState = true;
		LevelProperties.pathLength = 0f;
		Soomla.StoreEvents.OnMarketPurchaseStarted = null;
		Soomla.StoreEvents.OnMarketPurchase = null;
		Soomla.StoreEvents.OnMarketPurchaseCancelled = null;
		Soomla.StoreEvents.OnStoreControllerInitialized = null;
		Soomla.StoreEvents.OnUnexpectedErrorInStore = null;
		ChartboostSDK.Chartboost.didDismissInterstitial = null;
		ChartboostSDK.Chartboost.didFailToLoadInterstitial = null;
	}

	public static string Execute(string line) {
		// A null separator array splits on any whitespace, and empty entries are dropped, so "
		// click  back " gives two words.
		string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if(words.Length == 0) {
			return string.Empty;
		}
		float a, b;
		// Count used by click when no third word is given: the first matching button.
		int n = 1;
		switch(words[0]) {
		case "load":
			if(words.Length == 2) {
				return Load(words[1]);
			}
			break;
		case "wait":
			if(words.Length == 2 && Number(words[1], out a)) {
				return Wait(a);
			}
			break;
		case "click":
			// A third word that is not an integer fails TryParse, and the command then falls
			// through to the usage text.
			if(words.Length == 2 || (words.Length == 3 && int.TryParse(words[2], out n))) {
				return Click(words[1], n);
			}
			break;
		case "tap":
			if(words.Length == 3 && Number(words[1], out a) && Number(words[2], out b)) {
				return Tap(a, b);
			}
			break;
		case "hold":
			if(words.Length == 3 && Number(words[2], out a)) {
				return Hold(words[1], a);
			}
			break;
		case "background":
			if(words.Length == 1) {
				return Background();
			}
			break;
		case "look":
			if(words.Length == 1) {
				return Look();
			}
			break;
		// Returns "bye" whatever words follow; Program stops reading only when the trimmed line is
		// exactly "quit".
		case "quit":
			return "bye";
		}
		return usage;
	}

	/// <summary>
	/// Invariant culture, so "0.5" parses the same on any machine locale.
	/// </summary>
	static bool Number(string word, out float value) {
		return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
	}

	/// <summary>
	/// Two steps run after the request, and the reply compares the loaded name with the one asked
	/// for, so an unregistered name answers "no scene NAME".
	/// </summary>
	public static string Load(string scene) {
		Application.LoadLevel(scene);
		Engine.Step();
		Engine.Step();
		return Application.loadedLevelName == scene ? "loaded " + scene : "no scene " + scene;
	}

	public static string Wait(float seconds) {
		Frames(seconds);
		return "waited " + seconds.ToString(CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Finds the n-th Button from the last drawn GUI records whose texture name matches, counting
	/// from 1; "click back 2" skips the first match. An n below 1, or fewer matches than n, answers
	/// "no button". The press lands on the rect's centre.
	/// </summary>
	public static string Click(string name, int n = 1) {
		Rect rect = new Rect();
		int seen = 0;
		foreach(GUI.Record record in GUI.drawn) {
			if(record.kind == "Button" && record.texture == name && ++seen == n) {
				rect = record.rect;
				break;
			}
		}
		if(seen < n || n < 1) {
			return "no button " + name;
		}
		Press(rect.x + rect.width / 2f, rect.y + rect.height / 2f);
		return "clicked " + name;
	}

	// Typed sessions run frames at the real frame rate, so a level download has time to arrive.
	static void Frames(float seconds) {
		if(!realTime) {
			Engine.Run(seconds);
			return;
		}
		Stopwatch clock = Stopwatch.StartNew();
		for(float t = 0f; t < seconds - 1e-5f; t += 1f / 60f) {
			Engine.Step();
			// Milliseconds until this step's end time; when the loop is behind, the value is zero
			// or negative, no sleep happens, and the lost time is not made up.
			int ahead = (int)((t + 1f / 60f) * 1000f) - (int)clock.ElapsedMilliseconds;
			if(ahead > 0) {
				Thread.Sleep(ahead);
			}
		}
	}

	public static string Tap(float x, float y) {
		Press(x, y);
		return "tapped " + x.ToString(CultureInfo.InvariantCulture) + " " + y.ToString(CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// GUI rects measure y from the top but mousePosition from the bottom, so y is flipped against
	/// Screen.height; the button is held for one step and released on the next.
	/// </summary>
	static void Press(float x, float y) {
		Input.mousePosition = new Vector3(x, Screen.height - y, 0f);
		Input.mouseHeld = true;
		Engine.Step();
		Input.mouseHeld = false;
		Engine.Step();
	}

	public static string Hold(string key, float seconds) {
		KeyCode code;
		// Enum.TryParse also accepts numbers such as "999", so IsDefined rejects values with no
		// named key; matching ignores case, so "space" gives Space.
		if(!Enum.TryParse(key, true, out code) || !Enum.IsDefined(typeof(KeyCode), code)) {
			return "no key " + key;
		}
		Input.keysHeld.Add(code);
		Frames(seconds);
		Input.keysHeld.Remove(code);
		return "held " + code + " " + seconds.ToString(CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// The pause lasts one step, then the game is resumed.
	/// </summary>
	public static string Background() {
		Engine.ApplicationPause(true);
		Engine.Step();
		Engine.ApplicationPause(false);
		return "paused and resumed";
	}

	/// <summary>
	/// Lists the last drawn GUI records as kind, texture, quoted text and a disabled mark. last is
	/// updated on every record, so only a Label identical to the record just before it is dropped.
	/// </summary>
	public static string Look() {
		StringBuilder look = new StringBuilder("scene " + Application.loadedLevelName);
		string last = null;
		foreach(GUI.Record record in GUI.drawn) {
			string line = record.kind;
			if(!string.IsNullOrEmpty(record.texture)) {
				line += " " + record.texture;
			}
			if(!string.IsNullOrEmpty(record.text)) {
				line += " \"" + record.text + "\"";
			}
			if(record.kind == "Button" && !record.enabled) {
				line += " (disabled)";
			}
			if(record.kind != "Label" || line != last) {
				look.Append('\n').Append(line);
			}
			last = line;
		}
		return look.ToString();
	}
}
