/*
 * Spins a pickup each frame; when a player-plane mesh enters its trigger, it fills that plane's
 * nitroFull (drained into nitro by PlaneController.Update), clears its nitro cooldown, shrinks the
 * pickup and destroys its parent after two seconds.
 */
using UnityEngine;

public class NitroMeshController : MonoBehaviour {
	private bool disappear = false;

	private void Start () {
	
	}
	
	private void Update () {
		transform.Rotate(Vector3.up * 3);

		if (disappear) {
			transform.localScale = new Vector3(
				HelperFuncs.smoothClose(transform.localScale.x, 0, Time.deltaTime, 5f), 
				HelperFuncs.smoothClose(transform.localScale.y, 0, Time.deltaTime, 5f), 
				HelperFuncs.smoothClose(transform.localScale.z, 0, Time.deltaTime, 5f));
		}
	}

	private void OnTriggerEnter(Collider other) {
		if (other.gameObject.tag == "playerPlane" && !disappear) {
			PlaneMeshController pm = other.gameObject.GetComponent<PlaneMeshController>();
			if (pm) {
				// Setting disappear first stops a second contact from refilling again while the
				// pickup shrinks.
				disappear = true;
				pm.planeController.nitroFull = 100;
				pm.planeController.nitroWaitForUse = 0;
				Destroy(transform.parent.gameObject, 2f);
				if (!other.gameObject.transform.parent.transform.GetChild(0).GetComponent<AirRacerAI>().isAI)
				SoundFX.instance.boostup.Play();
			}
		}
	}
}
