/*
 * Drives whole races through the GameTest harness and checks level loading, controls, scoring,
 * collisions, hazards and rival AI against the level XML files and the live scene. Each test
 * starts a level with Race and then advances simulated time with Host.Wait, Host.Hold or
 * Engine.Step. It then reads the state back from LevelProperties, the player's PlaneController and
 * named scene objects. Player and rivals are looked up again on each access, so they follow
 * whichever level is loaded at the time. Several tests set positions or fields directly and step
 * the engine, so collisions and triggers fire without having to fly there.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;
using Xunit;

public class RaceTests : GameTest
{
	/// <summary>
	/// Read through LevelProperties on every access, so after a second Race call in the same test
	/// it returns the new level's plane.
	/// </summary>
	static PlaneController player { get { return LevelProperties.playerPlaneController; } }

	static PlaneController[] rivals
	{
		// A rival is any PlaneController without a planeCamera, which is the only thing that tells
		// the player's plane apart. Order follows FindObjectsOfType, so tests that need one
		// particular rival select it with Single on a property; indexing is used only where any
		// rival will do.
		get { return UnityEngine.Object.FindObjectsOfType(typeof(PlaneController)).Cast<PlaneController>().Where(p => !p.planeCamera).ToArray(); }
	}

	static int Children(string holder)
	{
		// GameObject.Find returns null for a missing holder, so this throws rather than reporting
		// zero children.
		return GameObject.Find(holder).transform.childCount;
	}

	static T Find<T>() where T : UnityEngine.Object
	{
		// With no object of type T the index throws; with several, the one taken depends on the
		// order the lookup returns.
		return (T)UnityEngine.Object.FindObjectsOfType(typeof(T))[0];
	}

	/// Puts a plane where a track object is, as if it had flown there.
	static void Place(PlaneController plane, float posX, float posY)
	{
		plane.posX = posX;
		plane.posY = posY;
		// The engine is advanced two frames after the move, so the caller's assertions see
		// whatever the collision checks did at the new position.
		Engine.Step();
		Engine.Step();
	}

	[Fact]
	public void EveryLevelFileBuildsItsElementsPlayerRivalsDemoSkyAndFog()
	{
		// Only the check on stageType below uses this array, indexed by level minus one.
		string[] stages = { "staticIsland", "staticDesert", "staticCity" };
		for(int level = 1; level <= 3; level++)
		{
			// The second argument starts the level in its demo state, which the DemoLevelObject
			// check below relies on.
			Race(level, true);
			XmlDocument xml = new XmlDocument();
			xml.Load(Path.Combine(Engine.resourcesFolder, "levels/level_" + level + ".xml"));
			// Counts only direct children of the root level element with the given tag.
			Func<string, int> count = kind => xml.SelectNodes("level/" + kind).Count;
			XmlElement root = xml.DocumentElement;
			Assert.Equal(count("checkPoint"), Children("CheckPoints"));
			Assert.Equal(count("checkPoint"), LevelProperties.totalCheckPoints);
			Assert.Equal(count("wayPoint"), Children("WayPoints"));
			// Two element kinds share one holder, so their counts are added; DarkClouds below
			// works the same way.
			Assert.Equal(count("gold") + count("timeBonus"), Children("Coins"));
			Assert.Equal(count("boost"), Children("Nitros"));
			Assert.Equal(count("zeppelin"), Children("Zeppelins"));
			Assert.Equal(count("darkCloud") + count("twister"), Children("DarkClouds"));
			Assert.Equal(count("balloon"), Children("Balloons"));
			Assert.Equal(count("cloud"), Children("Clouds"));
			// Any stageType other than island or desert expects the city clone.
			Assert.NotNull(GameObject.Find(root.GetAttribute("stageType") == "island" ? "staticIsland(Clone)" : root.GetAttribute("stageType") == "desert" ? "staticDesert(Clone)" : "staticCity(Clone)"));
			// xUnit's string overload checks that stageType is a substring of the lowercased name,
			// e.g. "desert" in "staticdesert".
			Assert.Contains(root.GetAttribute("stageType"), stages[level - 1].ToLower());
			XmlElement start = (XmlElement)xml.SelectSingleNode("level/playerPlane");
			// Worked through: an x attribute of 360 gives 360 / 4 = 90, and 90 * 2π * 100 / 360 ≈
			// 157.08, compared to three decimals.
			Assert.Equal(float.Parse(start.GetAttribute("x")) / 4f * 2f * Mathf.PI * 100f / 360f, player.startPosX, 3);
			Assert.NotNull(GameObject.Find("DemoLevelObject"));
			XmlNodeList rivalNodes = xml.SelectNodes("level/rivalPlane");
			Assert.Equal(rivalNodes.Count, rivals.Length);
			for(int i = 0; i < rivalNodes.Count; i++)
			{
				XmlElement node = (XmlElement)rivalNodes[i];
				// Each rival node is matched to the plane whose startPosY is within 0.01 of y / 4;
				// Single throws unless exactly one plane matches.
				PlaneController rival = rivals.Single(r => Mathf.Abs(r.startPosY - float.Parse(node.GetAttribute("y")) / 4f) < 0.01f);
				Assert.Equal(node.GetAttribute("AIType"), ((AirRacerAI)rival.controller).aiLevel.ToString());
				Assert.Equal(node.GetAttribute("charType"), rival.pilotType.ToString());
				Assert.Equal(node.GetAttribute("waypointTag"), rival.wayPointsLayer);
			}
			// The packed colour holds red in bits 16–23 and green in bits 8–15. For example,
			// 0x336699 gives 0x33 = 51, so red is 0.2.
			uint sky = Convert.ToUInt32(root.GetAttribute("skyColor"));
			Assert.Equal(((sky >> 16) & 255) / 255f, Camera.main.backgroundColor.r, 3);
			// Green is checked against the fog colour, not the camera, so the same sky value must
			// drive both.
			Assert.Equal(((sky >> 8) & 255) / 255f, RenderSettings.fogColor.g, 3);
			Assert.Equal(float.Parse(root.GetAttribute("fogEnd")), RenderSettings.fogEndDistance);
		}
	}

	[Fact]
	public void ALevelWithNoFileGoesBackToTheLevelMenu()
	{
		// No level file exists for 99; a short wait lets the game fall back to the menu scene.
		Race(99);
		Host.Wait(0.1f);
		Assert.Equal("level_menu_3d", Scene);
	}

	[Fact]
	public void TheDemoShowsTheIntroAndATapStartsTheRaceBehindTheCountdown()
	{
		Race(1, true);
		Assert.True(Shows("Fly through all checkpoints!"));
		// The expected text is the translated level word with the number 1 appended directly.
		Assert.True(Shows(lang.getText("level") + 1));
		Host.Tap(640, 360);
		Host.Wait(0.7f);
		Assert.False(LevelProperties.demoLevelState);
		Assert.Null(GameObject.Find("DemoLevelObject"));
		GameObject balloons = GameObject.Find("startBalloons");
		Assert.StartsWith("start_balloons_", balloons.renderer.material.name);
		// X is held during the countdown, and the hold must neither switch nitro on nor use up the
		// starting 50.
		Host.Hold("X", 1f);
		Assert.False(player.controller.nitroState);
		Assert.Equal(50f, player.nitro);
		Host.Wait(9f);
		// Unity's bool conversion is false for a destroyed object, so this checks that the start
		// balloons are gone once the countdown is over.
		Assert.False(balloons);
		Host.Hold("X", 0.2f);
		Assert.True(player.controller.nitroState);
	}

	[Fact]
	public void HoldingNitroFliesThroughEveryCheckpointAndWins()
	{
		Race(1);
		Host.Wait(3f);
		// Twelve seconds of nitro are enough to complete level 1 from the start.
		Host.Hold("X", 12f);
		Assert.Equal(LevelProperties.totalCheckPoints, player.passedCheckPoints);
		Assert.Equal("win", LevelProperties.playerState);
		Host.Wait(1f);
		Assert.True(Shows(string.Format(lang.getText("finishPosition"), lang.addPosSuffix(player.positionState))));
		Assert.True(HasButton("nextGuiStyle"));
	}

	[Fact]
	public void NitroRaisesTheSpeedToTheTopSpeedAndDrainsThenRefills()
	{
		Race(1);
		Host.Wait(3f);
		Assert.Equal(player.minSpeed, player.speed);
		float nitro = player.nitro;
		Host.Hold("X", 1f);
		Assert.True(player.nitro < nitro);
		// Adding the key directly keeps X down across the single Engine.Step calls below, which
		// Host.Hold would not do.
		Input.keysHeld.Add(KeyCode.X);
		// Capped at 600 steps, so the test fails instead of hanging if top speed is never reached.
		for(int i = 0; i < 600 && player.speed < player.topSpeedSkill; i++)
		{
			Engine.Step();
		}
		// Releasing the key lets nitro refill during the following wait.
		Input.keysHeld.Clear();
		Assert.True(player.speed >= player.topSpeedSkill);
		float drained = player.nitro;
		Host.Wait(2f);
		Assert.True(player.nitro > drained);
	}

	[Fact]
	public void TiltControlsSteerWithTheArrowKeysAndLeftShiftBrakes()
	{
		Race(1);
		Host.Wait(3f);
		// The cast below expects the player's controller under this selection to be a
		// TouchPlaneController that reads the arrow keys and LeftShift.
		Common.controllerSelection = 4;
		Host.Hold("UpArrow", 0.3f);
		// DeltaAngle maps the heading into -180..180, so a rotatePlane of 340 counts as -20 and
		// passes.
		Assert.True(Mathf.DeltaAngle(0f, player.rotatePlane) < -10f);
		Host.Wait(1f);
		Assert.True(player.speed > 2 * player.minSpeed);
		Host.Hold("LeftShift", 2f);
		Assert.True(((TouchPlaneController)player.controller).brakeState);
		Assert.Equal(player.minSpeed, player.speed);
	}

	[Fact]
	public void TheCeilingPushesThePlaneDownAndTheSeaBouncesItUp()
	{
		Race(1);
		Host.Wait(3f);
		player.posY = LevelProperties.maximumAltitude + 20f;
		Engine.Step();
		Assert.True(player.posY < LevelProperties.maximumAltitude + 20f);
		player.rotatePlaneLerp = 60f;
		player.posY = 0.2f;
		Engine.Step();
		// A plane at 0.2 is lifted to about 0.35, compared to one decimal, and its heading is
		// flipped negative from 60.
		Assert.Equal(0.35f, player.posY, 1);
		Assert.True(player.rotatePlaneLerp < 0f);
		Assert.True(SoundFX.instance.waterSplash.isPlaying);
	}

	[Fact]
	public void PlaceCountsCheckpointsFirstThenTheTimeTheyWereReached()
	{
		Race(1);
		CheckPointController[] checks = GameObject.FindGameObjectsWithTag("checkPointPrefab").Select(g => g.GetComponent<CheckPointController>()).ToArray();
		// Setup: ahead has 2 checkpoints at time 5 and behind has 1 at time 7.
		PlaneController ahead = rivals[0], behind = rivals[1];
		ahead.passedCheckPoints = 2;
		ahead.lastCheckPointTime = 5f;
		behind.passedCheckPoints = 1;
		behind.lastCheckPointTime = 7f;
		// A gameTime of minTime - 6 means the player passes its first checkpoint later than
		// behind's 7 would suggest only if it counted up; the expected second place (behind ahead,
		// before behind) matches an elapsed time of 6 read as minTime - gameTime.
		player.gameTime = LevelProperties.minTime - 6f;
		player.passCheckPoint(checks[0]);
		Assert.Equal(2, player.positionState);
		// Elapsed 4 ties ahead at two checkpoints but earlier than its 5, so the player is
		// expected first.
		player.gameTime = LevelProperties.minTime - 4f;
		player.passCheckPoint(checks[1]);
		Assert.Equal(1, player.positionState);
		// Passing the same checkpoint again leaves the count at 2, and that checkpoint keeps its
		// passed material.
		player.passCheckPoint(checks[1]);
		Assert.Equal(2, player.passedCheckPoints);
		Assert.Equal(checks[1].passedMaterial, checks[1].checkPointMesh.renderer.material);
	}

	[Fact]
	public void PositionsWrapRoundThePathAndTheClosestCheckpointIsFoundAcrossTheSeam()
	{
		Race(1);
		Host.Wait(0.1f);
		float length = LevelProperties.pathLength;
		// posX wraps modulo pathLength: length + 3 reads back as 3 and -2 reads back as length -
		// 2.
		player.posX = length + 3f;
		Assert.Equal(3f, player.posX, 3);
		player.posX = -2f;
		Assert.Equal(length - 2f, player.posX, 3);
		CheckPointController first = GameObject.FindGameObjectsWithTag("checkPointPrefab").Select(g => g.GetComponent<CheckPointController>()).OrderBy(c => c.posX).First();
		player.posX = length - 5f;
		player.posY = first.posY;
		// From length - 5, the first checkpoint lies ahead across the seam. The result carries its
		// posX in x and the forward distance first.posX + 5 in z.
		Vector3 closest = player.getClosestCheckPoint();
		Assert.Equal(first.posX, closest.x, 3);
		Assert.Equal(first.posX + 5f, closest.z, 2);
	}

	[Fact]
	public void CrashesTurnTheHeadingAndHalveTheSpeed()
	{
		Race(1);
		player.speed = 40f;
		player.rotatePlaneLerp = 10f;
		player.planeDirX = 1f;
		// The expected -170 equals the current 10 minus the 180 passed in, and the speed halves
		// from 40 to 20.
		Assert.Equal(-170f, player.crash(180f));
		Assert.Equal(20f, player.speed);
		player.rotatePlaneLerp = 10f;
		Assert.Equal(-30f, player.crashFloor());
		player.rotatePlaneLerp = 170f;
		Assert.Equal(-150f, player.crashFloor());
		PlaneController rival = rivals[0];
		player.rotatePlaneLerp = 0f;
		player.speed = 30f;
		rival.rotatePlaneLerp = 90f;
		rival.speed = 10f;
		// The player (heading 0, speed 30) hits a rival (heading 90, speed 10). Afterwards the
		// headings are exchanged and the speeds become 20 and 30.
		player.planeCrash(rival);
		Assert.Equal(90f, player.rotatePlaneLerp);
		Assert.Equal(0f, rival.rotatePlaneLerp);
		Assert.Equal(20f, player.speed);
		Assert.Equal(30f, rival.speed);
	}

	[Fact]
	public void FlyingStraightCollectsTheCoinTheNitroAndTheTimeBonusOnce()
	{
		Race(1);
		Host.Wait(3f);
		Host.Hold("X", 12f);
		// Level 1's straight line holds one coin and every nitro, so the Nitros holder ends up
		// empty.
		Assert.Equal(1, LevelProperties.collectedCoins);
		Assert.Equal(0, Children("Nitros"));
		Assert.True(SoundFX.instance.coin.isPlaying && SoundFX.instance.boostup.isPlaying && SoundFX.instance.timebonus.isPlaying);
		// The time bonus adds 5 s on top of minTime minus the time already flown.
		Assert.Equal(LevelProperties.minTime - player.gameTimePassed + 5f, player.gameTime, 2);
	}

	[Fact]
	public void HazardsSpinShockAndCrashThePlane()
	{
		Race(2);
		Host.Wait(3f);
		Twister twister = Find<Twister>();
		Place(player, twister.posX, twister.posY);
		Host.Wait(0.2f);
		Assert.True(player.rotatePlane > 20f);

		DarkCloud cloud = Find<DarkCloud>();
		// The shock is switched on first, so contact with the cloud hits the plane with thunder
		// and cuts its speed.
		cloud.shock.SetActive(true);
		player.speed = 30f;
		Place(player, cloud.posX, cloud.posY);
		Assert.True(player.controller.thunderTime > 0.9f);
		Assert.True(player.speed < 10f);

		// Switching levels partway through the test is possible because player and rivals are
		// looked up fresh.
		Race(3);
		Host.Wait(3f);
		Balloon balloon = Find<Balloon>();
		player.planeDirX = 1f;
		player.rotatePlaneLerp = 0f;
		Place(player, balloon.posX, balloon.posY);
		Assert.True(player.rotatePlaneLerp < -150f);
		Assert.True(SoundFX.instance.crash.isPlaying);

		player.rotatePlaneLerp = 10f;
		Place(player, LevelProperties.pathLength / 2f, 2f);
		Assert.True(player.rotatePlaneLerp < -25f);

		player.angleFirstCheckTimer = 0f;
		player.rotatePlane = 0f;
		player.rotatePlaneLerp = 0f;
		// The spot is 200 of 360 degrees round the ring at altitude 4; resetting the timer and
		// both rotations beforehand makes the steep turn come from this placement alone.
		Place(player, LevelProperties.pathLength * 200f / 360f, 4f);
		Assert.True(player.rotatePlaneLerp < -80f);

		PlaneController rival = rivals[0];
		player.rotatePlaneLerp = 0f;
		rival.rotatePlaneLerp = 45f;
		// Touching a rival heading at 45 pulls the player's heading above 30.
		Place(player, rival.posX, rival.posY);
		Assert.True(player.rotatePlaneLerp > 30f);
	}

	[Fact]
	public void CloudsDriftAtTheirSpeedWhereverTheyAreOnTheRing()
	{
		Race(1);
		foreach(CloudController cloud in UnityEngine.Object.FindObjectsOfType(typeof(CloudController)))
		{
			float yaw = cloud.transform.localEulerAngles.y;
			Host.Wait(1f);
			// Each cloud is timed for its own second in turn. The yaw should change by speed.x *
			// 360 / pathLength degrees, so a speed of 2 on a path of 720 gives 1 degree.
			Assert.Equal(cloud.speed.x * 360f / LevelProperties.pathLength, Mathf.DeltaAngle(yaw, cloud.transform.localEulerAngles.y), 2);
		}
	}

	[Fact]
	public void RivalsFlyTheCourseOnTheirOwnAndPassCheckpoints()
	{
		for(int level = 1; level <= 2; level++)
		{
			Race(level);
			Host.Wait(30f);
			// Thirty simulated seconds must take every rival on levels 1 and 2 through at least
			// one checkpoint.
			Assert.All(rivals, r => Assert.True(r.passedCheckPoints > 0));
		}
	}

	[Fact]
	public void RouteRivalsFollowTheirWaypointsAndFallBackToTheClosestCheckpoint()
	{
		Race(1);
		Host.Wait(3.1f);
		PlaneController route = rivals.Single(r => ((AirRacerAI)r.controller).aiLevel == AllTypes.aiLevels.routeClosest);
		GameObject[] points = GameObject.FindGameObjectsWithTag(route.wayPointsLayer);
		Vector3 target = route.getClosestWayPoint();
		// The target is matched by exact posX against the waypoints sharing the rival's tag.
		Assert.Contains(points, p => p.GetComponent<WayPointController>().posX == target.x);
		foreach(GameObject point in points)
		{
			// Once all its waypoints are passed, the rival is expected to drop back to steering at
			// the closest checkpoint.
			route.passWayPoint(point.GetComponent<WayPointController>());
		}
		Host.Wait(0.1f);
		Assert.Equal(AllTypes.aiLevels.checkClosest, ((AirRacerAI)route.controller).aiLevel);

		Race(2);
		Host.Wait(3.1f);
		PlaneController ordered = rivals.Single(r => ((AirRacerAI)r.controller).aiLevel == AllTypes.aiLevels.routeOrder);
		WayPointController lowest = GameObject.FindGameObjectsWithTag(ordered.wayPointsLayer).Select(g => g.GetComponent<WayPointController>()).OrderBy(w => w.order).First();
		// Clearing the wait lets the waypoint's nitro flag take effect immediately.
		ordered.nitroWaitForUse = 0f;
		// The first target by order is the waypoint with the lowest order, and its speed and nitro
		// settings are copied onto the rival.
		Assert.Equal(lowest.posX, ordered.getWayPointByOrder().x, 3);
		Assert.Equal(lowest.withSpeed, ordered.aiSpeedState);
		Assert.Equal(lowest.withNitro, ordered.controller.nitroState);
	}

	[Fact]
	public void AFasterRivalSwervesFromAnotherJustAhead()
	{
		Race(1);
		Host.Wait(3f);
		// Exactly one rival checks other planes; the other is placed one unit ahead of it at the
		// same altitude.
		PlaneController fast = rivals.Single(r => ((AirRacerAI)r.controller).checkOtherPlanes);
		PlaneController slow = rivals.Single(r => r != fast);
		fast.rotatePlaneLerp = 0f;
		fast.rotatePlane = 0f;
		fast.speed = 50f;
		slow.speed = slow.minSpeed;
		slow.posX = fast.posX + 1f;
		slow.posY = fast.posY;
		Host.Wait(0.05f);
		Assert.Equal(-0.0144f, fast.controller.speed);
	}
}
