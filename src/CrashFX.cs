/*
 * Global spawner set in Awake. Each spawn call clones a template effect, activates the clone and
 * its direct children, then moves it to the given position.
 */
using UnityEngine;

public class CrashFX : MonoBehaviour {

	public static CrashFX instance;
	public GameObject crashObject;
	public GameObject waterSplashObject;

	void Awake() {
		instance = this;
	}

	void Start () {
		
	}
	
	void Update () {
		
	}
	
	public void spawnCrash(Vector3 _pos) {
		GameObject crash = (GameObject)Instantiate(crashObject);
		
		crash.SetActive(true);
		// Children are activated one by one, so the clone shows even if template children were
		// inactive.
		for(int i = 0; i < crash.transform.childCount; i++)
			crash.transform.GetChild(i).gameObject.SetActive(true);
		
		crash.transform.position = _pos;
	}
	
	public void spawnWaterSplash(Vector3 _pos) {
		GameObject splash = (GameObject)Instantiate(waterSplashObject);
		
		splash.SetActive(true);
		for(int i = 0; i < splash.transform.childCount; i++)
			splash.transform.GetChild(i).gameObject.SetActive(true);
		
		splash.transform.position = _pos;
	}
}
