/*
 * Runs the title screen. Awake copies the saved controller choice into Common. Start fades in from
 * white, sets menu music, asks for an app-start interstitial and loads localized start-button
 * textures. Each OnGUI pass draws the splash art, a settings drawer that slides toward an open or
 * closed offset, and the bottom buttons. Scene changes go through a white fade that carries a
 * scene-loading coroutine, and are ignored while a fade object exists.
 */
using UnityEngine;
using System.Collections;
using ChartboostSDK;

public class StartMenu : MonoBehaviour {
	public GameObject chartBoostObject;
	public Texture2D petsPlanesLogo;

	public Texture2D splashBgr;
	public Texture2D splashFgr;
	public Texture2D settingsBgr;
	public GUIStyle controller;
	public Texture2D language;
	public Texture2D music;
	public Texture2D music_off;
	public Texture2D fx;
	public Texture2D fx_off;
	public Texture2D info;
	public Texture2D[] flags;
	public GUIStyle settings;
	public GUIStyle help;
	public GUIStyle leaderboard;
	public GUIStyle credits;
	public GUIStyle startGame;
	bool settingsState;
	float settingsPos = -0.4f;
	
	void Awake(){
		Common.controllerSelection = GameData.getStatusValue ("controller");
	}
	
	void Start () {
		ScreenEffectsController.instance().fadeIn(0.25f, null);
		SoundUtils.instance.setMusicState(SoundUtils.STATE_MENU);
		if(ChartBoostUtils.instance.showInterstitialAppStart()){
			Debug.Log ("chartboost appstart shown from cache");
		}

		checkLang();
	}
	
	void checkLang(){
		// Always loads from lang/<suffix>/, including for "en", looking up each texture by its
		// current name.
		startGame.normal.background = (Texture2D)Resources.Load ("lang/"+lang.suffix+"/"+startGame.normal.background.name, typeof(Texture2D));
		startGame.active.background = (Texture2D)Resources.Load ("lang/"+lang.suffix+"/"+startGame.active.background.name, typeof(Texture2D));


	}
	
	void OnGUI () {
		// Buttons are disabled while a dialog is open; otherwise they are disabled while an ad
		// impression is visible.
		GUI.enabled = (!Common.dialogActive);
		if(Common.dialogActive == false){
			//if active impression means chartboost is playing moreAppsImpression or interstitialAppStartImpression
			GUI.enabled = !Chartboost.isImpressionVisible();
		}


		
		//splashes
		GUI.DrawTexture(HelperFuncs.yetiRectPrecent(splashBgr, 1, "center", "center", 0, 0), splashBgr);
		GUI.DrawTexture(HelperFuncs.yetiRectPrecent (petsPlanesLogo, 0.6f, "center", "top", 0, 0.02f), petsPlanesLogo);
		GUI.DrawTexture(HelperFuncs.yetiRectPrecent(splashFgr, 0.4f, "center", "top", 0, 0.08f), splashFgr);

		// settingsPos moves toward -0.05 when open and -0.7 when closed. Starting at -0.4, the
		// drawer slides shut over the first frames.
		if(settingsState){
			settingsPos = HelperFuncs.linearClose (settingsPos, -0.05f, Time.deltaTime, 1f);
		}else{
			settingsPos = HelperFuncs.linearClose (settingsPos, -0.7f, Time.deltaTime, 1f);
		}
 		//settings
		Rect settingsSlice = new Rect(0, 0, Screen.width,
		                              Screen.height-Screen.width*0.05f);
		// Drawing is clipped to this group, which ends a strip 5% of the screen width above the
		// bottom; on 1280x720 its height is 656.
		GUI.BeginGroup(settingsSlice);
		// Every drawer item subtracts settingsPos from its vertical offset, so they all move
		// together.
		GUI.DrawTexture(HelperFuncs.yetiRectPrecent(settingsBgr, 0.09f, "left", "bottom", 0.005f, -0.01f-settingsPos), settingsBgr);
		if(GUI.Button(HelperFuncs.yetiRectPrecent(controller.normal.background, 0.07f, "left", "bottom", 0.015f, -0.39f-settingsPos),
		              string.Empty, controller)){
			ControllerSelectDialog.instance().show(0.25f, string.Empty, null);
		}

		// A clear background shows the flag, music and effects images without button frames; white
		// is restored after the group.
		GUI.backgroundColor = Color.clear; 
		// flags is indexed by lang.getLangId(), so it needs an entry for every id that method can
		// return.
		if(GUI.Button(HelperFuncs.yetiRectPrecent(flags[lang.getLangId ()], 0.07f, "left", "bottom", 0.015f, -0.32f-settingsPos),
		              flags[lang.getLangId ()])){
			// Toggles between the two suffixes and reloads the start-button textures to match.
			if(lang.suffix == "en"){
				lang.suffix = "tr";
			}else{
				lang.suffix = "en";
			}
			checkLang();
		}

		if(GUI.Button(HelperFuncs.yetiRectPrecent(music, 0.07f, "left", "bottom", 0.015f, -0.25f-settingsPos),
		              (SoundUtils.instance.getMusic())?music:music_off)){
			SoundUtils.instance.setMusic(!SoundUtils.instance.getMusic());
		}
		if(GUI.Button(HelperFuncs.yetiRectPrecent(fx, 0.07f, "left", "bottom", 0.015f, -0.18f-settingsPos),
		              (SoundUtils.instance.getFx())?fx:fx_off)){
			SoundUtils.instance.setFx(!SoundUtils.instance.getFx());
		}
		GUI.backgroundColor = Color.white;
		GUI.EndGroup();

		if(GUI.Button(HelperFuncs.yetiRectPrecent(settings.normal.background, 0.1f, "left", "bottom", 0, -0.01f),
		              string.Empty, settings)){
			settingsState = !settingsState;
		}
		if(GUI.Button(HelperFuncs.yetiRectPrecent(help.normal.background, 0.1f, "left", "bottom", 0.12f, -0.01f),
		              string.Empty, help)){
			Application.OpenURL("http://support.example/");
		}
		if(GUI.Button(HelperFuncs.yetiRectPrecent(credits.normal.background, 0.1f, "left", "bottom", 0.24f, -0.01f),
		              string.Empty, credits) && ScreenEffectsController.activated() == false){
			ScreenEffectsController.instance().fadeOut(0.25f, onCredits());
		}

		if(GUI.Button(HelperFuncs.yetiRectPrecent(startGame.normal.background, 0.25f, "right", "bottom", 0, -0.01f),
		              string.Empty, startGame) && ScreenEffectsController.activated() == false){
			ScreenEffectsController.instance().fadeOut(0.25f, onMainMenu());
		}
	}
	
	/// <summary>
	/// Each loader is a coroutine so that a fade can start it on completion; LoadLevel runs before
	/// the single yield.
	/// </summary>
	public IEnumerator onRalsaRen(){
		Application.LoadLevel("ralsaren");
		yield return null;
	}

	public IEnumerator onCredits(){
		Application.LoadLevel("credits");
		yield return null;
	}
	
	public IEnumerator onMainMenu(){
		Application.LoadLevel("main_menu");
		yield return null;
	}
	

	void Update () {
		
	}
	
}
