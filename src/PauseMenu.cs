/*
 * Runs a pause overlay built from the PauseMenu prefab in Resources. show freezes Time.timeScale,
 * raises the dialog and pause flags and starts a fade-in. OnGUI draws a dimmed backdrop, the level
 * title and the home, restart, music, effects and resume buttons. Update counts the fade down.
 * When a hide fade ends, the menu removes itself and starts any coroutine stored by show. Home and
 * restart bypass hide: they restore time themselves and hand a scene load to the white screen
 * fade.
 */
using UnityEngine;
using System.Collections;

public class PauseMenu : MonoBehaviour {
	static PauseMenu m_instance;
	static GameObject m_instanceObject;
	public Texture2D bgrTexture;
	
	public GUIStyle homeGuiStyle;
	public GUIStyle restartGuiStyle;
	public GUIStyle soundGuiStyle;
	public GUIStyle soundOffGuiStyle;
	public GUIStyle musicGuiStyle;
	public GUIStyle musicOffGuiStyle;
	public GUIStyle resumeGuiStyle;
	public GUIStyle fontGuiStyle;
	Texture2D blackTexture;
	public float bgrAlpha;
	
	public float leftMenuSpeed = 0.5f;
	public float customMarginRatio = 0.01f;
	
	float notRealDeltaTime = 1f / 60f;

	float fadeTimer;
	float fadeTimerTotal;
	string m_state;
	IEnumerator onAcceptCoroutine;
	
	/// <summary>
	/// Builds the menu lazily. Once the object is destroyed, Unity's null check makes
	/// m_instanceObject test false, so the next call instantiates a fresh menu.
	/// </summary>
	public static PauseMenu instance(){
		if(!m_instanceObject){
			m_instanceObject = Instantiate(Resources.Load("PauseMenu", typeof(GameObject))) as GameObject;
			m_instance = m_instanceObject.GetComponent<PauseMenu>();
		}
		return m_instance;
	}
	
	void Start () {
		blackTexture = new Texture2D(1, 1);
		blackTexture.SetPixel(0, 0, Color.black);
		blackTexture.Apply();
		// Writes through the static reference rather than this; for an object made by instance()
		// the two are the same.
		m_instance.bgrAlpha = 0;
		
		checkLang();
	}
	
	// The texture made in Start goes with the menu, which is made anew for each pause.
	void OnDestroy(){
		Destroy(blackTexture);
	}
	
	/// <summary>
	/// For any suffix other than "en", swaps in the same-named texture from lang/&lt;suffix&gt;/,
	/// so bgrTexture must already be set.
	/// </summary>
	void checkLang(){
		if(lang.suffix != "en"){
			bgrTexture = (Texture2D)Resources.Load("lang/"+lang.suffix+"/"+bgrTexture.name, typeof(Texture2D));
		}
	}
	
	void OnGUI () {
		GUI.depth = 3;
		
		// c is the fraction of the fade still left, from 1 at the start to 0 at the end. A show
		// fade raises the backdrop alpha from 0 to 0.5, and a hide fade lowers it from 0.5 to 0.
		float c = fadeTimer/fadeTimerTotal;
		if(m_state == "show"){
			bgrAlpha = (1-c)*0.5f;
		}else if(m_state == "hide"){
			bgrAlpha = c*0.5f;
			c = (1-c)*0.5f;
		}
		
		GUI.color = new Color(1, 1, 1, bgrAlpha);
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), blackTexture);		
		// The panel uses twice the backdrop alpha, so it is fully opaque when the backdrop reaches
		// half.
		GUI.color = new Color(1, 1, 1, bgrAlpha*2);
		GUI.DrawTexture(HelperFuncs.yetiRectPrecent(bgrTexture, 0.6f, "center", "center", 0, 0), bgrTexture);

		// The font scales to 5% of the screen width; at 1280 px that gives 64.
		fontGuiStyle.fontSize = (int)(Screen.width*0.05f);
		GuiHelper.outlinedLabel(bgrTexture, 0.3f, "center", "top", -0f, -0.02f,
			0.001f, 0.001f,
			fontGuiStyle, new Color(0, 0.2f, 0, 1),
		    new Color(1f, 1f, 1f, 1), lang.getText("level")+Common.selectedLevel);

		if(GUI.Button(HelperFuncs.yetiRectPrecent(homeGuiStyle.normal.background, 0.1f, "center", "center", -0.23f, 0.02f),
									 string.Empty, homeGuiStyle)){
			// The scene load runs as the fade's completion coroutine, after the screen has gone
			// white. Time is restored first because that fade counts Time.deltaTime.
			Common.dialogActive = false;
			Time.timeScale = 1f;
			ScreenEffectsController.instance().fadeOut(0.25f, onHomeClicked());
		}
		if(GUI.Button(HelperFuncs.yetiRectPrecent(restartGuiStyle.normal.background, 0.1f, "center", "center", -0.115f, 0.02f),
									 string.Empty, restartGuiStyle)){
			Common.dialogActive = false;
			Time.timeScale = 1f;
			ScreenEffectsController.instance().fadeOut(0.25f, onRestartClicked());
		}

		if(SoundUtils.instance){
			if(SoundUtils.instance.getMusic()){
				if(GUI.Button(HelperFuncs.yetiRectPrecent(musicGuiStyle.normal.background, 0.1f, "center", "center", 0, 0.02f),
				              string.Empty, musicGuiStyle)){
					SoundUtils.instance.setMusic(false);
				}
			}else{ 
				if(GUI.Button(HelperFuncs.yetiRectPrecent(musicOffGuiStyle.normal.background, 0.1f, "center", "center", 0, 0.02f),
				              string.Empty, musicOffGuiStyle)){
					SoundUtils.instance.setMusic(true);
				}
			}
			if(SoundUtils.instance.getFx()){
				if(GUI.Button(HelperFuncs.yetiRectPrecent(soundGuiStyle.normal.background, 0.1f, "center", "center", 0.115f, 0.02f),
				              string.Empty, soundGuiStyle)){
					SoundUtils.instance.setFx(false);
				}
			}else{
				if(GUI.Button(HelperFuncs.yetiRectPrecent(soundOffGuiStyle.normal.background, 0.1f, "center", "center", 0.115f, 0.02f),
				              string.Empty, soundOffGuiStyle)){
					SoundUtils.instance.setFx(true);
				}
			}
		}

		if(GUI.Button(HelperFuncs.yetiRectPrecent(resumeGuiStyle.normal.background, 0.1f, "center", "center", 0.23f, 0.02f),
									 string.Empty, resumeGuiStyle)){
			// Clearing the stored coroutine means the end of this hide fade only removes the menu
			// and starts nothing.
			onAcceptCoroutine = null;
			hide(0.15f);
		}
	}
	
	public IEnumerator onRestartClicked(){
		Application.LoadLevel(Application.loadedLevel);
		yield return null;
	}
	
	public IEnumerator onHomeClicked(){
		Application.LoadLevel("level_menu_3d");
		yield return null;
	}
	
	void Update () {
		// Steps a fixed 1/60 s per frame, because show sets timeScale to 0 and that leaves
		// Time.deltaTime at zero. A 0.15 s fade therefore lasts 9 frames.
		if(fadeTimer - notRealDeltaTime > 0){
			fadeTimer -= notRealDeltaTime;
		}else{
			fadeTimer = 0;
			
			if(m_state == "show"){
				
			}else if(m_state == "hide"){
				// Only a finished hide removes the menu; a finished show leaves it on screen.
				Destroy(gameObject);
				if(onAcceptCoroutine != null) StartCoroutine(onAcceptCoroutine);
			}
		}
	}
	
	public void show(float _time, IEnumerator _acceptCoroutine = null){
		// The countdown sound is paused only while prepareRaceTime is positive and effects are on;
		// hide resumes it under the same test.
		if(SoundUtils.instance != null && SoundUtils.instance.getFx() && LevelProperties.prepareRaceTime > 0){
			SoundFX.instance.countdown.Pause ();
		}
		if(SoundUtils.instance != null && SoundUtils.instance.getFx()){
			SoundFX.instance.pause.Play ();
		}
		Time.timeScale = 0;
		Common.dialogActive = true;
		LevelProperties.gamePaused = true;
		m_state = "show";
		// If a fade is still running, the new timer becomes _time minus the time left, so
		// reversing continues from the same alpha. Example: a 0.15 hide with 0.05 left has alpha
		// 0.167. show(0.15) then sets the timer to 0.10, so c = 0.667 and alpha = 0.167.
		if(fadeTimer <= 0){
			fadeTimer = _time;
		}else{
			fadeTimer = _time-fadeTimer;
		}
		fadeTimerTotal = _time;
		onAcceptCoroutine = _acceptCoroutine; 
	}
	
	/// <summary>
	/// Mirrors show: it restores timeScale to 1 and clears the dialog and pause flags before the
	/// fade-out starts.
	/// </summary>
	public void hide(float _time){
		if(SoundUtils.instance != null && SoundUtils.instance.getFx() && LevelProperties.prepareRaceTime > 0){
			SoundFX.instance.countdown.Play ();
		}
		Common.dialogActive = false;
		Time.timeScale = 1;
		LevelProperties.gamePaused = false;
		m_state = "hide";
		if(fadeTimer <= 0){
			fadeTimer = _time;
		}else{
			fadeTimer = _time-fadeTimer;
		}
		fadeTimerTotal = _time;
	}
}
