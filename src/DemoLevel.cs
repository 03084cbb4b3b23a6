/*
 * Runs a flyover shown only while LevelProperties.demoLevelState is set. It starts at the player
 * plane's position, advances along the wrapped track while easing speed up, swings and zooms the
 * follow camera, and draws localised text. A tap fades out and reloads the scene with the flag
 * cleared. Nearest-unvisited queries over tagged checkpoints and planes mark each result visited,
 * so repeated calls walk outward.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DemoLevel : MonoBehaviour {
	
	public Camera followCamera;
	public Texture2D timerButton;
	public GUIStyle fontGuiStyle;
	/// <summary>
	/// Objects already returned by the nearest queries; each is excluded from later searches.
	/// </summary>
	private List<PlaneController> passedPlaneControllerList;
	private List<CheckPointController> passedCheckPointList;
	private bool checkTap = true;
	
	public float speed = 5.0f;
	public float speedToGo = 15.0f;
	/// <summary>
	/// Target local z for the camera. Start replaces it with the camera's current z, and Update
	/// sets it to 100 once the target height is reached.
	/// </summary>
	private float followCamZoom = 5.0f;
	private float posYtoGo;
	private Vector3 tweenVector3;
	private bool tweening;
	
	private float m_posX;
	private float m_posY;
	
	public string[] topText;
	public string[] middleText;
	public string[] bottomText;

	/// <summary>
	/// Same wrapped yaw mapping as other track objects: posX is yaw times pathLength over 360.
	/// </summary>
	public float posX {
		get {
			return transform.localEulerAngles.y * LevelProperties.pathLength / 360.0f;
		}
		set {
			if(value >= LevelProperties.pathLength)
				m_posX = value - LevelProperties.pathLength;
			else if(value <= 0.0f)
				m_posX = LevelProperties.pathLength + value;
			else
				m_posX = value;
			
			transform.localEulerAngles = new Vector3(0.0f, 360.0f * m_posX / LevelProperties.pathLength, 0.0f);
		}
	}
	
	public float posY {
		get {
			return transform.position.y;
		}
		set {
			transform.position = new Vector3(transform.position.x, value, transform.position.z);
			m_posY = value;
		}
	}
	
	void Start () {
		// Outside demo mode the object removes itself, so none of the demo behaviour runs in a
		// normal race.
		if(LevelProperties.demoLevelState == false)
		{
			Destroy(gameObject);
			return;
		}
		
		passedCheckPointList = new List<CheckPointController>();
		passedPlaneControllerList = new List<PlaneController>();

		posX = LevelProperties.playerPlaneController.posX;
		posY = LevelProperties.playerPlaneController.posY;
		posYtoGo = LevelProperties.playerPlaneController.posY;

		followCamZoom = followCamera.transform.localPosition.z;
	}

	/// <summary>
	/// Coroutine handed to the fade; clearing the flag first makes the reloaded scene start as a
	/// normal level.
	/// </summary>
	public IEnumerator endDemoLevel() {
		LevelProperties.demoLevelState = false;
		Application.LoadLevel(Application.loadedLevel);
		yield return null;
	}
	
	void OnGUI() {
		GUI.depth = 1;

		// Font sizes scale with screen width: at 1000 px they are 50, 60 and 70.
		fontGuiStyle.fontSize = (int)(Screen.width * 0.05f);
		GuiHelper.outlinedLabel(timerButton, 0.3f, "center", "top", -0.0f, -0.02f, 0.001f, 0.001f, fontGuiStyle, new Color(0.0f, 0.2f, 0.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), lang.getText("level") + Common.selectedLevel);

		fontGuiStyle.fontSize = (int)(Screen.width * 0.06f);
		// Each text array is indexed by the current language id, so it needs one entry per
		// language.
		GuiHelper.outlinedLabel(timerButton, 0.3f, "center", "center", -0.0f, -0.15f, 0.001f, 0.001f, fontGuiStyle, new Color(0.0f, 0.2f, 0.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), topText[lang.getLangId()]);
		GuiHelper.outlinedLabel(timerButton, 0.3f, "center", "center", -0.0f, 0.0f, 0.001f, 0.001f, fontGuiStyle, new Color(0.0f, 0.2f, 0.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), middleText[lang.getLangId()]);

		fontGuiStyle.fontSize = (int)(Screen.width * 0.07f);
		GuiHelper.outlinedLabel(timerButton, 0.3f, "center", "center", -0.0f, 0.15f, 0.001f, 0.001f, fontGuiStyle, new Color(0.0f, 0.2f, 0.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), bottomText[lang.getLangId()]);
	}

	void Update () {
		// checkTap lets the tap fire once, so the fade and reload start only once.
		if(checkTap && Input.GetMouseButtonDown(0)) {
			checkTap = false;
			
			ScreenEffectsController.instance().fadeOut(0.5f, endDemoLevel());
		}
		
		posY = HelperFuncs.linearClose(posY, posYtoGo, Time.deltaTime, 1.0f);
		// Speed begins easing toward speedToGo only after the height target is met.
		if(posY == posYtoGo) {
			speed = HelperFuncs.smoothClose(speed, speedToGo, Time.deltaTime, 0.1f, 0.0f);
			followCamZoom = 100.0f;
		}
		
		posX += speed * Time.deltaTime;
		// The camera slides to local x 0 and the zoom z at half the flight speed, and turns to yaw
		// 180 at twice it, so the swing quickens as speed grows.
		followCamera.transform.localPosition = new Vector3(HelperFuncs.linearClose(followCamera.transform.localPosition.x, 0.0f, Time.deltaTime, speed / 2.0f), 0.0f, HelperFuncs.linearClose(followCamera.transform.localPosition.z, followCamZoom, Time.deltaTime, speed / 2.0f));
		followCamera.transform.localEulerAngles = new Vector3(0.0f, HelperFuncs.linearClose(followCamera.transform.localEulerAngles.y, 180.0f, Time.deltaTime, speed * 2.0f), 0.0f);
	}
	
	// check point and wayponits *** ---->
	
	public void addToPassedCheckPoints(CheckPointController cpc) {
		if(!passedCheckPointList.Contains(cpc)) {
			passedCheckPointList.Add(cpc);
		}
	}
	
	private CheckPointController cpcResult;
	/// <summary>
	/// Returns the nearest unvisited checkpoint as (posX, posY, angle in radians from this object
	/// to it) and marks it visited. Distance 0 doubles as the no-result marker, and with none left
	/// the result is Vector3.zero.
	/// </summary>
	public Vector3 getClosestCheckPoint() {
		float distanceResult = 0.0f;
		Vector3 returnValue = Vector3.zero;   float distanceTemp = 0.0f;
		
		GameObject[] checkPointObjectsArr = GameObject.FindGameObjectsWithTag("checkPointPrefab");
		
		foreach(GameObject checkPointObject in checkPointObjectsArr) {
			CheckPointController checkControllerTemp = checkPointObject.GetComponent<CheckPointController>();
			distanceTemp = Vector2.Distance(new Vector2(checkControllerTemp.posX, checkControllerTemp.posY), new Vector2(posX, posY));
			
			if(!passedCheckPointList.Contains(checkControllerTemp)) {
				if(distanceResult == 0.0f || distanceTemp < distanceResult)
				{
					distanceResult = distanceTemp;
					float angleTemp = Mathf.Atan2(checkControllerTemp.posY - posY, checkControllerTemp.posX - posX);
					returnValue = new Vector3(checkControllerTemp.posX, checkControllerTemp.posY, angleTemp);
					
					cpcResult = checkControllerTemp;
				}
			}
		}

		// cpcResult is a field kept between calls, so it may still hold an earlier pick; the
		// Contains check stops duplicates.
		if(cpcResult) {
			addToPassedCheckPoints(cpcResult);
		}
		
		return returnValue;
	}
	
	public void addToPlaneControllerPoints(PlaneController pc) {
		if(!passedPlaneControllerList.Contains(pc)) {
			passedPlaneControllerList.Add(pc);
		}
	}
	
	private PlaneController pcResult;
	/// <summary>
	/// Same search over objects tagged PlanePrefabTag, using PlaneController positions.
	/// </summary>
	public Vector3 getClosestPlaneController() {
		float distanceResult = 0.0f;
		Vector3 returnValue = Vector3.zero;   float distanceTemp = 0.0f;
		
		GameObject[] planeControllerObjectArr = GameObject.FindGameObjectsWithTag("PlanePrefabTag");
		
		foreach(GameObject planeGameObject in planeControllerObjectArr) {
			PlaneController pcTemp = planeGameObject.GetComponent<PlaneController>();
			distanceTemp = Vector2.Distance(new Vector2(pcTemp.posX, pcTemp.posY), new Vector2(posX, posY));
			
			if(!passedPlaneControllerList.Contains(pcTemp)) {
				if(distanceResult == 0.0f || distanceTemp < distanceResult)
				{
					distanceResult = distanceTemp;
					float angleTemp = Mathf.Atan2(pcTemp.posY - posY, pcTemp.posX - posX);
					returnValue = new Vector3(pcTemp.posX, pcTemp.posY, angleTemp);
					
					pcResult = pcTemp;
				}
			}
		}
		
		if(pcResult) {
			addToPlaneControllerPoints(pcResult);
		}
		
		return returnValue;
	}

	// <--------- check point and wayponits ***
}
