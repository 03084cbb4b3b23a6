/*
 * Reports a checkpoint pass to the plane's controller when a collider tagged playerPlane leaves
 * the trigger; enemyPlane exits are ignored.
 */
using UnityEngine;

public class CheckPointCollision : MonoBehaviour {

	public CheckPointController owner;

	void Start () {
	
	}
	
	void Update () {
	
	}

	void OnTriggerExit(Collider other)
	{
		if(other.gameObject.tag == "enemyPlane")
		{
			return;
		}
		else if(other.gameObject.tag == "playerPlane")
		{
			PlaneMeshController pmc = other.gameObject.GetComponent<PlaneMeshController>();
			pmc.planeController.passCheckPoint(owner);
		}
	}
}
