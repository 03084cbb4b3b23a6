/*
 * Draws a full-screen white overlay at GUI depth 0. fadeOut brings it to opaque white, and fadeIn
 * clears it. When the timer runs out, the stored coroutine is started once. instance() creates the
 * overlay lazily from the ScreenEffects prefab. A finished clear fade detaches it from the static
 * slot and hands it to runThenDestroy. StartMenu calls activated() to ignore clicks while an
 * overlay exists.
 */
using UnityEngine;
using System.Collections;

public class ScreenEffectsController : MonoBehaviour {
	static ScreenEffectsController m_instance;
	static GameObject m_instanceObject;
	Texture2D whiteTexture;
	public float whiteImageColor;
	float fadeTimer;
	float fadeTimerTotal;
	string m_state;
	IEnumerator onCompleteCoroutine;
	
	public static ScreenEffectsController instance(){
		if(!m_instanceObject){
			m_instanceObject = Instantiate(Resources.Load("ScreenEffects", typeof(GameObject))) as GameObject;
			m_instanceObject.name = "ScreenEffects";
			m_instance = m_instanceObject.GetComponent<ScreenEffectsController>();
		}
		return m_instance;
	}
	
	void Start () {
		whiteTexture = new Texture2D(1, 1);
		whiteTexture.SetPixel(0, 0, Color.white);
		whiteTexture.Apply();
		// Starts fully white, so a new overlay hides the screen until a fade state sets the alpha.
		m_instance.whiteImageColor = 1;
	}
	// The texture made in Start goes with the object, which is made anew for each fade.
	void OnDestroy () {
		Destroy(whiteTexture);
	}
	void OnGUI () {
		GUI.depth = 0;
		
		if(m_state == "white"){
			// With a 0.25 s fade and 0.1 s left, a white fade shows alpha 0.6 and a clear fade
			// shows 0.4.
			whiteImageColor = 1-fadeTimer/fadeTimerTotal;
		}else if(m_state == "clear"){
			whiteImageColor = fadeTimer/fadeTimerTotal;
		}

		GUI.BeginGroup (new Rect (0,0,Screen.width, Screen.height));
		GUI.color = new Color(1f, 1f, 1f, whiteImageColor);
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), whiteTexture);
		GUI.EndGroup ();
		
	}
	
	void Update () {
		if(fadeTimer > 0){
			// Uses Time.deltaTime, so with timeScale at 0 the fade does not advance.
			fadeTimer -= Time.deltaTime;
		}else{
			if(m_state == "white"){

			}else if(m_state == "clear"){
				// Disabled, and destroyed once the coroutine has ended; instance() makes a new one
				// meanwhile.
				m_instanceObject = null;
				StartCoroutine(HelperFuncs.runThenDestroy(onCompleteCoroutine, gameObject));
				enabled = false;
				onCompleteCoroutine = null;
			}
			// Started once: the field is cleared so later frames do not start it again.
			if(onCompleteCoroutine != null) StartCoroutine(onCompleteCoroutine);
			onCompleteCoroutine = null;
		}
	}
	
	public void fadeIn(float _time, IEnumerator _coroutine = null){
		m_state = "clear";
		// Same reversal rule as the pause menu: a fade interrupted midway restarts from the
		// matching alpha.
		if(fadeTimer <= 0){
			fadeTimer = _time;
		}else{
			fadeTimer = _time-fadeTimer;
		}
		fadeTimerTotal = _time;
		onCompleteCoroutine = _coroutine;
	}
	public void fadeOut(float _time, IEnumerator _coroutine = null){
		m_state = "white";
		if(fadeTimer <= 0){
			fadeTimer = _time;
		}else{
			fadeTimer = _time-fadeTimer;
		}
		fadeTimerTotal = _time;
		onCompleteCoroutine = _coroutine;
	}
	
	/// <summary>
	/// Tests the component reference, which Unity's null check treats as null once its object is
	/// destroyed.
	/// </summary>
	public static bool activated(){
		if(m_instance == null) return false;
		else return true;
	}
}
