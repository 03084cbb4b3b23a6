/*
 * Adds game time when a player plane enters its trigger, then shrinks the pickup away and destroys
 * its parent two seconds later.
 */
using UnityEngine;

public class TimeBonus : MonoBehaviour
{

	private bool disappear;
	public float timeBonusAmount = 5f;
	private bool byPlayer = false;
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (disappear) {
			if (byPlayer) {
				transform.localScale = new Vector3 (HelperFuncs.smoothClose (transform.localScale.x, 0, Time.deltaTime, 3f, 0.01f), HelperFuncs.smoothClose (transform.localScale.y, 0, Time.deltaTime, 3f, 0.01f), HelperFuncs.smoothClose (transform.localScale.z, 0, Time.deltaTime, 3f, 0.01f));
				transform.localPosition += new Vector3 (0f, Time.deltaTime * 20f, 0f);
			} else {
				transform.localScale = new Vector3 (HelperFuncs.smoothClose (transform.localScale.x, 0, Time.deltaTime, 5f, 0.01f), HelperFuncs.smoothClose (transform.localScale.y, 0, Time.deltaTime, 5f, 0.01f), HelperFuncs.smoothClose (transform.localScale.z, 0, Time.deltaTime, 5f, 0.01f));
			}
		}
	}

	void OnTriggerEnter (Collider other)
	{
		if (other.gameObject.tag == "playerPlane" && !disappear) {
			disappear = true;
			Destroy (transform.parent.gameObject, 2f);
			// Only a plane whose first child's AirRacerAI has isAI false gets the bonus and sound.
			// An AI pickup still makes it vanish, but it shrinks faster and stays in place.
			if (!other.gameObject.transform.parent.transform.GetChild (0).GetComponent<AirRacerAI> ().isAI) {
				byPlayer = true;
				// Parenting to the main camera makes the pickup follow the view while it shrinks
				// and rises.
				transform.parent.parent = Camera.main.transform;
				LevelProperties.playerPlaneController.gameTime += timeBonusAmount;
				SoundFX.instance.timebonus.Play ();
			}
		}
	}
}
