/*
 * Places a storm cloud on the wrapped track and cycles its lightning. A timer builds to
 * thunderLoop, then the shock object is switched on with the thunder animation and sound. After
 * shockDuration the shock is switched off and the timer reset.
 */
using UnityEngine;

public class DarkCloud : MonoBehaviour {
	
	public GameObject shock;
	public GameObject cloud;
	public float startThunderTime;
	public float thunderLoop = 2.0f, shockDuration = 0.5f;
	private float thunderTimer, shockTime;
	
	private float m_posX;
	private float m_posY;
	
	public float posX {
		get {
			return transform.localEulerAngles.y * LevelProperties.pathLength / 360.0f;
		}
		set {
			if(value >= LevelProperties.pathLength)
				m_posX = value - LevelProperties.pathLength;
			else if(value <= 0.0f)
				m_posX = LevelProperties.pathLength + value;
			else
				m_posX = value;
			
			transform.localEulerAngles = new Vector3(0.0f, 360.0f * m_posX / LevelProperties.pathLength, 0.0f);
		}
	}
	
	public float posY {
		get {
			return transform.position.y;
		}
		set {
			transform.position = new Vector3(transform.position.x, value, transform.position.z);
			m_posY = value;
		}
	}
	
	void Start () {
		// Starting the timer at startThunderTime shifts the first strike: with thunderLoop 2 and a
		// start of 1.5, it comes after 0.5 s.
		thunderTimer = startThunderTime;
		shockTime = 0.0f;

		cloud.animation["thunder"].speed = 0.5f;
	}
	
	void Update () {
		if(thunderTimer >= thunderLoop) {
			if(shock.activeInHierarchy == false) {
				shock.SetActive(true);
				cloud.animation.Play("thunder");
				cloud.audio.Play();
					
				shockTime = 0.0f;
			}
			else {
				if(shockTime > shockDuration) {
					shock.SetActive(false);
					thunderTimer = 0.0f;
				}
				else {
					shockTime += Time.deltaTime;
				}
			}
		}
		else {
			thunderTimer += Time.deltaTime;
		}
	}
}
