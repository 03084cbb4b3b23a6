/*
 * Flies one racing plane, player or AI, around a looping track where posX is distance along a path
 * of LevelProperties.pathLength, which also sets the object's yaw, and posY is altitude. Start
 * merges plane, upgrade and pilot skills, builds the meshes and adds the plane to
 * LevelProperties.allPlanes; Update then runs nitro, speed, heading, roll, camera, sea level and
 * race end each frame unless paused or in demo mode. Checkpoints and waypoints report passes
 * through passCheckPoint and passWayPoint, which feed placing and the nearest-target searches. A
 * set planeCamera marks the player plane and gates timing, sounds, compass and finish handling.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlaneController : MonoBehaviour {
	public AllTypes.planes planeType;
	public AllTypes.planeSkins planeSkinType;
	public AllTypes.pilots pilotType;

	public GameObject planeRotate, planeRoll, planeProp, planeCamera, planeBody;
	private GameObject planeMesh, pilotMesh;
	public Material[] planeMaterials;
	public AudioSource planePropSound;

	public ControllerBase controller;
	public ParticleSystem planeSmoke;
	public float handlingSkill = 100;
	public float accelerationSkill = 100;
	public float nitroSkill = 100;
	public float topSpeedSkill = 100;

	private float m_posX, m_posY;
	public float startPosX, startPosY, startRotation;

	float m_rollPlane, m_rotatePlane;
	public float nitro = 0;
	public float nitroFull = 0;
	public float nitroWaitForUse = 0;
	public float speed = 0;
	public float minSpeed = 5;
	public float maxSpeed = 20;
	public float gameTime, gameTimePassed, bonusTimeAdd;
	/// <summary>
	/// orientateBool is set once a roll target has been chosen after steering stops, and cleared
	/// while steering so the next release picks a new orientateValue.
	/// </summary>
	private bool orientateBool = false; float orientateValue = 0;

	/// <summary>
	/// rotatePlaneLerp is the heading that actually moves the plane and that crashes change, while
	/// rotatePlane is the shown pitch; Update turns rotatePlaneLerp toward rotatePlane every frame.
	/// </summary>
	public float rotatePlaneLerp = 0;
	public float cameraFollowSpeed = 1;
	public float planeDirX = 1;
	/// <summary>
	/// Only changes when rotatePlaneDegree drives rotatePlane; a nonzero value makes Update roll
	/// the plane at 100 degrees per second in that direction.
	/// </summary>
	private float rotateDirection = 1;
	public float stamina = 100;
	private float waitForRestart = 0f;

	public float lastCheckPointTime = 0f;
	public int passedCheckPoints = 0;
	/// <summary>
	/// Both lists keep each checkpoint or waypoint once, so passes are counted and excluded from
	/// searches only one time.
	/// </summary>
	List<CheckPointController> passedCheckPointList = new List<CheckPointController>();
	List<WayPointController> passedWayPointList = new List<WayPointController>();
	/// <summary>
	/// Place in the race, recomputed by comparePlaces; only the player plane updates its own value.
	/// </summary>
	public int positionState = 1;
	public string wayPointsLayer = "WayPoint1";
	public bool aiSpeedState = true;

	public GameObject compass;
	public float camZoom = 1;

	/// <summary>
	/// Wraps the value by a single pathLength into the track range and turns the object to match;
	/// with pathLength 1000, 1005 becomes 5, -3 becomes 997, 1000 becomes 0 and 0 becomes 1000, and
	/// 250 gives a yaw of 90 degrees.
	/// </summary>
	public float posX {
		set {
			if (value >= LevelProperties.pathLength){
				m_posX = value - LevelProperties.pathLength;
			} else if (value <= 0f){
				m_posX = LevelProperties.pathLength + value;
			} else {
				m_posX = value;
			}
			transform.localEulerAngles = new Vector3(0,360 * m_posX / LevelProperties.pathLength, 0);
		}
		get {
			return m_posX;
		}
	}
	/// <summary>
	/// Writes straight into world y while keeping x and z, so altitude and the stored value stay
	/// equal.
	/// </summary>
	public float posY {
		set {
			transform.position = new Vector3(transform.position.x, value, transform.position.z);
			m_posY = value;
		}
		get {
			return m_posY;
		}
	}
	
	public float rollPlane {
		set {
			planeRoll.transform.localEulerAngles = new Vector3(value,270,0);
			m_rollPlane = value;
		}
		get {
			return m_rollPlane;
		}
	}
	public float rotatePlane {
		set {
			m_rotatePlane = value;
			planeRotate.transform.localEulerAngles = new Vector3(m_rotatePlane,90,0);
		}
		get {
			return m_rotatePlane;
		}
	}

	public float angleFirstCheckTimer = 0;
	float lastPinAngle = 0;
	float compassScaleTweenFactor = 0;

	/// <summary>
	/// Loads each skin material name from Resources under materials/, keeping the order for
	/// renderer.materials; a name Resources.Load cannot find leaves null in that slot.
	/// </summary>
	private Material[] getPlaneMaterials(int _planeNo, int _skinNo) {
		string[] materials = Settings.getPlaneSkin(_planeNo, _skinNo);
		Material[] returnArray = new Material[materials.Length];
		int loopCounter = 0;
		foreach (string m in materials){
			returnArray[loopCounter] = (Material) Resources.Load("materials/"+m, typeof(Material));
			loopCounter++;
		}

		return returnArray;
	}

	/// <summary>
	/// Awake runs before any Start, so other components can find the player controller during their
	/// own Start.
	/// </summary>
	private void Awake() {
		if (planeCamera)
			LevelProperties.playerPlaneController = this;
	}

	private void Start () {
		nitroFull = 0;

		string pilotName = string.Empty;
		int planeNo = 0;
		int skinNo = 0;

		// The player plane reads pilot, plane and skin from the current selection; any other plane
		// uses its inspector enums.
		if (planeCamera) {
			// MAIN PLAYER PLANE
			pilotName = Common.getCharNameFromId(Common.selectedCharId);
			planeNo = Common.selectedPlaneId;
			skinNo = Common.getSelectedPlaneSkinId();
		} else {
			// for creating PrefabAssets
			pilotName = pilotType.ToString();
			planeNo = (int) planeType;
			skinNo = (int) planeSkinType;
		}

		// get plane skill parameters from settings
		topSpeedSkill = skillToAdd(topSpeedSkill, Settings.getPlaneSkill(planeNo, 0, "value"), 0.1f);
		accelerationSkill = skillToAdd(accelerationSkill, Settings.getPlaneSkill(planeNo, 1, "value"), 0.1f);
		handlingSkill = skillToAdd(handlingSkill, Settings.getPlaneSkill(planeNo, 2, "value"), 0.1f);
		nitroSkill = skillToAdd(nitroSkill, Settings.getPlaneSkill(planeNo, 3, "value"), 0.1f);

		// add player plane skills
		if (planeCamera) {
			// Each step multiplies the already raised value, so order matters: a base 100 with
			// plane value 2 at 10% gives 120, then upgrade 3 at 5% gives 138.
			topSpeedSkill = skillToAdd(topSpeedSkill, GameData.getPlaneSkillValue(Common.selectedPlaneId, "speed"), 0.05f);
			accelerationSkill = skillToAdd(accelerationSkill, GameData.getPlaneSkillValue(Common.selectedPlaneId, "acc"), 0.05f);
			handlingSkill = skillToAdd(handlingSkill, GameData.getPlaneSkillValue(Common.selectedPlaneId, "handle"), 0.05f);
			nitroSkill = skillToAdd(nitroSkill, GameData.getPlaneSkillValue(Common.selectedPlaneId, "nitro"), 0.05f);
		}

		// add character skills
		// every point gives 5% boost
		topSpeedSkill += Settings.getCharSkill(Common.getIdFromCharName(pilotName), 0, "value") * 5f;
		// Pilot points add a flat 5 per point after the multiplied steps, so 1 point turns 138
		// into 143.
		accelerationSkill += Settings.getCharSkill(Common.getIdFromCharName(pilotName), 1, "value") * 5f;
		handlingSkill += Settings.getCharSkill(Common.getIdFromCharName(pilotName), 2, "value") * 5f;
		nitroSkill += Settings.getCharSkill(Common.getIdFromCharName(pilotName), 3, "value") * 5f;

		// load models specified above and set materials
		planeMesh = Instantiate(Resources.Load("planePrefabs/plane"+planeNo+"Prefab",typeof(GameObject))) as GameObject;
		planeMesh.transform.parent = planeBody.transform;
		planeMesh.transform.localPosition = Vector3.zero;
		planeMesh.transform.localEulerAngles = Vector3.zero;
		planeMesh.renderer.materials = getPlaneMaterials(planeNo, skinNo);

		pilotMesh = Instantiate(Resources.Load("charPrefabs/"+pilotName+"Prefab",typeof(GameObject))) as GameObject;
		pilotMesh.transform.parent = planeBody.transform;
		pilotMesh.transform.localPosition = Vector3.zero;
		pilotMesh.transform.localEulerAngles = new Vector3(90,0,0);
		
		// fit collider inside
		BoxCollider planeCollider = planeBody.GetComponent<BoxCollider>();
		// Renderer bounds are world-axis aligned, so this reads the mesh as oriented right now;
		// the box takes 80% of each size, with bounds z feeding collider x, x feeding y and y
		// feeding z.
		planeCollider.size = new Vector3(
			planeMesh.renderer.bounds.size.z * 0.8f, 
			planeMesh.renderer.bounds.size.x * 0.8f, 
			planeMesh.renderer.bounds.size.y * 0.8f);
		
		// set start position
		posX = startPosX;
		posY = startPosY;
		// Heading and shown pitch start equal so the plane does not turn at once, and roll starts
		// at that same angle.
		rotatePlaneLerp = startRotation;
		rotatePlane = startRotation;
		rollPlane = rotatePlane;
		
		passedCheckPoints = 0;
		passedCheckPointList = new List<CheckPointController>();
		passedWayPointList = new List<WayPointController>();
		
		speed = minSpeed;
		// topSpeedSkill becomes the resting top speed; nitro can push maxSpeed above it, up to
		// twice it in Update.
		maxSpeed = topSpeedSkill;
		
		// subscribe new plane to game
		LevelProperties.allPlanes.Add(this);
		
		gameTimePassed = 0f;
	}

	/// <summary>
	/// Returns source times one plus value times percentage; 100 with value 3 at 0.05 gives 115.
	/// </summary>
	private float skillToAdd(float _source, int _skillValue, float _percentage) {
		_source += _source * _skillValue * _percentage;
		return _source;
	}

	private void Update () {
		// Returning here also freezes the race clock and nitro while paused.
		if (LevelProperties.gamePaused)
			return;

		// check if DEMO level is in progres
		if (LevelProperties.demoLevelState) {
			// Demo mode only hides the compass and spins the propellers, then returns before any
			// movement or race logic.
			if (planeCamera) {
				compass.SetActive(false);
			}

			foreach (Transform child in planeMesh.transform){
				child.Rotate(Vector3.up * Time.deltaTime * (1000 + speed * 5));
			}

			return;
		} else {
			if (planeCamera) {
				compass.SetActive(true);
			}
		}
		
		// update time, if it's player plane
		if (planeCamera && LevelProperties.playerState != "win" && LevelProperties.prepareRaceTime <= 0) {
			// The clock runs only for the player, after the start countdown and before a win.
			gameTime -= Time.deltaTime;
			gameTimePassed += Time.deltaTime;
		}

		// update speed/max speed/nitro values 
		if (controller.nitroState) {
			// While boosting, nitro is drained toward 0 and what is left is added to both maxSpeed
			// and controller.speed; maxSpeed is then pulled toward topSpeedSkill plus nitro/10.
			// Smoke grows as 1 + nitro/30, so nitro 60 gives size 3.
			nitro = HelperFuncs.linearClose(nitro, 0, Time.deltaTime, 20f);
			maxSpeed += nitro * Time.deltaTime * 1f;
			controller.speed += nitro * Time.deltaTime * 1f;

			planeSmoke.startSize = 1f + nitro / 30;
			planeSmoke.startColor = new Color(0.52f,0.67f + nitro / 100,0.76f + nitro / 100, 0.7f);

			maxSpeed = HelperFuncs.linearClose(maxSpeed, (topSpeedSkill + nitro / 10f), Time.deltaTime, 30f);
		} else {
			planeSmoke.startSize = 1f;
			planeSmoke.startColor = new Color(0.52f,0.67f,0.76f, 0.5f);

			if (LevelProperties.prepareRaceTime <= 0) {
				// Recharge rate is nitroSkill times 0.05, so nitroSkill 100 refills 5 per second,
				// and only once the countdown is over.
				nitro = HelperFuncs.linearClose(nitro, 100, Time.deltaTime, (nitroSkill * 0.05f));
		}

			maxSpeed = HelperFuncs.linearClose(maxSpeed, topSpeedSkill, Time.deltaTime, 30f);
		}

		// add nitro from powerup
		if (nitroFull > 0) {
			// Pickup nitro moves 100 per second from nitroFull into nitro; at 100 both stop and
			// any leftover nitroFull is dropped, so nitro 70 fills in about 0.3 seconds.
			nitroFull -= Time.deltaTime * 100;
			nitro += Time.deltaTime * 100;
			if (nitro >= 100) {
				nitroFull = 0;
				nitro = 100;
			}
		}

		// full effect?
		if (nitro >= 100 && !controller.fullEffectState) {
			// fullEffect fires once on reaching 100 and re-arms only after nitro drops below 100.
			controller.fullEffect = 0.015f;
			controller.fullEffectState = true;
		} else if (nitro < 100)
			controller.fullEffectState = false;

		// power up timer
		if (nitroWaitForUse > 0)
			nitroWaitForUse -= Time.deltaTime;

		maxSpeed = Mathf.Min(topSpeedSkill * 2,maxSpeed);
		// Speed rises by controller.speed times 15 per second, clamped to minSpeed and the capped
		// maxSpeed.
		speed = Mathf.Clamp(speed + Time.deltaTime * controller.speed * 15, minSpeed, maxSpeed);
		
		// rotate plane and calculate direction X
		rotatePlaneDegree(rotatePlane, true, 100 + handlingSkill/2 + (maxSpeed - topSpeedSkill));
		// The line above turns the heading toward the shown pitch at 100 + handlingSkill/2 plus
		// any nitro surplus over topSpeedSkill, so handling 120 with 10 surplus gives 170 degrees
		// per second.
		planeDirX = HelperFuncs.yetiSign(Mathf.Cos(rotatePlane * Mathf.PI/180));

		// set new position
		posX += Time.deltaTime * Mathf.Cos(rotatePlaneLerp * Mathf.PI/180) * speed/5;
		// Heading 0 moves forward along the path and 90 moves down, since posY subtracts the sine;
		// speed 20 at heading 0 adds 4 to posX per second.
		posY -= Time.deltaTime * Mathf.Sin(rotatePlaneLerp * Mathf.PI/180) * speed/5;

		// fix max altitude
		if (posY > LevelProperties.maximumAltitude) {
			// Above the ceiling the plane sinks by its excess each second, so 4 over sinks 4 per
			// second; more than 10 over also forces the shown pitch toward 90, which points down.
			posY -= Time.deltaTime * 1 * (posY - LevelProperties.maximumAltitude);
			if (posY > LevelProperties.maximumAltitude + 10){
				rotatePlaneDegree(90, false, 250);
			}
		}
		
		// With no steering, one roll target is picked per release: the nearest multiple of 360
		// when planeDirX is 1, else an upside-down angle on the side of the current roll, so roll
		// 400 gives 540 and roll 340 gives 180.
		if (!controller.dirPressed || rotateDirection == 0) {
			if (!orientateBool) {
				orientateBool = true;
				if (planeDirX == 1) 
					orientateValue = Mathf.Round(rollPlane / 360) * 360;
				else {
					if (rollPlane / 360 > Mathf.Round(rollPlane / 360))
						orientateValue = 180 + Mathf.Round(rollPlane / 360) * 360;
					else
						orientateValue = -180 + Mathf.Round(rollPlane / 360) * 360;
				}
			} else {
				rollPlane = HelperFuncs.smoothClose(rollPlane, orientateValue, Time.deltaTime, 5, 0.1f);
			}
		} else {
			orientateBool = false;
			rollPlane += Time.deltaTime * rotateDirection * 100;
		}
		
		foreach (Transform child in planeMesh.transform){
			child.Rotate(Vector3.up * Time.deltaTime * (1000 + speed * 5));
		}

		// Propeller pitch rises with speed, so speed 40 plays at 1.2.
		planePropSound.pitch = 1 + speed/200;

		if (planeCamera) {
			if (LevelProperties.playerState == "win") {
				planeCamera.transform.localPosition = new Vector3(
					HelperFuncs.smoothClose(planeCamera.transform.localPosition.x, 2, Time.deltaTime, 1f, 0f),
					HelperFuncs.smoothClose(planeCamera.transform.localPosition.y, 0, Time.deltaTime, 1f, 0f),
					HelperFuncs.smoothClose(planeCamera.transform.localPosition.z, 7, Time.deltaTime, 1f, 0f));
			} else {
				// The camera leads along the shown pitch by the larger of cameraFollowSpeed and
				// speed/10, clamped to ±13 across and ±6 up; its distance is 0.4 times speed
				// within 10 to 25 times camZoom, so speed 10 still sits at 10.
				planeCamera.transform.localPosition = new Vector3(
					HelperFuncs.smoothClose(planeCamera.transform.localPosition.x, Mathf.Clamp(Mathf.Max(cameraFollowSpeed,(speed/10)) * Mathf.Cos(rotatePlane * Mathf.PI/180),-13,13), Time.deltaTime, 1f, 0f),
					HelperFuncs.smoothClose(planeCamera.transform.localPosition.y, Mathf.Clamp(-Mathf.Max(cameraFollowSpeed,(speed/10)) * Mathf.Sin(rotatePlane * Mathf.PI/180),-6,6), Time.deltaTime, 1f, 0f),
					HelperFuncs.smoothClose(planeCamera.transform.localPosition.z, Mathf.Clamp(speed * 0.4f, 10 * camZoom, 25 * camZoom), Time.deltaTime, 1f, 0f));
				// Keeps the camera at least 2 units above world zero.
				if (planeCamera.transform.position.y < 2) {
					planeCamera.transform.position = new Vector3(planeCamera.transform.position.x, 2, planeCamera.transform.position.z);
				}

				showClosestPin();
			}
		}

		// check sea level
		if (posY < 0.33f) {
			// Below 0.33 the plane is lifted to 0.35 and bounced by crashFloor, so it cannot sink
			// through the sea.
			posY = 0.35f;
			crashFloor(180);
			if (planeCamera)
				SoundFX.instance.waterSplash.Play();
			CrashFX.instance.spawnWaterSplash(planeBody.transform.position);
		}

		// check game progress
		if (planeCamera && !LevelProperties.demoLevelState && LevelProperties.playerState == "alive") {
			// Both endings set playerState to win, so this block runs once. A full checkpoint set
			// reports the current place and elapsed time; a timeout passes 4,
			// LevelProperties.minTime and true. The clock sound plays only during the last 5
			// seconds.
			if (LevelProperties.totalCheckPoints ==  passedCheckPoints) {
				LevelProperties.playerState = "win";
				SoundFX.instance.clock.Stop();
				FinishMenu.instance().show(2.25f, positionState, positionState, gameTimePassed, false, LevelProperties.collectedCoins);
			} else if (gameTime <= 0) {
				LevelProperties.playerState = "win";
				FinishMenu.instance().show(2.25f, 4, positionState, LevelProperties.minTime, true, LevelProperties.collectedCoins);
			} else if (gameTime > 5){
				if (SoundFX.instance.clock.isPlaying)
					SoundFX.instance.clock.Stop();
			}else if (gameTime <= 5 && !SoundFX.instance.clock.isPlaying) {
				SoundFX.instance.clock.Stop();
				SoundFX.instance.clock.Play();
			}
		}
	}

	/// <summary>
	/// A second pass through the same waypoint is ignored.
	/// </summary>
	public void passWayPoint(WayPointController _wayPoint) {
		if (!passedWayPointList.Contains(_wayPoint)) {
			passedWayPointList.Add(_wayPoint);
		}
	}
	
	/// <summary>
	/// Distance wraps the loop: if two points are more than half a lap apart, the one ahead is
	/// moved back by pathLength, so with pathLength 1000 a plane at 990 and a waypoint at 10 are 20
	/// apart. Returns x, y and distance, or a zero vector when all are passed; indexing [0] needs
	/// at least one object tagged wayPointsLayer.
	/// </summary>
	public Vector3 getClosestWayPoint() {
		float lastDistance = 0f;
		Vector3 rVect = new Vector3(0f,0f,0f);
		WayPointController rController = GameObject.FindGameObjectsWithTag(wayPointsLayer)[0].GetComponent<WayPointController>();
		foreach (GameObject go in GameObject.FindGameObjectsWithTag(wayPointsLayer)){
			WayPointController wayPointController = go.GetComponent<WayPointController>();
			if (!passedWayPointList.Contains(wayPointController)) {
				float thisDistance = 0;
				if (Mathf.Abs(posX - wayPointController.posX) < LevelProperties.pathLength/2)
					thisDistance = Vector2.Distance(new Vector2(posX, posY), new Vector2(wayPointController.posX, wayPointController.posY));
				else if (posX > wayPointController.posX)
					thisDistance = Vector2.Distance(new Vector2(posX - LevelProperties.pathLength, posY), new Vector2(wayPointController.posX, wayPointController.posY));
				else
					thisDistance = Vector2.Distance(new Vector2(posX, posY), new Vector2(wayPointController.posX - LevelProperties.pathLength, wayPointController.posY));
				
				if (lastDistance == 0 || thisDistance < lastDistance) {
					lastDistance = thisDistance;
					rVect = new Vector3(wayPointController.posX, wayPointController.posY, lastDistance);
					rController = wayPointController;
				}
			}
		}
		return rVect;
	}

	/// <summary>
	/// Picks the unpassed waypoint with the lowest order and copies its speed and nitro flags into
	/// the AI state; if all are passed, the flags come from the first tagged waypoint while a zero
	/// vector is returned. Distance here does not wrap the loop.
	/// </summary>
	public Vector3 getWayPointByOrder() {
		int orderNo = -1;
		Vector3 rVect = new Vector3(0f,0f,0f);
		WayPointController rController = GameObject.FindGameObjectsWithTag(wayPointsLayer)[0].GetComponent<WayPointController>();
		foreach (GameObject go in GameObject.FindGameObjectsWithTag(wayPointsLayer)){
			WayPointController wayPointController = go.GetComponent<WayPointController>();
			if (!passedWayPointList.Contains(wayPointController)) {
				float thisDistance = Vector2.Distance(new Vector2(posX, posY), new Vector2(wayPointController.posX, wayPointController.posY));
				
				if (orderNo == -1 || wayPointController.order < orderNo) {
					orderNo = wayPointController.order;
					rVect = new Vector3(wayPointController.posX, wayPointController.posY, thisDistance);
					rController = wayPointController;
				}
			}
		}

		aiSpeedState = rController.withSpeed;
		if (nitroWaitForUse <= 0)
			controller.nitroState = rController.withNitro;
		else
			controller.nitroState = false;

		// if nitro is almost empty, wait a while before using it again
		if (nitro <= 5) {
			nitroWaitForUse = UnityEngine.Random.Range(5f,10f);
		}

		return rVect;
	}
	
	/// <summary>
	/// lastCheckPointTime is minTime minus the remaining clock, which grows as the countdown runs,
	/// so a smaller value means an earlier pass.
	/// </summary>
	public void passCheckPoint(CheckPointController _checkPoint) {
		if (!passedCheckPointList.Contains(_checkPoint)){
			passedCheckPointList.Add(_checkPoint);
			passedCheckPoints++;	
			lastCheckPointTime = LevelProperties.minTime - gameTime;

			if (planeCamera) {
				comparePlaces();
				_checkPoint.setPassedMaterial();
				SoundFX.instance.collect.Play();
			}
		} else {
		}
	}

	/// <summary>
	/// Starts at the number of planes and moves up one place for each rival with fewer checkpoints,
	/// or the same count and a later last pass; with four planes and two rivals behind, the result
	/// is 2. Equal times do not count.
	/// </summary>
	private void comparePlaces() {
		positionState = LevelProperties.allPlanes.Count;
		foreach (PlaneController pc in LevelProperties.allPlanes) {
			if (this != pc) {
				if (passedCheckPoints > pc.passedCheckPoints)
					positionState--;
				else if (passedCheckPoints == pc.passedCheckPoints && lastCheckPointTime < pc.lastCheckPointTime)
					positionState--;
			}
		}
	}

	/// <summary>
	/// The heading is clamped to 30 to 150 and negated, so a downward heading of 100 becomes -100
	/// and the plane climbs; speed halves and nitro top speed is dropped.
	/// </summary>
	public float crashFloor(float _angle = 180) {
		if (rotatePlaneLerp < 30)
			rotatePlaneLerp = 30;
		if (rotatePlaneLerp > 150)
			rotatePlaneLerp = 150;
		rotatePlaneLerp = -rotatePlaneLerp;
		angleFirstCheckTimer = speed/200;
		speed = speed / 2;
		maxSpeed = topSpeedSkill;
		return rotatePlaneLerp;
	}

	/// <summary>
	/// Adds _angle against planeDirX, so the default 180 with planeDirX 1 takes heading 30 to -150.
	/// </summary>
	public float crash(float _angle = 180){
		rotatePlaneLerp += _angle * -planeDirX;
		speed = speed / 2;
		if (planeCamera)
			SoundFX.instance.crash.Play();
		maxSpeed = topSpeedSkill;
		return rotatePlaneLerp;
	}

	/// <summary>
	/// Random.Range with int arguments gives a whole heading from 0 to 359; speed 0 is raised back
	/// to minSpeed by the next Update clamp.
	/// </summary>
	public void shock() {
		if (planeCamera)
			controller.thunderTime = 1f;
		maxSpeed = topSpeedSkill;
		rotatePlaneLerp = UnityEngine.Random.Range(0,360);
		speed = 0;
	}

	/// <summary>
	/// Headings are swapped, and each plane keeps the speed difference if it was faster, else takes
	/// the other's speed; with this at 30 and the other at 20, the other gets 30 and this gets 10.
	/// The saved otherSpeed is needed because the other's speed is already overwritten.
	/// </summary>
	public void planeCrash(PlaneController _otherPlane) {
		maxSpeed = topSpeedSkill;
		float otherAngle = _otherPlane.rotatePlaneLerp;
		float otherSpeed = _otherPlane.speed;

		_otherPlane.rotatePlaneLerp = rotatePlaneLerp;
		if (_otherPlane.speed > speed)
			_otherPlane.speed = _otherPlane.speed - speed;
		else
			_otherPlane.speed = speed;
		rotatePlaneLerp = otherAngle;
		if (speed > otherSpeed)
			speed = speed - otherSpeed;
		else
			speed = otherSpeed;
		if (planeCamera)
			SoundFX.instance.crash.Play();
	}

	public void takeDamage(float _damage) {
		stamina -= _damage;
		if (stamina < 0){
		}
	}

	/// <summary>
	/// Same wrapped nearest search over objects tagged checkPointPrefab; with none left it returns
	/// a zero vector.
	/// </summary>
	public Vector3 getClosestCheckPoint() {
		float lastDistance = 0f;
		Vector3 rVect = new Vector3(0f,0f,0f);

		foreach (GameObject go in GameObject.FindGameObjectsWithTag("checkPointPrefab")){
			CheckPointController checkController = go.GetComponent<CheckPointController>();
			if (!passedCheckPointList.Contains(checkController)) {
				float thisDistance = 0;
				if (Mathf.Abs(posX - checkController.posX) < LevelProperties.pathLength/2)
					thisDistance = Vector2.Distance(new Vector2(posX, posY), new Vector2(checkController.posX, checkController.posY));
				else if (posX > checkController.posX)
					thisDistance = Vector2.Distance(new Vector2(posX - LevelProperties.pathLength, posY), new Vector2(checkController.posX, checkController.posY));
				else
					thisDistance = Vector2.Distance(new Vector2(posX, posY), new Vector2(checkController.posX - LevelProperties.pathLength, checkController.posY));

				if (lastDistance == 0 || thisDistance < lastDistance) {
					lastDistance = thisDistance;
					rVect = new Vector3(checkController.posX, checkController.posY, lastDistance);
				}
			}
		}
		return rVect;
	}
	
	/// <summary>
	/// Points the compass at the nearest unpassed checkpoint, with the angle taken from checkpoint
	/// to plane in degrees after the same loop wrap.
	/// </summary>
	private void showClosestPin() {
		Vector3 pinReturnVector = Vector3.zero;
		float pinReturnAngle = 0;
		float lastDistance = 0f;
		foreach (GameObject go in GameObject.FindGameObjectsWithTag("checkPointPrefab")){
			CheckPointController checkController = go.GetComponent<CheckPointController>();
			if (!passedCheckPointList.Contains(checkController)) {
				float thisDistance = 0;
				float thisAngle = 0;
				if (Mathf.Abs(posX - checkController.posX) < LevelProperties.pathLength/2) {
					thisDistance = Vector2.Distance(new Vector2(posX, posY), new Vector2(checkController.posX, checkController.posY));
					thisAngle =  Mathf.Atan2(posY - checkController.posY,posX - checkController.posX) * 180/Mathf.PI;
				}
				else if (posX > checkController.posX) {
					thisDistance = Vector2.Distance(new Vector2(posX - LevelProperties.pathLength, posY), new Vector2(checkController.posX, checkController.posY));
					thisAngle =  Mathf.Atan2(posY - checkController.posY,posX - LevelProperties.pathLength - checkController.posX) * 180/Mathf.PI;
				}else {
					thisDistance = Vector2.Distance(new Vector2(posX, posY), new Vector2(checkController.posX - LevelProperties.pathLength, checkController.posY));
					thisAngle =  Mathf.Atan2(posY - checkController.posY,posX - (checkController.posX - LevelProperties.pathLength)) * 180/Mathf.PI;
				}

				if (lastDistance == 0 || thisDistance < lastDistance) {
					lastDistance = thisDistance;
					pinReturnAngle = thisAngle;
					pinReturnVector = new Vector3(checkController.posX, checkController.posY);
				}
			}
		}

		GameObject compassArrow = compass.transform.GetChild(0).gameObject;
		// Farther than 15 the arrow grows with a pop whose factor starts at 2.5 and falls toward
		// 0.01, snapping the angle on the first frame; closer than that it shrinks to 0 and resets
		// the factor so the pop replays.
		if (lastDistance > 15) {
			if (compassScaleTweenFactor == 0) {
				compassScaleTweenFactor = 2.5f;
				lastPinAngle = pinReturnAngle;
			}
			compassScaleTweenFactor = HelperFuncs.linearClose(compassScaleTweenFactor, 0.01f, Time.deltaTime, 10);
			compassArrow.transform.localScale = new Vector3(
				HelperFuncs.linearClose(compassArrow.transform.localScale.x, 1f + compassScaleTweenFactor, Time.deltaTime, 10), 
				HelperFuncs.linearClose(compassArrow.transform.localScale.y, 1f + compassScaleTweenFactor, Time.deltaTime, 10), 
				HelperFuncs.linearClose(compassArrow.transform.localScale.z, 1f + compassScaleTweenFactor, Time.deltaTime, 10));
		} else {
			compassScaleTweenFactor = 0;
			compassArrow.transform.localScale = new Vector3(
				HelperFuncs.linearClose(compassArrow.transform.localScale.x, 0f, Time.deltaTime, 10), 
				HelperFuncs.linearClose(compassArrow.transform.localScale.y, 0f, Time.deltaTime, 10), 
				HelperFuncs.linearClose(compassArrow.transform.localScale.z, 0f, Time.deltaTime, 10));
		}

		float pinAngle = pinReturnAngle%360;
		float lastPin = lastPinAngle;
		if(pinAngle < 0){
			pinAngle += 360;
		}
		if(lastPin < 0){
			lastPin += 360;
		}
		// Takes the shorter arc: from 350 to 10 the last angle becomes -10, giving a 20 degree
		// turn at up to 500 degrees per second.
		if(Mathf.Abs(pinAngle - lastPin) > 180){
			if(pinAngle > 180){
				pinAngle -= 360;
			}
			if(lastPin > 180){
				lastPin -= 360;
			}
		}
		
		lastPinAngle = HelperFuncs.linearClose(lastPin, pinAngle, Time.deltaTime, 500);
		compass.transform.localEulerAngles = new Vector3(180 - lastPinAngle, 90, 0);
	}

	/// <summary>
	/// Turns rotatePlaneLerp or rotatePlane toward _target at _speed degrees per second along the
	/// shorter arc.
	/// </summary>
	public void rotatePlaneDegree(float _target, bool rotateLerp, float _speed) {
		// From 350 to 10 the gap exceeds 180, so current becomes -10 and the turn is +20. When
		// driving rotatePlane, rotateDirection gets the sign of the remaining turn, which Update
		// uses for roll.
		float targetAngle = _target%360;
		float currentAngle = 0;
		if (rotateLerp)
			currentAngle = rotatePlaneLerp;
		else
			currentAngle = rotatePlane;

		if(targetAngle < 0){
			targetAngle += 360;
		}
		if(currentAngle < 0){
			currentAngle += 360;
		}
		if(Mathf.Abs(targetAngle - currentAngle) > 180){
			if(targetAngle > 180){
				targetAngle -= 360;
			}
			if(currentAngle > 180){
				currentAngle -= 360;
			}
		}

		if (rotateLerp) {
			rotatePlaneLerp = HelperFuncs.linearClose(currentAngle, targetAngle, Time.deltaTime, _speed);
		} else {
			rotatePlane = HelperFuncs.linearClose(currentAngle, targetAngle, Time.deltaTime, _speed);
			rotateDirection = HelperFuncs.yetiSign(targetAngle - currentAngle);
		}
	}
	
	/// <summary>
	/// Returns 1 when the angle points forward, cosine above zero, else -1: 45 and 0 give 1, 100
	/// and -100 give -1, and exactly 90 or 270 give -1.
	/// </summary>
	private float direction(float _angle) {
		_angle = _angle % 360;
		if (_angle > 0) {
			if (_angle < 90 || _angle > 270)
				return 1;
			else 
				return -1;
		} else {
			if (_angle > -90 || _angle < -270)
				return 1;
			else 
				return -1;
		}
	}

}
