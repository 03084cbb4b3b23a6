/*
 * Spins a coin and, on first contact with a collider tagged playerPlane, shrinks it away and
 * destroys its parent two seconds later. The coin is counted, sounded and flown upward under the
 * camera only when the touching racer's AirRacerAI has isAI false.
 */
using UnityEngine;

public class CoinMeshController : MonoBehaviour {

	private bool disappear = false;
	private bool byPlayer = false;

	void Start () {
		
	}
	
	void Update () {
		transform.Rotate(Vector3.up * 3.0f);

		if(disappear) {
			if(byPlayer == true) {
				transform.localScale = new Vector3(HelperFuncs.smoothClose(transform.localScale.x, 0.0f, Time.deltaTime, 3.0f, 0.01f), HelperFuncs.smoothClose(transform.localScale.y, 0.0f, Time.deltaTime, 3.0f, 0.01f), HelperFuncs.smoothClose(transform.localScale.z, 0.0f, Time.deltaTime, 3.0f, 0.01f));
				transform.localPosition += new Vector3(0, Time.deltaTime * 20.0f, 0.0f);
			}
			else {
				// Contacts by AI racers shrink the coin faster (rate 5 instead of 3) and leave it
				// in place.
				transform.localScale = new Vector3(HelperFuncs.smoothClose(transform.localScale.x, 0.0f, Time.deltaTime, 5.0f, 0.01f), HelperFuncs.smoothClose(transform.localScale.y, 0.0f, Time.deltaTime, 5.0f, 0.01f), HelperFuncs.smoothClose(transform.localScale.z, 0.0f, Time.deltaTime, 5.0f, 0.01f));
			}
		}
	}

	void OnTriggerEnter(Collider other) {
		if(other.gameObject.tag == "playerPlane" && disappear == false) {
			disappear = true;
			Destroy(transform.parent.gameObject, 2.0f);
			// The racer controller is taken from the first child of the touching collider's
			// parent.
			GameObject airRacer = other.gameObject.transform.parent.transform.GetChild(0).gameObject;
			if(airRacer.GetComponent<AirRacerAI>().isAI == false) {
				byPlayer = true;
				
				transform.parent.parent = Camera.main.transform;
				LevelProperties.collectedCoins++;
				
				SoundFX.instance.collectCoin();
			}
		}
	}
}
