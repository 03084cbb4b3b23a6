/*
 * Routes trigger contacts of a plane's collider to its PlaneController, chosen by the other
 * collider's tag. Obstacles call crash or crashFloor with a turn angle and spawn a crash effect at
 * the nearest point of the obstacle. A player-plane contact runs one planeCrash for the pair, and
 * thunder calls shock. The angle returned by a crash is kept, so rotatePlaneLerp is held at it
 * while the collider stays inside a barrier, and a twister keeps adding to rotation and roll,
 * scaled by its speed.
 */
using UnityEngine;

public class PlaneMeshController : MonoBehaviour
{
	public PlaneController planeController;
	private float lastRotatePlaneLerp;
	public bool justCrashed;


	// Use this for initialization
	void Start ()
	{
		justCrashed=false;
	}

	// Update is called once per frame
	void Update ()
	{
	}



	private void OnTriggerEnter (Collider other)
	{

		if (other.gameObject.tag == "crashPlane") {
			lastRotatePlaneLerp=planeController.crash(90f);
			CrashFX.instance.spawnCrash(other.ClosestPointOnBounds(transform.position));
		} 
		else if (other.gameObject.tag == "crashBarrier") {
			lastRotatePlaneLerp=planeController.crash(180f);
			CrashFX.instance.spawnCrash(other.ClosestPointOnBounds(transform.position));


		} else if (other.gameObject.tag == "crashFloor") {
			lastRotatePlaneLerp=planeController.crashFloor(180f);
			if(planeController.planeCamera){
				SoundFX.instance.crash.Play();
			}

			CrashFX.instance.spawnCrash(other.ClosestPointOnBounds(transform.position));

		} 
		else if (other.gameObject.tag == "playerPlane") {


			// One side of a plane-to-plane contact does the work: the call that runs first marks
			// the other plane's justCrashed, so that plane's own call clears its flag instead of
			// calling planeCrash a second time.
			if (!justCrashed) {
				PlaneMeshController plm = other.gameObject.GetComponent<PlaneMeshController> ();
				plm.justCrashed = true;
				planeController.planeCrash (plm.planeController);
				CrashFX.instance.spawnCrash (other.ClosestPointOnBounds (transform.position));
			} else {
				justCrashed = false;
			}
		} 
		else if (other.gameObject.tag == "thunder") {

			planeController.shock ();
		} 
		else if (other.gameObject.tag == "twister") {

		}

	}

	private void OnTriggerStay (Collider other)
	{
		if (other.gameObject.tag == "twister") {
			float spd=other.gameObject.transform.parent.gameObject.GetComponent<Twister>().speed;
			planeController.rotatePlane += 500f *Time.deltaTime*spd;
			planeController.rollPlane += 500f *Time.deltaTime*spd;
		}
		if (other.gameObject.tag == "crashBarrier") {
			planeController.rotatePlaneLerp=lastRotatePlaneLerp;
		}

		if (other.gameObject.tag == "playerPlane") {


		}
	}



}
