/*
 * Builds a race level when the scene starts, from an XML description, and keeps race-wide settings
 * in static fields that other scripts can read. Awake works out the circular path length and
 * starts a coroutine that gets the level XML, either from a Resources text asset or by download.
 * If that fails, the coroutine returns to the menu scene. The parsed document goes to
 * generateLevelFromXML, which places one prefab per element around the circle, sets limits, awards
 * and race state, then spawns the player and rival planes. Sky colour and fog are read last from
 * optional root attributes, decoded by UIntToColor.
 */
using System;
using UnityEngine;
using System.Xml;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Scene component whose static fields act as shared level state: they outlive this instance and
/// are reset or overwritten each time a level is generated.
/// </summary>
public class LevelProperties : MonoBehaviour
{
	/// <summary>
	/// Circumference of the race circle. Plane start angles are turned into distances along it.
	/// </summary>
	public static float pathLength;
	/// <summary>
	/// The only inspector value the shown code reads; it feeds pathLength in Awake.
	/// </summary>
	public float pathRadius=100.0f;
	public float maxAltitude=70.0f;
	public float minimumTime=60.0f;
	public int goldForFirst = 10;
	public int goldForSecond=5;
	public int goldForThird=2;
	/// <summary>
	/// The exact value "embedded" loads levels from Resources. Any other value is used as a folder
	/// name in the download URL.
	/// </summary>
	public static string username="embedded";
	/// <summary>
	/// Picks which level file is loaded, as level_ followed by this number.
	/// </summary>
	public static int levelNo = 1;
	/// <summary>
	/// Replaced by the root maxHeight attribute whenever a level is generated.
	/// </summary>
	public static float maximumAltitude = 70.0f;
	/// <summary>
	/// Replaced by the root minimumTime attribute, then copied into every spawned plane's gameTime.
	/// </summary>
	public static float minTime =60.0f;
	/// <summary>
	/// Reset to "alive" at the start of each generated race.
	/// </summary>
	public static string playerState="alive";
	/// <summary>
	/// Indexed by finishing place: slot 0 is fixed at 0 and slots 1 to 3 hold the award1 to award3
	/// values, so a race place can be used as the index directly.
	/// </summary>
	public static int[] goldForPlace;
	/// <summary>
	/// Created as an empty list in Awake. The shown code never adds to it.
	/// </summary>
	public static List<PlaneController> allPlanes;
	/// <summary>
	/// Number of objects tagged checkPoint when it is counted during level generation.
	/// </summary>
	public static int totalCheckPoints;
	/// <summary>
	/// Set to 3 seconds for each new race.
	/// </summary>
	public static float prepareRaceTime;
	/// <summary>
	/// Cleared for each race, together with restoring Time.timeScale to 1.
	/// </summary>
	public static bool gamePaused;
	/// <summary>
	/// While true, generation also spawns the demo object, fills in its texts and hides the
	/// startBalloons object.
	/// </summary>
	public static bool demoLevelState=true;
	public static PlaneController playerPlaneController;
	public static int collectedCoins;
	// Use this for initialization
	void Awake () {
		// A full circle of radius pathRadius; the default 100 gives about 628.3. Set before the
		// level is built, which places the planes with it.
		pathLength = Mathf.PI*2.0f*pathRadius;
		// pathLength must be set before this call, because the coroutine can build the level
		// straight away. Unity runs a coroutine synchronously until its first yield, and the
		// embedded branch has none, so in that case the whole level is built inside this call,
		// before the next line runs.
		StartCoroutine(loadLevelFromServer());

		allPlanes = new List<PlaneController>();


		
	}
	
	/// <summary>
	/// Switches the music to the in-game state, but only when a SoundUtils instance exists.
	/// </summary>
	void Start () {
		if(SoundUtils.instance){
			SoundUtils.instance.setMusicState(SoundUtils.STATE_GAME);
		}
	}

	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Coroutine that gets the level XML and hands it to generateLevelFromXML. Only the download
	/// branch actually yields. On any failure it loads the menu scene and builds nothing.
	/// </summary>
	IEnumerator loadLevelFromServer()
	{

		if(username=="embedded")
		{
			// Setting XmlResolver to null stops the parser from fetching external DTDs or entities
			// that the XML refers to.
			XmlDocument levelDataXML = new XmlDocument();
			levelDataXML.XmlResolver = null;
			// For levelNo 3 this loads the Resources asset at levels/level_3. A missing asset
			// returns null, and that is the branch that goes back to the menu.
			TextAsset xmlTextAsset = (TextAsset)Resources.Load("levels/level_"+levelNo, typeof (TextAsset));
			if(xmlTextAsset)
			{
				levelDataXML.LoadXml(xmlTextAsset.text);
				this.generateLevelFromXML(levelDataXML);
				// The fade-in runs after the level objects exist, so the screen is revealed over a
				// finished scene.
				ScreenEffectsController.instance().fadeIn(0.25f, null);
			}
			else
			{
				Application.LoadLevel("level_menu_3d");
			}
		}
		else
		{
			// The path is built from username and levelNo, so username "bob" with level 3 asks for
			// bob/level_3.xml under the levels folder.
			WWW www = new WWW ("http://secure.studio.example/tools/ppeditor/levels/"+username+"/level_"+levelNo+".xml");
			// Suspends the coroutine until the download completes. Execution resumes on a later
			// frame.
			yield return www;
			// The level is built only when the request has finished with no error string. A
			// transport error or an HTTP error sends the player to the menu.
			if (www.isDone && String.IsNullOrEmpty(www.error))
			{
				
				XmlDocument xmlDoc = new XmlDocument();
				xmlDoc.XmlResolver = null;
				xmlDoc.LoadXml(www.text);
				this.generateLevelFromXML(xmlDoc);
			}
			else
			{
				Application.LoadLevel("level_menu_3d");
			}
		}
	}
	
	/// <summary>
	/// Builds the scene from a level document. The order matters: props first, then the checkpoint
	/// count, then limits and awards, then the GUI camera, then the planes, which read minTime and
	/// find the camera. Every element type below reads its listed attributes directly. A missing
	/// attribute throws a NullReferenceException, and a value that is not a number throws a
	/// FormatException, which stops generation partway.
	/// </summary>
	public void generateLevelFromXML(XmlDocument xmlDoc)
	{

		// Each holder is looked up by name in the scene. Prefabs are parented to it, so a level's
		// x and y are local to that holder.
		GameObject checkPointHolder = GameObject.Find("CheckPoints");
		GameObject wayPointHolder = GameObject.Find("WayPoints");
		GameObject goldHolder = GameObject.Find("Coins");
		GameObject nitroHolder = GameObject.Find("Nitros");
		GameObject zeppelinHolder = GameObject.Find("Zeppelins");
		GameObject darkCloudHolder = GameObject.Find("DarkClouds");
		GameObject balloonHolder = GameObject.Find("Balloons");
		GameObject rivalHolder = GameObject.Find("Rivals");
		GameObject cloudHolder = GameObject.Find("Clouds");

		// Each checkpoint keeps the prefab's own local x and z. Only the height and the yaw around
		// the holder come from the XML, and both are divided by 4. For example, x="720" y="200"
		// gives a yaw of 180 degrees and a height of 50.
		XmlNodeList nodeList = xmlDoc.SelectNodes("level/checkPoint");
		foreach (XmlNode node in nodeList)
		{
			GameObject tempPrefab = Instantiate(Resources.Load("envPrefabs/CheckPointPrefab", typeof(GameObject))) as GameObject;
			tempPrefab.name="CheckPointPrefab";
			tempPrefab.transform.parent = checkPointHolder.transform;

			tempPrefab.transform.localPosition = new Vector3(tempPrefab.transform.localPosition.x, System.Convert.ToSingle(node.Attributes["y"].Value)/4.0f, tempPrefab.transform.localPosition.z);
			tempPrefab.transform.localEulerAngles = new Vector3(tempPrefab.transform.localEulerAngles.x, System.Convert.ToSingle(node.Attributes["x"].Value)/4.0f, tempPrefab.transform.localEulerAngles.z);
			// The scale value is applied to all three axes of the first child, with no factor.
			tempPrefab.transform.GetChild(0).transform.localScale =new Vector3( System.Convert.ToSingle(node.Attributes["scale"].Value), System.Convert.ToSingle(node.Attributes["scale"].Value), System.Convert.ToSingle(node.Attributes["scale"].Value));
			// The XML rotation becomes the child's X angle, and the prefab's own child Y angle is
			// mirrored by negating it.
			tempPrefab.transform.GetChild(0).localEulerAngles =new Vector3(System.Convert.ToSingle(node.Attributes["rotation"].Value), -tempPrefab.transform.GetChild(0).localEulerAngles.y, tempPrefab.transform.GetChild(0).localEulerAngles.z);
			tempPrefab.GetComponent<CheckPointController>().turnSpeed = System.Convert.ToSingle(node.Attributes["speed"].Value);
			// Every checkpoint gets order 0. Only waypoints take an order from the XML.
			tempPrefab.GetComponent<CheckPointController>().order = 0;
			// isGate is optional. setGate is called only when the attribute is present and exactly
			// "true", so "True" or "1" leave a normal checkpoint.
			if(node.Attributes["isGate"]!=null)
			{
				if(node.Attributes["isGate"].Value=="true")
				{
					tempPrefab.GetComponent<CheckPointController>().setGate();
				}
			}
		}


		// Waypoints get their Unity tag from the tag attribute. That tag must already be defined
		// in the project, or assigning it fails.
		nodeList = xmlDoc.SelectNodes("level/wayPoint");
		foreach (XmlNode node in nodeList)
		{
			GameObject tempPrefab = Instantiate(Resources.Load("envPrefabs/WayPointPrefab", typeof(GameObject))) as GameObject;
			tempPrefab.name="WayPointPrefab";
			tempPrefab.tag = node.Attributes["tag"].Value;
			tempPrefab.transform.parent = wayPointHolder.transform;
			tempPrefab.transform.localPosition = new Vector3(tempPrefab.transform.localPosition.x, System.Convert.ToSingle(node.Attributes["y"].Value)/4.0f, tempPrefab.transform.localPosition.z);
			tempPrefab.transform.localEulerAngles = new Vector3(tempPrefab.transform.localEulerAngles.x, System.Convert.ToSingle(node.Attributes["x"].Value)/4.0f, tempPrefab.transform.localEulerAngles.z);
			// The waypoint scale is divided by 10, so scale="5" gives a uniform child scale of
			// 0.5.
			tempPrefab.transform.GetChild(0).transform.localScale =new Vector3( System.Convert.ToSingle(node.Attributes["scale"].Value)/10.0f, System.Convert.ToSingle(node.Attributes["scale"].Value)/10.0f, System.Convert.ToSingle(node.Attributes["scale"].Value)/10.0f);
			// Convert.ToBoolean accepts "true" or "false" in any letter case and throws on
			// anything else, such as "1".
			tempPrefab.GetComponent<WayPointController>().withSpeed = System.Convert.ToBoolean(node.Attributes["speed"].Value);
			tempPrefab.GetComponent<WayPointController>().withNitro = System.Convert.ToBoolean(node.Attributes["boost"].Value);
			tempPrefab.GetComponent<WayPointController>().order = System.Convert.ToInt32(node.Attributes["order"].Value);
		}

		// Coins and boosts get only a position and a yaw. Their size and behaviour come from the
		// prefab unchanged.
		nodeList = xmlDoc.SelectNodes("level/gold");
		foreach (XmlNode node in nodeList)
		{
			GameObject tempPrefab = Instantiate(Resources.Load("envPrefabs/CoinPrefab", typeof(GameObject))) as GameObject;
			tempPrefab.name="CoinPrefab";
			tempPrefab.transform.parent = goldHolder.transform;
			tempPrefab.transform.localPosition = new Vector3(tempPrefab.transform.localPosition.x, System.Convert.ToSingle(node.Attributes["y"].Value)/4.0f, tempPrefab.transform.localPosition.z);
			tempPrefab.transform.localEulerAngles = new Vector3(tempPrefab.transform.localEulerAngles.x, System.Convert.ToSingle(node.Attributes["x"].Value)/4.0f, tempPrefab.transform.localEulerAngles.z);

		}

		nodeList = xmlDoc.SelectNodes("level/boost");
		foreach (XmlNode node in nodeList)
		{
			GameObject tempPrefab = Instantiate(Resources.Load("envPrefabs/NitroPrefab", typeof(GameObject))) as GameObject;
			tempPrefab.name="NitroPrefab";
			tempPrefab.transform.parent = nitroHolder.transform;
			tempPrefab.transform.localPosition = new Vector3(tempPrefab.transform.localPosition.x, System.Convert.ToSingle(node.Attributes["y"].Value)/4.0f, tempPrefab.transform.localPosition.z);
			tempPrefab.transform.localEulerAngles = new Vector3(tempPrefab.transform.localEulerAngles.x, System.Convert.ToSingle(node.Attributes["x"].Value)/4.0f, tempPrefab.transform.localEulerAngles.z);

		}

		nodeList = xmlDoc.SelectNodes("level/zeppelin");
		foreach (XmlNode node in nodeList)
		{
			GameObject tempPrefab = Instantiate(Resources.Load("envPrefabs/ZeppelinPrefab", typeof(GameObject))) as GameObject;
			tempPrefab.name="zeppelinPrefab";
			tempPrefab.transform.parent = zeppelinHolder.transform;
			tempPrefab.transform.localPosition = new Vector3(tempPrefab.transform.localPosition.x, System.Convert.ToSingle(node.Attributes["y"].Value)/4.0f, tempPrefab.transform.localPosition.z);
			tempPrefab.transform.localEulerAngles = new Vector3(tempPrefab.transform.localEulerAngles.x, System.Convert.ToSingle(node.Attributes["x"].Value)/4.0f, tempPrefab.transform.localEulerAngles.z);
			// The zeppelin scale is halved: scale="4" gives 2 on each axis.
			tempPrefab.transform.GetChild(0).transform.localScale =new Vector3( System.Convert.ToSingle(node.Attributes["scale"].Value)/2.0f, System.Convert.ToSingle(node.Attributes["scale"].Value)/2.0f, System.Convert.ToSingle(node.Attributes["scale"].Value)/2.0f);
			tempPrefab.GetComponent<ZeppelinController>().speed = System.Convert.ToSingle(node.Attributes["speed"].Value);

		}


		nodeList = xmlDoc.SelectNodes("level/darkCloud");
		foreach (XmlNode node in nodeList)
		{
			GameObject tempPrefab = Instantiate(Resources.Load("envPrefabs/DarkCloudPrefab", typeof(GameObject))) as GameObject;
			tempPrefab.name="DarkCloudPrefab";
			tempPrefab.transform.parent = darkCloudHolder.transform;
			tempPrefab.transform.localPosition = new Vector3(tempPrefab.transform.localPosition.x, System.Convert.ToSingle(node.Attributes["y"].Value)/4.0f, tempPrefab.transform.localPosition.z);
			tempPrefab.transform.localEulerAngles = new Vector3(tempPrefab.transform.localEulerAngles.x, System.Convert.ToSingle(node.Attributes["x"].Value)/4.0f, tempPrefab.transform.localEulerAngles.z);
			// The dark-cloud scale is multiplied by 0.3: scale="10" gives 3.
			tempPrefab.transform.GetChild(0).transform.localScale =new Vector3( System.Convert.ToSingle(node.Attributes["scale"].Value)*0.3f , System.Convert.ToSingle(node.Attributes["scale"].Value)*0.3f , System.Convert.ToSingle(node.Attributes["scale"].Value)*0.3f );
			// On a dark cloud, the speed attribute becomes the thunder loop value and startThunder
			// sets when thunder first begins.
			tempPrefab.GetComponent<DarkCloud>().thunderLoop = System.Convert.ToSingle(node.Attributes["speed"].Value);
			tempPrefab.GetComponent<DarkCloud>().startThunderTime = System.Convert.ToSingle(node.Attributes["startThunder"].Value);

		}

		nodeList = xmlDoc.SelectNodes("level/balloon");
		foreach (XmlNode node in nodeList)
		{
			GameObject tempPrefab = Instantiate(Resources.Load("envPrefabs/BalloonPrefab", typeof(GameObject))) as GameObject;
			tempPrefab.name="BalloonPrefab";
			tempPrefab.transform.parent = balloonHolder.transform;
			tempPrefab.transform.localPosition = new Vector3(tempPrefab.transform.localPosition.x, System.Convert.ToSingle(node.Attributes["y"].Value)/4.0f, tempPrefab.transform.localPosition.z);
			tempPrefab.transform.localEulerAngles = new Vector3(tempPrefab.transform.localEulerAngles.x, System.Convert.ToSingle(node.Attributes["x"].Value)/4.0f, tempPrefab.transform.localEulerAngles.z);
			tempPrefab.transform.GetChild(0).transform.localScale =new Vector3( System.Convert.ToSingle(node.Attributes["scale"].Value) , System.Convert.ToSingle(node.Attributes["scale"].Value) , System.Convert.ToSingle(node.Attributes["scale"].Value) );
			tempPrefab.GetComponent<Balloon>().speed = System.Convert.ToSingle(node.Attributes["speed"].Value);

		}

		// Twisters are placed under the DarkClouds holder, and their scale is tripled: scale="2"
		// gives 6.
		nodeList = xmlDoc.SelectNodes("level/twister");
		foreach (XmlNode node in nodeList)
		{
			GameObject tempPrefab = Instantiate(Resources.Load("envPrefabs/TwisterPrefab", typeof(GameObject))) as GameObject;
			tempPrefab.name="TwisterPrefab";
			tempPrefab.transform.parent = darkCloudHolder.transform;
			tempPrefab.transform.localPosition = new Vector3(tempPrefab.transform.localPosition.x, System.Convert.ToSingle(node.Attributes["y"].Value)/4.0f, tempPrefab.transform.localPosition.z);
			tempPrefab.transform.localEulerAngles = new Vector3(tempPrefab.transform.localEulerAngles.x, System.Convert.ToSingle(node.Attributes["x"].Value)/4.0f, tempPrefab.transform.localEulerAngles.z);
			tempPrefab.transform.GetChild(0).transform.localScale =new Vector3( System.Convert.ToSingle(node.Attributes["scale"].Value)*3.0f , System.Convert.ToSingle(node.Attributes["scale"].Value)*3.0f , System.Convert.ToSingle(node.Attributes["scale"].Value)*3.0f );
			tempPrefab.GetComponent<Twister>().speed = System.Convert.ToSingle(node.Attributes["speed"].Value);

		}


		nodeList = xmlDoc.SelectNodes("level/cloud");
		foreach (XmlNode node in nodeList)
		{
			GameObject tempPrefab = Instantiate(Resources.Load("envPrefabs/CloudPrefab", typeof(GameObject))) as GameObject;
			tempPrefab.name="CloudPrefab";
			tempPrefab.transform.parent = cloudHolder.transform;
			tempPrefab.transform.localPosition = new Vector3(tempPrefab.transform.localPosition.x, System.Convert.ToSingle(node.Attributes["y"].Value)/4.0f, tempPrefab.transform.localPosition.z);
			tempPrefab.transform.localEulerAngles = new Vector3(tempPrefab.transform.localEulerAngles.x, System.Convert.ToSingle(node.Attributes["x"].Value)/4.0f, tempPrefab.transform.localEulerAngles.z);
			tempPrefab.transform.GetChild(0).transform.localScale =new Vector3( System.Convert.ToSingle(node.Attributes["scale"].Value) , System.Convert.ToSingle(node.Attributes["scale"].Value) , System.Convert.ToSingle(node.Attributes["scale"].Value) );
			// Cloud speed is used only as the X part of a 2D speed. Y is always 0.
			tempPrefab.GetComponent<CloudController>().speed = new Vector2(System.Convert.ToSingle(node.Attributes["speed"].Value) ,0.0f);

		}



		// Time bonuses go under the Coins holder. The bonus amount is set on the first child's
		// TimeBonus component, not on the root.
		nodeList = xmlDoc.SelectNodes("level/timeBonus");
		foreach (XmlNode node in nodeList)
		{
			GameObject tempPrefab = Instantiate(Resources.Load("envPrefabs/TimeBonusPrefab", typeof(GameObject))) as GameObject;
			tempPrefab.name="TimeBonusPrefab";
			tempPrefab.transform.parent = goldHolder.transform;
			tempPrefab.transform.localPosition = new Vector3(tempPrefab.transform.localPosition.x, System.Convert.ToSingle(node.Attributes["y"].Value)/4.0f, tempPrefab.transform.localPosition.z);
			tempPrefab.transform.localEulerAngles = new Vector3(tempPrefab.transform.localEulerAngles.x, System.Convert.ToSingle(node.Attributes["x"].Value)/4.0f, tempPrefab.transform.localEulerAngles.z);
			tempPrefab.transform.GetChild(0).GetComponent<TimeBonus>().timeBonusAmount = System.Convert.ToSingle(node.Attributes["timeBonusAmount"].Value);
		}

		// The stageType attribute is required. Only island, desert and city spawn a static
		// environment prefab, and any other value spawns none.
		if( xmlDoc.SelectSingleNode("level").Attributes["stageType"].Value=="island")
		{
			Instantiate(Resources.Load("envPrefabs/staticIsland", typeof(GameObject)));		
		}
		else if( xmlDoc.SelectSingleNode("level").Attributes["stageType"].Value=="desert")
		{
			Instantiate(Resources.Load("envPrefabs/staticDesert", typeof(GameObject)));		
		}
		else if( xmlDoc.SelectSingleNode("level").Attributes["stageType"].Value=="city")
		{
			Instantiate(Resources.Load("envPrefabs/staticCity", typeof(GameObject)));		
		}

		
		// These root attributes replace the static defaults. minTime has to be set here, before
		// the plane loops below copy it into gameTime.
		maximumAltitude = System.Convert.ToSingle(xmlDoc.SelectSingleNode("level").Attributes["maxHeight"].Value);
		minTime = System.Convert.ToSingle(xmlDoc.SelectSingleNode("level").Attributes["minimumTime"].Value);
		// A fresh array is made for every level, so awards from an earlier level never remain.
		goldForPlace = new int[4];
		goldForPlace[0]=0;
		goldForPlace[1] = System.Convert.ToInt32(xmlDoc.SelectSingleNode("level").Attributes["award1"].Value);
		goldForPlace[2] = System.Convert.ToInt32(xmlDoc.SelectSingleNode("level").Attributes["award2"].Value);
		goldForPlace[3] = System.Convert.ToInt32(xmlDoc.SelectSingleNode("level").Attributes["award3"].Value);

		// Counted after the checkpoint prefabs are instantiated, so any of them carrying the
		// checkPoint tag are included.
		totalCheckPoints = GameObject.FindGameObjectsWithTag("checkPoint").Length;
		playerState = "alive";
		prepareRaceTime=3.0f;
		gamePaused=false;
		// Restores normal time flow in case an earlier scene left the game paused or slowed.
		Time.timeScale=1.0f;
		collectedCoins=0;
		// Made before the planes, because the player loop finds it by the name GuiCamera.
		GameObject tempGuiCamera = Instantiate(Resources.Load("GuiCamera", typeof(GameObject))) as GameObject;
		tempGuiCamera.name="GuiCamera";

		// Usually one playerPlane element. Each element spawns a separate player plane, and each
		// one is wired to the same GUI camera and ControllerObject.
		nodeList = xmlDoc.SelectNodes("level/playerPlane");
		foreach (XmlNode node in nodeList)
		{
			GameObject tempResObject = Instantiate(Resources.Load("planePrefabs/PlayerPlane", typeof(GameObject))) as GameObject;
			tempResObject.name = "PlayerPlane";
			PlaneController tempPlane = tempResObject.GetComponent<PlaneController>();
			// The XML x is turned into an angle by dividing by 4, and then into a distance along
			// the circle. With the default radius, x="360" is 90 degrees, which gives 628.3 × 90 /
			// 360 ≈ 157.1.
			tempPlane.startPosX = System.Convert.ToSingle(node.Attributes["x"].Value)/4.0f*pathLength / 360.0f;
			tempPlane.startPosY = System.Convert.ToSingle(node.Attributes["y"].Value)/4.0f;
			// The start rotation is the negated XML rotation.
			tempPlane.startRotation = -System.Convert.ToSingle(node.Attributes["rotation"].Value);
			tempPlane.nitro = System.Convert.ToSingle(node.Attributes["startBoost"].Value);
			tempPlane.gameTime=minTime;
			TouchPlaneController tempController = tempResObject.GetComponent<TouchPlaneController>();
			// Uses the legacy camera shortcut on the found object to get its Camera component.
			tempController.guiCamera = GameObject.Find("GuiCamera").camera;
			tempController.touchedObject = GameObject.Find("ControllerObject");
		}


		// Rival planes are placed the same way as the player. They also take skill values, and
		// string attributes that select a pilot, plane model, skin and AI mode.
		nodeList = xmlDoc.SelectNodes("level/rivalPlane");
		foreach (XmlNode node in nodeList)
		{
			
			GameObject tempResObject = Instantiate(Resources.Load("planePrefabs/RivalPlane", typeof(GameObject))) as GameObject;
			tempResObject.name = "RivalPlane";
			PlaneController tempPlane = tempResObject.GetComponent<PlaneController>();
			tempPlane.startPosX = System.Convert.ToSingle(node.Attributes["x"].Value)/4.0f*pathLength / 360.0f;
			tempPlane.startPosY = System.Convert.ToSingle(node.Attributes["y"].Value)/4.0f;
			tempPlane.startRotation = -System.Convert.ToSingle(node.Attributes["rotation"].Value);
			tempPlane.nitro = System.Convert.ToSingle(node.Attributes["startBoost"].Value);
			tempPlane.gameTime=minTime;
			tempPlane.handlingSkill = System.Convert.ToSingle(node.Attributes["handling"].Value);
			tempPlane.accelerationSkill = System.Convert.ToSingle(node.Attributes["acceleration"].Value);
			tempPlane.nitroSkill = System.Convert.ToSingle(node.Attributes["boost"].Value);
			tempPlane.topSpeedSkill = System.Convert.ToSingle(node.Attributes["topSpeed"].Value);

			// A charType that matches none of the five names leaves the prefab's default pilot.
			// The same holds for the planeType, planeSkin and AIType chains below.
			if(node.Attributes["charType"].Value=="dog")
			{
				tempPlane.pilotType = AllTypes.pilots.dog;
			}
			else if(node.Attributes["charType"].Value=="cat")
			{
				tempPlane.pilotType = AllTypes.pilots.cat;
			}
			else if(node.Attributes["charType"].Value=="duck")
			{
				tempPlane.pilotType = AllTypes.pilots.duck;
			}
			else if(node.Attributes["charType"].Value=="sheep")
			{
				tempPlane.pilotType = AllTypes.pilots.sheep;
			}
			else if(node.Attributes["charType"].Value=="wolf")
			{
				tempPlane.pilotType = AllTypes.pilots.wolf;
			}

			if(node.Attributes["planeType"].Value=="wing1prop1")
			{
				tempPlane.planeType = AllTypes.planes.wing1_prop1;
			}
			else if(node.Attributes["planeType"].Value=="wing2prop1")
			{
				tempPlane.planeType = AllTypes.planes.wing2_prop1;
			}
			else if(node.Attributes["planeType"].Value=="wing2prop2")
			{
				tempPlane.planeType = AllTypes.planes.wing2_prop2;
			}
			else if(node.Attributes["planeType"].Value=="wing3prop1")
			{
				tempPlane.planeType = AllTypes.planes.wing3_prop1;
			}
			else if(node.Attributes["planeType"].Value=="wing3prop2")
			{
				tempPlane.planeType = AllTypes.planes.wing3_prop2;
			}

			
			if(node.Attributes["planeSkin"].Value=="skin1")
			{
				tempPlane.planeSkinType = AllTypes.planeSkins.skin1;
			}
			else if(node.Attributes["planeSkin"].Value=="skin2")
			{
				tempPlane.planeSkinType = AllTypes.planeSkins.skin2;
			}
			else if(node.Attributes["planeSkin"].Value=="skin3")
			{
				tempPlane.planeSkinType = AllTypes.planeSkins.skin3;
			}
			else if(node.Attributes["planeSkin"].Value=="skin4")
			{
				tempPlane.planeSkinType = AllTypes.planeSkins.skin4;
			}



			// The rival's controller is cast to AirRacerAI for each setting. If the prefab's
			// controller is not an AirRacerAI, the cast gives null and these assignments throw.
			if(node.Attributes["AIType"].Value=="checkClosest")
			{
				(tempPlane.controller as AirRacerAI).aiLevel = AllTypes.aiLevels.checkClosest;
			}
			else if(node.Attributes["AIType"].Value=="routeClosest")
			{
				(tempPlane.controller as AirRacerAI).aiLevel = AllTypes.aiLevels.routeClosest;
			}
			else if(node.Attributes["AIType"].Value=="routeOrder")
			{
				(tempPlane.controller as AirRacerAI).aiLevel = AllTypes.aiLevels.routeOrder;
			}

			(tempPlane.controller as AirRacerAI).diffSensitivity = System.Convert.ToSingle(node.Attributes["diffSense"].Value);
			(tempPlane.controller as AirRacerAI).checkOtherPlanes = System.Convert.ToBoolean(node.Attributes["checkOtherPlanes"].Value);

			// Stores the rival's waypointTag string. Waypoints above receive their Unity tags from
			// their own tag attribute.
			tempPlane.wayPointsLayer = node.Attributes["waypointTag"].Value;

		}

		// The demo texts come in pairs: index 0 takes the En attribute and index 1 the Tr
		// attribute. All four attributes are required while demoLevelState is true.
		if(demoLevelState)
		{
			GameObject tempDemo = Instantiate(Resources.Load("DemoLevelObject", typeof(GameObject))) as GameObject;
			tempDemo.name="DemoLevelObject";
			DemoLevel tempDemoLevel = tempDemo.GetComponent<DemoLevel>();

			tempDemoLevel.topText[0] = xmlDoc.SelectSingleNode("level").Attributes["topTextEn"].Value;
			tempDemoLevel.topText[1] = xmlDoc.SelectSingleNode("level").Attributes["topTextTr"].Value;
			tempDemoLevel.middleText[0] = xmlDoc.SelectSingleNode("level").Attributes["midTextEn"].Value;
			tempDemoLevel.middleText[1] = xmlDoc.SelectSingleNode("level").Attributes["midTextTr"].Value;
			if(xmlDoc.SelectSingleNode("level").Attributes["skyColor"]!=null)
			{
				// The demo's follow camera gets the same sky colour as the main camera below.
				tempDemoLevel.followCamera.backgroundColor = UIntToColor( Convert.ToUInt32(xmlDoc.SelectSingleNode("level").Attributes["skyColor"].Value) );
			}
			// Requires an active object named startBalloons in the scene. If it is missing, Find
			// returns null and this line throws.
			GameObject.Find("startBalloons").SetActive(false);
		}

		// skyColor is optional and is parsed as a decimal unsigned integer. When present, it sets
		// the main camera background, the fog colour and the ambient light to the same colour.
		if(xmlDoc.SelectSingleNode("level").Attributes["skyColor"]!=null)
		{
			uint colorValue = Convert.ToUInt32(xmlDoc.SelectSingleNode("level").Attributes["skyColor"].Value);
			Camera.main.backgroundColor = UIntToColor(colorValue);
			RenderSettings.fogColor = UIntToColor(colorValue);
			RenderSettings.ambientLight =  UIntToColor(colorValue);

		}

		// fogEnd is read only when fogStart is present, and then it is required.
		if(xmlDoc.SelectSingleNode("level").Attributes["fogStart"]!=null)
		{
			RenderSettings.fogStartDistance = Convert.ToSingle(xmlDoc.SelectSingleNode("level").Attributes["fogStart"].Value);
			RenderSettings.fogEndDistance = Convert.ToSingle(xmlDoc.SelectSingleNode("level").Attributes["fogEnd"].Value);

		}
	}


	/// <summary>
	/// Unpacks a 32-bit value laid out as alpha, red, green, blue from the high byte down, scaling
	/// each byte to 0 to 1. For example, 0x80FF0000 gives red 1, green 0, blue 0 and alpha 128/255
	/// ≈ 0.502. Any value below 2^24, such as 16777215, has alpha 0, so it gives white with zero
	/// alpha.
	/// </summary>
	private Color UIntToColor(uint color)
	{
		// Each cast to byte keeps only the low 8 bits of the shifted value, which isolates one
		// channel.
		byte a = (byte)(color >> 24);
		byte r = (byte)(color >> 16);
		byte g = (byte)(color >> 8);
		byte b = (byte)(color >> 0);
		return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
	}

}
