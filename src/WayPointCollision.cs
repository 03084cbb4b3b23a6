using UnityEngine;

/// <summary>
/// Invisible trigger that reports player-tagged planes to its WayPointController; enemy planes are
/// ignored.
/// </summary>
public class WayPointCollision : MonoBehaviour
{
	public WayPointController owner;
	// Use this for initialization
	void Start ()
	{
		// Only the collider is needed at runtime, so the mesh is hidden.
		renderer.enabled = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	private void OnTriggerEnter (Collider other)
	{
		if (other.gameObject.tag == "enemyPlane") {
		} else if (other.gameObject.tag == "playerPlane") {
			PlaneMeshController plm = other.gameObject.GetComponent<PlaneMeshController> ();
			plm.planeController.passWayPoint (owner);
		}
	}


}
