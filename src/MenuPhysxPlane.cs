/*
 * Handles one menu plane's collisions and its removal. The first collision of any kind shakes the
 * menu once and, during plane selection, plays a crash sound. Touching barnFloor arms the plane. A
 * later collision with something else, while checkCollision is set, makes Update shrink the plane
 * each frame and then destroy it.
 */
using UnityEngine;

public class MenuPhysxPlane : MonoBehaviour {
	public bool checkCollision;
	bool readyToDisappear;
	public bool disappear;
	public MainMenu menuController;
	bool alreadyShaked;

	void Start () {
	
	}
	
	void OnCollisionEnter(Collision other){
		if(alreadyShaked == false){
			menuController.startShake(0.2f, 3);
			alreadyShaked = true;
			if(Common.mainMenuState == "planeSelect"){
				SoundFX.instance.crash.Play ();
			}
		}
		if(other.gameObject.name == "barnFloor"){
			readyToDisappear = true;
		}
		else if(readyToDisappear == true && checkCollision == true){
			disappear = true;
		}
	}
	
	void Update () {
		if(disappear == true){
			transform.localScale = new Vector3(HelperFuncs.smoothClose(transform.localScale.x, 0, Time.deltaTime, 6f, 0.01f), 
			                                   HelperFuncs.smoothClose(transform.localScale.y, 0, Time.deltaTime, 6f, 0.01f),
			                                   HelperFuncs.smoothClose(transform.localScale.z, 0, Time.deltaTime, 6f, 0.01f));
			if(transform.localScale.x == 0){
				Destroy (gameObject);
			}
		}
	}
}
