/*
 * Steers a plane each frame by writing the inherited control fields and turning ownerPlane toward
 * a target taken from the plane's checkpoint or waypoint queries. Update picks the target by
 * aiLevel, corrects the heading across the track's wrap seam and turns only outside a dead band of
 * diffSensitivity degrees. OnTriggerStay sets angleToGo and otherPlaneCollideTimer on overlap with
 * another AI plane or a balloon. While that timer is positive, Update skips normal targeting and
 * steers to the avoidance angle.
 */
using UnityEngine;

public class AirRacerAI : ControllerBase {

	public bool isAI = true;
	public AllTypes.aiLevels aiLevel;
	/// <summary>
	/// Dead band in degrees: dirPressed is set only when the heading differs from the target
	/// direction by more than this.
	/// </summary>
	public float diffSensitivity = 1.0f;
	private Vector3 targetCheckPoint;
	public bool checkOtherPlanes;
	private float angleToGo;
	/// <summary>
	/// Seconds left in an avoidance manoeuvre; while positive, OnTriggerStay ignores new contacts.
	/// </summary>
	private float otherPlaneCollideTimer;

	void Start () {
		targetCheckPoint = Vector3.zero;
	}
	
	void Update () {
		if(LevelProperties.demoLevelState == true)
			return;

		if(isAI == false)
			return;

		if(LevelProperties.prepareRaceTime > 0.0f)
			return;

		if(checkOtherPlanes == true && otherPlaneCollideTimer > 0.0f)
		{
			otherPlaneCollideTimer -= Time.deltaTime;
			speed = -0.0144f;
			dirPressed = true;
			angle = angleToGo;
			ownerPlane.rotatePlaneDegree(180.0f - angle, false, ownerPlane.handlingSkill + 140.0f);
			return;
		}
		
		// This default of -1.2 stays in effect for routeOrder unless aiSpeedState is set, since
		// only the other two levels assign a skill-based speed.
		float ownerSpeed = -1.2f;
		targetCheckPoint = ownerPlane.getClosestCheckPoint();

		// aiLevel is matched by its enum name. The first two levels request nitro once the plane's
		// wait time has run out, and reset the wait to a random 5 to 10 once nitro falls to 5 or
		// less.
		if(aiLevel.ToString() == "checkClosest") {
			if(ownerPlane.nitroWaitForUse <= 0.0f)
				nitroState = true;
			else
				nitroState = false;
			
			if(ownerPlane.nitro <= 5.0f)
				ownerPlane.nitroWaitForUse = Random.Range(5.0f, 10.0f);
			
			ownerSpeed = 0.012f * ownerPlane.accelerationSkill;
		}
		else if(aiLevel.ToString() == "routeClosest") {
			if(ownerPlane.nitroWaitForUse <= 0.0f)
				nitroState = true;
			else
				nitroState = false;
			
			if(ownerPlane.nitro <= 5.0f)
				ownerPlane.nitroWaitForUse = Random.Range(5.0f, 10.0f);
			
			targetCheckPoint = ownerPlane.getClosestWayPoint();

			// A waypoint at x 0 and y 0 is read as no waypoint left, and the AI drops to
			// checkClosest for later frames.
			if(targetCheckPoint.x == 0.0f && targetCheckPoint.y == 0.0f) {
				aiLevel = AllTypes.aiLevels.checkClosest;
			}
			
			ownerSpeed = 0.012f * ownerPlane.accelerationSkill;
		} else if(aiLevel.ToString() == "routeOrder") {
			targetCheckPoint = ownerPlane.getWayPointByOrder();

			if(targetCheckPoint.x == 0.0f && targetCheckPoint.y == 0.0f) {
				aiLevel = AllTypes.aiLevels.checkClosest;
			}
		}

		if(ownerPlane.aiSpeedState)
			ownerSpeed = 0.012f * ownerPlane.accelerationSkill;
		
		speed = ownerSpeed;
		// Atan2 of owner minus target gives the direction from the target to the plane in degrees;
		// the rotation calls below use 180 minus this value.
		angleToGo = Mathf.Atan2(ownerPlane.posY - targetCheckPoint.y, ownerPlane.posX - targetCheckPoint.x) * Mathf.Rad2Deg;
		
		
		/////check board gap :
		if(Mathf.Abs(ownerPlane.posX - targetCheckPoint.x) > LevelProperties.pathLength / 2.0f) {
			if(ownerPlane.posX > targetCheckPoint.x) {
				angleToGo = Mathf.Atan2(ownerPlane.posY - targetCheckPoint.y, (ownerPlane.posX - LevelProperties.pathLength) - targetCheckPoint.x) * Mathf.Rad2Deg;
			}
			else {
				angleToGo = Mathf.Atan2(ownerPlane.posY - targetCheckPoint.y, ownerPlane.posX - (targetCheckPoint.x - LevelProperties.pathLength)) * Mathf.Rad2Deg;
			}
		}

		if(Mathf.Abs(diffDegree( 180.0f - angleToGo, ownerPlane.rotatePlaneLerp)) > diffSensitivity) {
			dirPressed = true;
			angle = angleToGo;
		}
		else {
			dirPressed = false;
		}
		
		// While the plane's angleFirstCheckTimer runs, the heading is forced to -90 degrees
		// regardless of the target.
		if(ownerPlane.angleFirstCheckTimer > 0.0f) {
			ownerPlane.angleFirstCheckTimer -= Time.deltaTime;
			ownerPlane.rotatePlaneDegree(-90.0f, false, 140.0f + ownerPlane.handlingSkill);
		}
		else
			ownerPlane.rotatePlaneDegree(180.0f - angle, false, 140.0f + ownerPlane.handlingSkill);

	}
	
	void OnTriggerStay(Collider other) {
		if(isAI == false) {
			return;
		}
		
		if(otherPlaneCollideTimer > 0.0f) {
			return;
		}
		
		if(other.gameObject.tag == "checkAI") {
			AirRacerAI otherAI = other.gameObject.GetComponent<AirRacerAI>();
			
			angleToGo = -Mathf.Atan2(-ownerPlane.posY + otherAI.ownerPlane.posY, -ownerPlane.posX + otherAI.ownerPlane.posX) * Mathf.Rad2Deg;
			
			// Only the faster plane yields, and only when the other plane lies within 30 degrees
			// of its current heading. It then turns 45 degrees aside, to the side given by the
			// sign of the difference, for 0.3 s.
			if(ownerPlane.speed > otherAI.ownerPlane.speed && Mathf.Abs(diffDegree(angleToGo, ownerPlane.rotatePlaneLerp)) < 30.0f) {
				angleToGo = ownerPlane.rotatePlane + yetiSign(diffDegree(angleToGo, ownerPlane.rotatePlaneLerp)) * 45.0f;
				otherPlaneCollideTimer = 0.3f;
			}
		}
		else if(other.gameObject.tag == "checkStaticAI") {	
			// The Balloon component sits two levels above the trigger collider.
			Balloon balloon = other.gameObject.transform.parent.parent.gameObject.GetComponent<Balloon>();
			
			float balloonAngle = Mathf.Atan2(ownerPlane.posY - (balloon.posY - 0.5f), ownerPlane.posX - balloon.posX) * Mathf.Rad2Deg;
			float targetAngle = Mathf.Atan2(ownerPlane.posY - targetCheckPoint.y, ownerPlane.posX - targetCheckPoint.x) * Mathf.Rad2Deg;
			
			float balloonDistance = Vector2.Distance(new Vector2(targetCheckPoint.x, targetCheckPoint.y), new Vector2(balloon.posX - 0.5f, balloon.posY));
			
			// The balloon is dodged only when it lies within targetCheckPoint.z of the current
			// target. The offset here is a single degree either side of the current rotation, held
			// for 0.01 s.
			if(balloonDistance < targetCheckPoint.z) {
				angleToGo = ownerPlane.rotatePlane + yetiSign(diffDegree(targetAngle, balloonAngle));
				otherPlaneCollideTimer = 0.01f;
			}
		}
	}
	
	/// <summary>
	/// Wraps both angles into 0-360. If they are more than 180 apart, those above 180 are shifted
	/// down by 360, giving the shortest signed turn from source to dest. Example: 350 and 10 become
	/// -10 and 10, so the result is 20.
	/// </summary>
	private float diffDegree(float _source, float _dest)
	{
		float a1 = _source % 360.0f;
		float a2 = _dest % 360.0f;
		
		if(a1 < 0.0f)
			a1 += 360.0f;
		if(a2 < 0.0f)
			a2 += 360.0f;
		
		if(Mathf.Abs(a1 - a2) > 180.0f) {
			if(a1 > 180.0f)
				a1 -= 360.0f;
			if(a2 > 180.0f)
				a2 -= 360.0f;
		}
		
		return a2 - a1;
	}
	
	private float smoothClose(float _source, float _destination, float _dt, float _speed, float _tol)
	{
		float ret_val = (1.0f - _dt * _speed) * _source + _dt * _speed * _destination;
		
		if(Mathf.Abs(ret_val - _destination) < _tol)
			return _destination;
		
		return ret_val;
	}
	
	/// <summary>
	/// Moves a fixed step of dt*speed toward the destination and clamps so it never overshoots.
	/// Example: stepping from 0 toward 1 with a step of 2 returns 1.
	/// </summary>
	private float linearClose(float _source, float _destination, float _dt, float _speed)
	{
		float ret_val = _source + yetiSign(_destination - _source) * _dt * _speed;
		
		if(_source < _destination) {
			if(ret_val > _destination)
				return _destination;
		}
		else if(_source > _destination) {
			if(ret_val < _destination)
				return _destination;
		}
		else
			return _destination;
		
		return ret_val;
	}
	
	private float yetiSign(float _number)
	{
		if(_number > 0.0f)
			return 1.0f;
		if(_number < 0.0f)
			return -1.0f;
		
		return 0.0f;
	}
}
