/*
 * Shows the end-of-race result panel over the level: a fading dark overlay, then the ribbon,
 * position, times, gold and up to three animated stars. instance() builds the panel from a
 * Resources prefab, and show() then mutes sound, records rewards and stars in GameData and starts
 * the fade. Update advances the fade and star timers on real time, and OnGUI reads them for alpha
 * and star sizes. Each button goes through an interstitial call with a coroutine that restores
 * time scale and fades out into a click handler, which restores the saved sound settings and loads
 * a scene.
 */
using UnityEngine;
using System.Collections;
 
public class FinishMenu : MonoBehaviour {
	static FinishMenu m_instance = null;
	static GameObject m_instanceObject = null;
	
	public Texture2D bgrTexture,ribbonCleared,ribbonFailed;
	
	public GUIStyle homeGuiStyle;
	public GUIStyle restartGuiStyle;
	public GUIStyle nextGuiStyle;
	public GUIStyle fbShareGuiStyle;
	public GUIStyle charUpgradeGuiStyle;
	
	public Texture2D[] stars_on;
	public Texture2D[] stars_off;
	public GUIStyle fontGuiStyle;
	
	public float leftMenuSpeed = 0.5f;
	public float customMarginRatio = 0.01f;
	
	/// <summary>
	/// True when the race ended on the time limit; in the failed layout it hides the position line.
	/// </summary>
	bool timeIsover = false;
	/// <summary>
	/// positionState decides the outcome: below 4 counts as cleared, and places 1, 2 and 3 earn 3,
	/// 2 and 1 stars. orjPositionState is only displayed, and show() clamps it to at least 1.
	/// </summary>
	int orjPositionState = 0, positionState = 0;
	float finishTime = 0f,bestTime = 0f;
	int levelGold=0, earnedGold=0;
	
	
	Texture2D blackTexture;
	public float bgrAlpha;
	float fadeTimer = 0f;
	float fadeTimerTotal = 0f;
	/// <summary>
	/// Fade direction: empty until show(), then "show" or "hide"; Update and OnGUI branch on it.
	/// </summary>
	string m_state = "";
	float prevTime = 0f;
	/// <summary>
	/// Real seconds since the previous Update, starting at one 60 Hz frame (about 0.0167 s) before
	/// the first measurement.
	/// </summary>
	float notRealDeltaTime = (1000f / 60f) / 1000f;
	
	/// <summary>
	/// Coroutine handed to show(), started by Update once the hide fade reaches zero.
	/// </summary>
	System.Collections.IEnumerator onAcceptCoroutine;
	
	/// <summary>
	/// Music and effects settings saved by show() before muting; the click handlers and hide()
	/// write them back.
	/// </summary>
	bool prevSoundFxState = false, prevMusicFxState = false;
	
	public static FinishMenu instance () {
		// Unity treats a destroyed object as false here, so after the panel destroys itself at the
		// end of hide, the next call instantiates a new copy of the prefab.
		if (!m_instanceObject){
				m_instanceObject = Instantiate(Resources.Load("FinishMenu",typeof(GameObject))) as GameObject;
				m_instance = m_instanceObject.GetComponent<FinishMenu>();
		}
		return m_instance;
	}		
	
	void Start () {
		starsSound = new bool[3];
		// 1x1 black pixel, stretched over the whole screen in OnGUI as the dimming overlay.
		blackTexture = new Texture2D(1,1);
		blackTexture.SetPixel(0,0,Color.black);
		blackTexture.Apply();
		
		m_instance.bgrAlpha = 0f;
		
		prevTime = Time.realtimeSinceStartup;
		checkLang();
	}
	
	void checkLang() {
		// For any language but English, each texture is replaced by the asset of the same name
		// under lang/<suffix>/, so localized art must keep the English asset names.
		if(lang.suffix != "en") {
			ribbonCleared = (Texture2D)Resources.Load("lang/"+lang.suffix+"/"+ribbonCleared.name,typeof(Texture2D));
			ribbonFailed = (Texture2D)Resources.Load("lang/"+lang.suffix+"/"+ribbonFailed.name,typeof(Texture2D));
			fbShareGuiStyle.normal.background = (Texture2D)Resources.Load("lang/"+lang.suffix+"/"+fbShareGuiStyle.normal.background.name,typeof(Texture2D));
			fbShareGuiStyle.active.background = (Texture2D)Resources.Load("lang/"+lang.suffix+"/"+fbShareGuiStyle.active.background.name,typeof(Texture2D));
		}
	}

	void OnGUI () {
		// Buttons stop responding while an interstitial is on screen.
		GUI.enabled = !ChartboostSDK.Chartboost.isImpressionVisible();
		GUI.depth = 3;
					
		// fadeTimer counts down from fadeTimerTotal to 0, so atTime runs from 1 to 0; show turns
		// that into bgrAlpha rising from 0 to 0.5, and hide turns it into bgrAlpha falling from
		// 0.5 to 0.
		float atTime = fadeTimer/fadeTimerTotal;
		if(m_state == "show") {
			bgrAlpha = (1f-atTime) * 0.5f;
		} else if(m_state == "hide") {
			bgrAlpha = atTime * 0.5f;
			atTime = (1f-atTime) * 0.5f;
		}
		
		// The overlay peaks at 0.5 * 0.5 = 0.25 opacity.
		GUI.color = new Color(1f,1f,1f,bgrAlpha*0.5f);
		GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),blackTexture);

		// The panel stays invisible until bgrAlpha passes 0.3, then ramps to full: at 0.4 it draws
		// at (0.4 - 0.3) * 5 = 0.5, and at 0.5 it draws at 1.0. This change does not build up
		// across calls, because bgrAlpha is recomputed above whenever a fade state is set.
		// GUI.color also carries over to the buttons and labels below.
		if(bgrAlpha < 0.3f)  bgrAlpha = 0f;
		else  bgrAlpha-=0.3f;
		GUI.color = new Color(1f,1f,1f,bgrAlpha*5f);
		GUI.DrawTexture(HelperFuncs.yetiRectPrecent(bgrTexture,0.5f,"center","center",0,0),bgrTexture);
		// Places 1 to 3 count as cleared; every other value gets the failed layout.
		if(positionState < 4) {
			GUI.DrawTexture(HelperFuncs.yetiRectPrecent(ribbonCleared,0.53f,"center","center",0,-0.21f),ribbonCleared);
		} else {
			GUI.DrawTexture(HelperFuncs.yetiRectPrecent(ribbonFailed,0.53f,"center","center",0,-0.21f),ribbonFailed);
		}
		if(GUI.Button(HelperFuncs.yetiRectPrecent(homeGuiStyle.normal.background,0.1f,"center","center",-0.16f,0.23f),"",homeGuiStyle)) {
			// The tap needs fewer than two touches and no running screen fade; the coroutine
			// passed along resets time scale and fades out to the home handler.
			if(Input.touchCount < 2 && !ScreenEffectsController.activated()) {
				ChartBoostUtils.instance.showInterstitialAfterRace(onChartBoostAfterRaceDismissHome());
			}
		}
		if(GUI.Button(HelperFuncs.yetiRectPrecent(restartGuiStyle.normal.background,0.1f,"center","center",0,0.23f),"",restartGuiStyle)) {
			if(Input.touchCount < 2 && !ScreenEffectsController.activated()) {
				ChartBoostUtils.instance.showInterstitialAfterRace(onChartBoostAfterRaceDismissRestart());
			}
		}
		
		fontGuiStyle.fontSize = (int)(Screen.width * 0.03f);
		fontGuiStyle.alignment = TextAnchor.MiddleCenter;
		fontGuiStyle.normal.textColor = new Color(0.2f,0.4f,0.4f,1f);// 0x33, 0x66,0x66
		if(positionState < 4) {
			if(GUI.Button(HelperFuncs.yetiRectPrecent(nextGuiStyle.normal.background,0.1f,"center","center",0.16f,0.23f),"",nextGuiStyle)) {
				if(Input.touchCount < 2 && !ScreenEffectsController.activated()) {
					ChartBoostUtils.instance.showInterstitialAfterRace(onChartBoostAfterRaceDismissNext());
				}
			}
			if(GUI.Button(HelperFuncs.yetiRectPrecent(fbShareGuiStyle.normal.background,0.35f,"center","center",0,0.13f),"",fbShareGuiStyle)) {
				// shareScoreOnFB runs inside the condition, so sharing is attempted on any tap
				// with fewer than two touches. The login prompt, with onFBNotLoggedIn passed to
				// it, shows only when the share returns false and no screen fade runs.
				if(Input.touchCount < 2 && !FBManager.instance.shareScoreOnFB(Common.selectedLevel,HelperFuncs.convertTime(finishTime)) && !ScreenEffectsController.activated()) {
					Dialog.instance().show(0.15f,lang.getText("needToFacebookLogin"),onFBNotLoggedIn());
				}
			}
			GUI.Label(HelperFuncs.yetiRectPrecent(bgrTexture,0.1f,"center","center",0,-0.04f),string.Format(lang.getText("finishPosition"),lang.addPosSuffix(orjPositionState)),fontGuiStyle);
		} else {
			if(GUI.Button(HelperFuncs.yetiRectPrecent(charUpgradeGuiStyle.normal.background,0.1f,"center","center",0.16f,0.23f),"",charUpgradeGuiStyle)) {
				if(Input.touchCount < 2 && !ScreenEffectsController.activated()) {
					ChartBoostUtils.instance.showInterstitialAfterRace(onChartBoostAfterRaceDismissCharUpgrade());
				}
			}
			// When time ran out, the position line is left out and only the advice lines show.
			if(!timeIsover) {
				GUI.Label(HelperFuncs.yetiRectPrecent(bgrTexture,0.1f,"center","center",0,-0.04f),string.Format(lang.getText("finishPosition"),lang.addPosSuffix(orjPositionState)),fontGuiStyle);
			}
			GUI.Label(HelperFuncs.yetiRectPrecent(bgrTexture,0.1f,"center","center",0,0.12f),lang.getText("failAdviceLine1"),fontGuiStyle);
			GUI.Label(HelperFuncs.yetiRectPrecent(bgrTexture,0.1f,"center","center",0,0.15f),lang.getText("failAdviceLine2"),fontGuiStyle);
		}
		
		fontGuiStyle.fontSize = (int)(Screen.width * 0.03f);
		fontGuiStyle.alignment = TextAnchor.MiddleRight;
		fontGuiStyle.normal.textColor = new Color(0.2f,0.4f,0.4f,1f);// 0x33, 0x66,0x66
		GUI.Label(HelperFuncs.yetiRectPrecent(bgrTexture,0.1f,"center","center",-0.10f,0.0f),lang.getText("finishLevelTime"),fontGuiStyle);
		GUI.Label(HelperFuncs.yetiRectPrecent(bgrTexture,0.1f,"center","center",0.10f,0.0f),HelperFuncs.convertTime(finishTime),fontGuiStyle);
		GUI.Label(HelperFuncs.yetiRectPrecent(bgrTexture,0.1f,"center","center",-0.10f,0.035f),lang.getText("finishLevelBestTime"),fontGuiStyle);
		GUI.Label(HelperFuncs.yetiRectPrecent(bgrTexture,0.1f,"center","center",0.10f,0.035f),HelperFuncs.convertTime(bestTime),fontGuiStyle);
		GUI.Label(HelperFuncs.yetiRectPrecent(bgrTexture,0.1f,"center","center",-0.10f,0.07f),lang.getText("finishLevelGold"),fontGuiStyle);
		// Cleared runs show place gold plus the earned amount passed to show(), e.g. "100 + 35";
		// failed runs show 0.
		GUI.Label(HelperFuncs.yetiRectPrecent(bgrTexture,0.1f,"center","center",0.10f,0.07f),
					positionState < 4 ? levelGold+" + "+earnedGold : "0" ,fontGuiStyle);
		
		
		
		// Empty star slots are drawn first and sized from the lit star textures, so the lit stars
		// land exactly over them.
		GUI.DrawTexture(HelperFuncs.yetiRectPrecent(stars_on[0],0.1f,"center","center",-0.16f,-0.09f),stars_off[0]);
		GUI.DrawTexture(HelperFuncs.yetiRectPrecent(stars_on[1],0.12f,"center","center",0,-0.12f),stars_off[0]);
		GUI.DrawTexture(HelperFuncs.yetiRectPrecent(stars_on[2],0.1f,"center","center",0.16f,-0.09f),stars_off[0]);
		
		// Stars advance on real time in Update, not scaled time, so they still animate while
		// Time.timeScale is changed. show() sets the timer to -5, which gives about a 5 second
		// delay before the first star.
		if(starsTimer > 0f) {
			// Each star appears one real second after the previous one. Its alpha follows
			// starsTimer, and its size shrinks from 0.1 + 2 at the moment it appears to 0.1 half a
			// second later; e.g. at starsTimer 0.25 the first star's size is 0.1 + 1 = 1.1.
			if(positionState < 4) {
				GUI.color = new Color(1f,1f,1f,starsTimer);
				GUI.DrawTexture(HelperFuncs.yetiRectPrecent(
									stars_on[0],
									(0.1f+Mathf.Max((0.5f-starsTimer)*4f,0)),
									"center","center",-0.16f,-0.09f),
									positionState < 4 ? stars_on[0] : stars_off[0]);
			}
			// starsSound limits each chime to a single play even though OnGUI runs many times a
			// frame; pitch rises 1, 1.1, 1.2 across the three stars.
			if(!starsSound[0] && positionState < 4) {
				SoundFX.instance.successFinish.pitch = 1;
				SoundFX.instance.successFinish.Play();
				starsSound[0] = true;
			}
		}
		if(starsTimer > 1f) {
			// The second star needs place 1 or 2.
			if(positionState < 3) {
				GUI.color = new Color(1f,1f,1f,starsTimer-1f);
				GUI.DrawTexture(HelperFuncs.yetiRectPrecent(
								stars_on[1],
								(0.12f+Mathf.Max((1.5f-starsTimer)*4f,0)),
								"center","center",0,-0.12f),
									positionState < 3 ? stars_on[0] : stars_off[0]);
			}
			if(!starsSound[1] && positionState < 3) {
				SoundFX.instance.successFinish.pitch = 1.1f;
				SoundFX.instance.successFinish.Play();
				starsSound[1] = true;
			}
		}
		if(starsTimer > 2f) {
			// The third star is only for first place.
			if(positionState < 2) {
				GUI.color = new Color(1f,1f,1f,starsTimer-2f);
				GUI.DrawTexture(HelperFuncs.yetiRectPrecent(
									stars_on[2],
									(0.1f+Mathf.Max((2.5f-starsTimer)*4f,0)),
									"center","center",0.16f,-0.09f),
									positionState < 2 ? stars_on[0] : stars_off[0]);
			}
			if(!starsSound[2] && positionState < 2) {
				SoundFX.instance.successFinish.pitch = 1.2f;
				SoundFX.instance.successFinish.Play();
				starsSound[2] = true;
			}
		}
	}
	
	/// <summary>
	/// One flag per star chime, allocated in Start.
	/// </summary>
	bool[] starsSound;
	/// <summary>
	/// Real seconds since show() plus the -5 offset; star k (1 to 3) appears once this passes k -
	/// 1.
	/// </summary>
	float starsTimer = 0f;
	
	/// <summary>
	/// Passed to the interstitial call by the restart button; it clears the dialog flag, restores
	/// normal time and hands onRestartClicked to a 0.25 fade-out.
	/// </summary>
	public IEnumerator onChartBoostAfterRaceDismissRestart() {
		Common.dialogActive = false;
		Time.timeScale = 1f;
		ScreenEffectsController.instance().fadeOut(0.25f,onRestartClicked());
		yield return null;
	}
	public IEnumerator onChartBoostAfterRaceDismissNext() {
		// Same as the restart path, but it also sets demoLevelState before fading out to
		// onNextClicked.
		LevelProperties.demoLevelState = true;
		Common.dialogActive = false;
		Time.timeScale = 1f;
		ScreenEffectsController.instance().fadeOut(0.25f,onNextClicked());
		yield return null;
	}
	public IEnumerator onChartBoostAfterRaceDismissHome() {
		Common.dialogActive = false;
		Time.timeScale = 1f;
		ScreenEffectsController.instance().fadeOut(0.25f,onHomeClicked());
		yield return null;
	}
	public IEnumerator onChartBoostAfterRaceDismissCharUpgrade() {
		Common.dialogActive = false;
		Time.timeScale = 1f;
		ScreenEffectsController.instance().fadeOut(0.25f,onCharUpgradeClicked());
		yield return null;
	}
	
		
	/// <summary>
	/// Handed to the login prompt by the share button.
	/// </summary>
	public IEnumerator onFBNotLoggedIn() {
		FBManager.instance.CallFBLogin();
		yield return null;
	}
	
	/// <summary>
	/// Restores the sound settings that show() saved before muting, before leaving the scene.
	/// </summary>
	public IEnumerator onNextClicked() {
		if(SoundUtils.instance) {
			SoundUtils.instance.setFx(prevSoundFxState);
			SoundUtils.instance.setMusic(prevMusicFxState);
		}
	
	
		LevelProperties.demoLevelState = true;
		// Level 60 is the last, so next after it goes back to the level menu.
		if(Common.selectedLevel >= 60) {
			Application.LoadLevel("level_menu_3d");
			yield break;
		}
		// Both the shared selection and LevelProperties.levelNo move to the next level, e.g. 12 to
		// 13, before level_base loads.
		Common.selectedLevel++;
		LevelProperties.levelNo = Common.selectedLevel;
		Application.LoadLevel("level_base");
		yield return null;
	}
	public IEnumerator onRestartClicked() {
		if(SoundUtils.instance) {
			SoundUtils.instance.setFx(prevSoundFxState);
			SoundUtils.instance.setMusic(prevMusicFxState);
		}
	
	
		// Reloads whichever scene is current, by index.
		Application.LoadLevel(Application.loadedLevel);
		yield return null;
	}
	public IEnumerator onHomeClicked() {
		if(SoundUtils.instance) {
			SoundUtils.instance.setFx(prevSoundFxState);
			SoundUtils.instance.setMusic(prevMusicFxState);
		}
	
		Application.LoadLevel("level_menu_3d");
		yield return null;
	}
	
	public IEnumerator onCharUpgradeClicked() {
		if(SoundUtils.instance) {
			SoundUtils.instance.setFx(prevSoundFxState);
			SoundUtils.instance.setMusic(prevMusicFxState);
		}
	
		Common.mainMenuState = "pilotSelect";
		Application.LoadLevel("main_menu");
		yield return null;
	}
	
	void Update() {
		// Measured with realtimeSinceStartup, so fades and stars keep their pace whatever
		// Time.timeScale is set to.
		notRealDeltaTime = (Time.realtimeSinceStartup - prevTime);
		prevTime = Time.realtimeSinceStartup;
		// Once a frame here, as OnGUI runs several times a frame.
		starsTimer += notRealDeltaTime;
		
		// The timer is clamped at 0. Once it gets there, the show state calls fadeComplete each
		// frame, and the hide state destroys the panel and starts the stored coroutine.
		if((fadeTimer-notRealDeltaTime) > 0) {
			fadeTimer-=notRealDeltaTime;
		} else {
			fadeTimer = 0;
			if(m_state == "show") {
				fadeComplete();
			}else if(m_state == "hide") {
				Destroy(this.gameObject);
				if(onAcceptCoroutine != null) {
					StartCoroutine(onAcceptCoroutine);
				}
			}
		}
	}
	
	void fadeComplete() {
	
	}
	
	
	
	/// <summary>
	/// Called right after instance(). _positionState drives stars, rewards and layout, while
	/// _orjPositionState is only displayed; _time is the fade length in the same real seconds
	/// Update counts.
	/// </summary>
	public void show (float _time, int _positionState, int _orjPositionState, float _finishTime, bool _timeIsOver, int _earnedGold, System.Collections.IEnumerator _acceptCoroutine = null ) {
		
		starsTimer = -5;
		
		if(SoundUtils.instance) {
			prevMusicFxState = SoundUtils.instance.getMusic();
			SoundUtils.instance.setMusic(false);
			
			
			prevSoundFxState = SoundUtils.instance.getFx();
			SoundUtils.instance.setFx(false);
			
			// The three result clips get volume 1 or 0 from the saved effects setting, so they
			// follow what the player had chosen before muting.
			if(prevSoundFxState) {
				SoundFX.instance.successFinish.audio.volume = 1;
				SoundFX.instance.successStart.audio.volume = 1;
				SoundFX.instance.fail.audio.volume = 1;
			} else {
				SoundFX.instance.successFinish.audio.volume = 0;
				SoundFX.instance.successStart.audio.volume = 0;
				SoundFX.instance.fail.audio.volume = 0;
			}
		}
		
		timeIsover = _timeIsOver;
		orjPositionState = Mathf.Max(1,_orjPositionState);
		positionState = _positionState;
		finishTime = _finishTime;
		earnedGold = _earnedGold;
		bestTime = GameData.getLevelBestTime(Common.selectedLevel,finishTime);
		// A cleared run adds place gold plus the coins collected in the race to the coins status
		// value. It also unlocks the next level by moving its stars from -1 to 0, unless this is
		// level 60 or the next level is already open.
		if(positionState < 4) {
			SoundFX.instance.successStart.Play();
			GameData.setStatusValue("coins",LevelProperties.goldForPlace[positionState]+LevelProperties.collectedCoins,"add");
			levelGold = LevelProperties.goldForPlace[positionState];
			if(Common.selectedLevel < 60 && GameData.getLevelValue(Common.selectedLevel+1,"stars") == -1) {
				GameData.setLevelValue(Common.selectedLevel+1,"stars","0");
			}
		} else {
			SoundFX.instance.fail.Play();
		}
		// Stars only go up: first place always writes 3, second writes 2 only over a lower value,
		// and third writes 1 only over a lower value. E.g. a level holding 2 stars that is
		// finished third stays at 2.
		if(positionState==1)
			GameData.setLevelValue(Common.selectedLevel,"stars","3");
		else if(positionState==2) {
			if(GameData.getLevelValue(Common.selectedLevel,"stars") < 2)
				GameData.setLevelValue(Common.selectedLevel,"stars","2");
		}
		else if(positionState==3) {
			if(GameData.getLevelValue(Common.selectedLevel,"stars") < 1)
				GameData.setLevelValue(Common.selectedLevel,"stars","1");
		}
		
		m_state = "show";
		
		// A running fade is reversed from its current point when _time matches its total: show
		// during a hide with 0.2 of 0.5 left sets fadeTimer to 0.3, and bgrAlpha is 0.2 both
		// before and after.
		if(fadeTimer <= 0f) {
			fadeTimer = _time;
		} else {
			fadeTimer = _time - fadeTimer;
		}
		fadeTimerTotal = _time;
		
		// Started by Update after the hide fade ends, not by show itself.
		onAcceptCoroutine = _acceptCoroutine;
		
	}
	
	
	/// <summary>
	/// Puts sound and time scale back right away, then fades the overlay out; Update destroys the
	/// panel when the timer reaches zero.
	/// </summary>
	public void hide(float _time) {
		if(SoundUtils.instance) {
			SoundUtils.instance.setFx(prevSoundFxState);
			SoundUtils.instance.setMusic(prevMusicFxState);
		}
		
		Time.timeScale = 1f;
		m_state = "hide";
		// Mirrors a running fade the same way show() does.
		if(fadeTimer <= 0f) {
			fadeTimer = _time;
		} else {
			fadeTimer = _time - fadeTimer;
		}
		fadeTimerTotal = _time;
	}
}
