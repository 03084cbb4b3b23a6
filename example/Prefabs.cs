// The example plays the engine's part: the prefabs the game loads, built in code.
using UnityEngine;
using static Build;

/// <summary>
/// Builds each prefab by path as a fresh object tree, wiring the same fields the game's scripts
/// read.
/// </summary>
public static class Prefabs {
	/// <summary>
	/// Order sets each pilot's index: MainMenuScene uses it for its chars array, and each name
	/// gives a prefab path, such as "dog" giving "charPrefabs/dogPrefab".
	/// </summary>
	public static readonly string[] pilots = { "dog", "duck", "wolf", "sheep", "cat" };
	/// <summary>
	/// Propeller count for plane ids 0 to 4, read by PlaneMesh.
	/// </summary>
	static readonly int[] propellers = { 1, 1, 1, 2, 2 };

	public static void Register() {
		Engine.RegisterPrefab("ScreenEffects", () => Menu<ScreenEffectsController>("ScreenEffects"));
		Engine.RegisterPrefab("Dialog", () => Menu<Dialog>("Dialog"));
		Engine.RegisterPrefab("ControllerSelectDialog", ControllerSelect);
		Engine.RegisterPrefab("PauseMenu", () => Menu<PauseMenu>("PauseMenu"));
		Engine.RegisterPrefab("FinishMenu", Finish);
		Engine.RegisterPrefab("GuiCamera", GuiCamera);
		Engine.RegisterPrefab("DemoLevelObject", Demo);
		Engine.RegisterPrefab("menu/LevelBoxPrefab", LevelBox);
		Engine.RegisterPrefab("menu/ComingSoon", () => Obj("ComingSoon").AddComponent<TextMesh>().gameObject);
		Engine.RegisterPrefab("envPrefabs/CheckPointPrefab", CheckPoint);
		Engine.RegisterPrefab("envPrefabs/WayPointPrefab", WayPoint);
		Engine.RegisterPrefab("envPrefabs/CoinPrefab", () => Pickup<CoinMeshController>("CoinPrefab", "coin"));
		Engine.RegisterPrefab("envPrefabs/NitroPrefab", () => Pickup<NitroMeshController>("NitroPrefab", "nitro"));
		Engine.RegisterPrefab("envPrefabs/TimeBonusPrefab", () => Pickup<TimeBonus>("TimeBonusPrefab", "timeBonus"));
		Engine.RegisterPrefab("envPrefabs/ZeppelinPrefab", Zeppelin);
		Engine.RegisterPrefab("envPrefabs/DarkCloudPrefab", DarkCloud);
		Engine.RegisterPrefab("envPrefabs/BalloonPrefab", Balloon);
		Engine.RegisterPrefab("envPrefabs/TwisterPrefab", Twister);
		Engine.RegisterPrefab("envPrefabs/CloudPrefab", Cloud);
		foreach(string stage in new[] { "staticIsland", "staticDesert", "staticCity" }) {
			// Each lambda keeps the name of its own stage.
			string name = stage;
			Engine.RegisterPrefab("envPrefabs/" + name, () => Stage(name));
		}
		Engine.RegisterPrefab("planePrefabs/PlayerPlane", () => Plane(true));
		Engine.RegisterPrefab("planePrefabs/RivalPlane", () => Plane(false));
		for(int i = 0; i < 5; i++) {
			// Copied so each lambda keeps its own id; capturing i itself would leave every factory
			// with 5 after the loop, and propellers[5] would be out of range.
			int plane = i;
			Engine.RegisterPrefab("planePrefabs/plane" + plane + "Prefab", () => PlaneMesh(plane));
		}
		foreach(string pilot in pilots) {
			string name = pilot;
			Engine.RegisterPrefab("charPrefabs/" + name + "Prefab", () => Mesh(name + "Prefab"));
		}
	}

	/// <summary>
	/// The size given to Box is replaced at once: the ground becomes a 30 by 4 by 30 crashFloor box
	/// one ring out on z, and the tower a 6 by 8 by 6 crashPlane box.
	/// </summary>
	static GameObject Stage(string name) {
		GameObject root = Mesh(name);
		Box(Mesh("ground", root, 0, 2, ring), 1f, false, "crashFloor").size = new Vector3(30f, 4f, 30f);
		Box(Mesh("tower", root, 34.2f, 4, 94f), 1f, false, "crashPlane").size = new Vector3(6f, 8f, 6f);
		return root;
	}

	/// <summary>
	/// Adds the script, then Fill gives any null texture or style field one named after the field.
	/// </summary>
	static GameObject Menu<T>(string name) where T : MonoBehaviour {
		GameObject root = Obj(name);
		Fill(root.AddComponent<T>());
		return root;
	}

	static GameObject ControllerSelect() {
		GameObject root = Obj("ControllerSelectDialog");
		ControllerSelectDialog dialog = root.AddComponent<ControllerSelectDialog>();
		// Set before Fill, because Fill never assigns arrays.
		dialog.controllerTypesTextures = Texs("controllerTypesTextures", 5);
		Fill(dialog);
		return root;
	}

	static GameObject Finish() {
		GameObject root = Obj("FinishMenu");
		FinishMenu menu = root.AddComponent<FinishMenu>();
		menu.stars_on = Texs("stars_on", 3);
		menu.stars_off = Texs("stars_off", 3);
		Fill(menu);
		return root;
	}

	/// <summary>
	/// Orthographic camera with a ControllerObject mesh placed below and ahead of it.
	/// </summary>
	static GameObject GuiCamera() {
		Camera cam = Cam("GuiCamera");
		cam.orthographic = true;
		Mesh("ControllerObject", cam.gameObject, 0, -2.4f, 10);
		return cam.gameObject;
	}

	static GameObject Demo() {
		GameObject root = Obj("DemoLevelObject");
		DemoLevel demo = root.AddComponent<DemoLevel>();
		demo.followCamera = Cam("followCamera", root, 0, 0, -110);
		// Each array has two entries; only bottomText carries text, an English line and then a
		// Turkish one.
		demo.topText = new string[] { "", "" };
		demo.middleText = new string[] { "", "" };
		demo.bottomText = new string[] { "Tap to start", "Başlamak için dokun" };
		Fill(demo);
		return root;
	}

	static GameObject LevelBox() {
		GameObject root = Mesh("LevelBoxPrefab");
		// A 1.6 cube collider tagged GuiLevelBox on the box itself, with a TextMesh child half a
		// unit in front for the level number.
		Box(root, 1.6f, false, "GuiLevelBox");
		LevelBox box = root.AddComponent<LevelBox>();
		box.textMesh = Obj("levelNo", root, 0, 0, -0.5f).AddComponent<TextMesh>();
		return root;
	}

	/// <summary>
	/// Shared shape for track objects: script on the root at the origin, and a mesh child one ring
	/// out on -z, both handed back through out parameters.
	/// </summary>
	static GameObject Track<T>(string name, string child, out T script, out GameObject mesh) where T : MonoBehaviour {
		GameObject root = Obj(name);
		script = root.AddComponent<T>();
		mesh = Mesh(child, root, 0, 0, -ring);
		return root;
	}

	static GameObject CheckPoint() {
		CheckPointController check;
		GameObject mesh;
		GameObject root = Track("CheckPointPrefab", "checkPointMesh", out check, out mesh);
		root.tag = "checkPointPrefab";
		// The gate mesh sits where the check point mesh is and starts inactive.
		GameObject gate = Mesh("gateMesh", root, 0, 0, -ring);
		gate.SetActive(false);
		check.checkPointMesh = mesh;
		check.gateMesh = gate;
		check.passedMaterial = Mat("checkPointPassed");
		check.passedGateMaterial = Mat("gatePassed");
		GameObject trigger = Obj("checkPointTrigger", mesh);
		// The trigger is a child of the mesh, so it moves with it, and it carries a link back to
		// the controller that owns it.
		Box(trigger, 6f, true, "checkPoint");
		trigger.AddComponent<CheckPointCollision>().owner = check;
		return root;
	}

	static GameObject WayPoint() {
		WayPointController way;
		GameObject mesh;
		GameObject root = Track("WayPointPrefab", "wayPointMesh", out way, out mesh);
		way.wayPointMesh = mesh;
		// The trigger is on the mesh itself and keeps the default tag, since no tag is passed.
		Box(mesh, 10f, true);
		mesh.AddComponent<WayPointCollision>().owner = way;
		return root;
	}

	/// <summary>
	/// Unlike Track, the script goes on the mesh beside its 3 cube trigger, not on the root.
	/// </summary>
	static GameObject Pickup<T>(string name, string child) where T : MonoBehaviour {
		GameObject root = Obj(name);
		GameObject mesh = Mesh(child, root, 0, 0, -ring);
		Box(mesh, 3f, true);
		mesh.AddComponent<T>();
		return root;
	}

	static GameObject Zeppelin() {
		ZeppelinController zeppelin;
		GameObject mesh;
		GameObject root = Track("ZeppelinPrefab", "zeppelin", out zeppelin, out mesh);
		// Nothing is assigned to the zeppelin script; only the barrier trigger tagged crashBarrier
		// is added under the mesh.
		Box(Obj("zeppelinBarrier", mesh), 4f, true, "crashBarrier");
		return root;
	}

	static GameObject DarkCloud() {
		DarkCloud dark;
		GameObject cloud;
		GameObject root = Track("DarkCloudPrefab", "cloud", out dark, out cloud);
		cloud.AddComponent<Animation>();
		cloud.AddComponent<AudioSource>();
		GameObject shock = Obj("shock", cloud);
		// The collider is added before the object is deactivated, so the shock trigger exists but
		// starts off.
		Box(shock, 10f, true, "thunder");
		shock.SetActive(false);
		dark.cloud = cloud;
		dark.shock = shock;
		return root;
	}

	static GameObject Balloon() {
		Balloon balloon;
		GameObject mesh;
		GameObject root = Track("BalloonPrefab", "balloon", out balloon, out mesh);
		balloon.balloon = mesh;
		// Two nested triggers of different sizes: a 12 cube tagged checkStaticAI around a 3 cube
		// crash barrier.
		Box(Obj("balloonAvoid", mesh), 12f, true, "checkStaticAI");
		Box(Obj("balloonBarrier", mesh), 3f, true, "crashBarrier");
		return root;
	}

	static GameObject Twister() {
		Twister twister;
		GameObject mesh;
		GameObject root = Track("TwisterPrefab", "twisterObject", out twister, out mesh);
		mesh.AddComponent<Animation>();
		twister.twisterObject = mesh;
		// The trigger is a sibling of the twister mesh at the same offset, resized to a tall 4 by
		// 20 by 4 column.
		GameObject trigger = Obj("twisterTrigger", root, 0, 0, -ring);
		BoxCollider box = Box(trigger, 4f, true, "twister");
		box.size = new Vector3(4f, 20f, 4f);
		return root;
	}

	static GameObject Cloud() {
		CloudController cloud;
		GameObject mesh;
		GameObject root = Track("CloudPrefab", "cloudMesh", out cloud, out mesh);
		cloud.cloudMesh = mesh;
		return root;
	}

	/// <summary>
	/// One propeller sits at x 0; two sit at x -0.5 and 0.5, from i - 0.5 with i 0 and 1.
	/// </summary>
	static GameObject PlaneMesh(int plane) {
		GameObject root = Mesh("plane" + plane + "Prefab");
		for(int i = 0; i < propellers[plane]; i++) {
			Mesh("propeller" + i, root, propellers[plane] == 1 ? 0 : i - 0.5f, 0, 0.6f);
		}
		return root;
	}

	/// <summary>
	/// Hierarchy: root, then ringOffset one ring back on z, then planeRotate, then planeRoll, which
	/// carries the AI trigger, the body, the propeller, smoke and sound. The player gets a camera,
	/// a compass and touch control; a rival is steered by its AirRacerAI.
	/// </summary>
	static GameObject Plane(bool player) {
		GameObject root = Obj(player ? "PlayerPlane" : "RivalPlane");
		root.tag = "PlanePrefabTag";
		PlaneController plane = root.AddComponent<PlaneController>();
		GameObject offset = Obj("ringOffset", root, 0, 0, -ring);
		plane.planeRotate = Obj("planeRotate", offset);
		plane.planeRoll = Obj("planeRoll", plane.planeRotate);
		GameObject check = Obj("checkAI", plane.planeRoll);
		Box(check, 4f, true, "checkAI");
		// Both trigger objects get kinematic bodies.
		Kinematic(check);
		AirRacerAI ai = check.AddComponent<AirRacerAI>();
		ai.isAI = !player;
		ai.ownerPlane = plane;
		plane.planeBody = Obj("planeBody", plane.planeRoll);
		Box(plane.planeBody, 1f, true, "playerPlane");
		Kinematic(plane.planeBody);
		plane.planeBody.AddComponent<PlaneMeshController>().planeController = plane;
		plane.planeProp = Obj("planeProp", plane.planeRoll);
		plane.planeSmoke = Obj("planeSmoke", plane.planeRoll).AddComponent<ParticleSystem>();
		plane.planePropSound = Sound("planePropSound", plane.planeRoll);
		// An empty array rather than null, so code that walks the materials finds none.
		plane.planeMaterials = new Material[0];
		if(player) {
			plane.planeCamera = Cam("planeCamera", offset, 0, 0, 10).gameObject;
			plane.compass = Obj("compass", offset, 0, 3, 5);
			Mesh("compassArrow", plane.compass);
			TouchPlaneController touch = root.AddComponent<TouchPlaneController>();
			touch.ownerPlane = plane;
			Fill(touch);
			plane.controller = touch;
		} else {
			plane.controller = ai;
		}
		return root;
	}
}
