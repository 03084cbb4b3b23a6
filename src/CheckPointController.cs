/*
 * Places a checkpoint on the circular track by turning its transform about Y, so horizontal
 * position is yaw scaled to pathLength. It shows either as a spinning mesh or as a gate, each with
 * its own passed-state material.
 */
using UnityEngine;

public class CheckPointController : MonoBehaviour {
	
	public GameObject checkPointMesh;
	public GameObject gateMesh;
	public Material passedMaterial;
	public Material passedGateMaterial;
	public float turnSpeed;
	public int order;
	private bool isGate = false;
	
	private float m_posX;
	private float m_posY;
	
	public float posX {
		get {
			return transform.localEulerAngles.y * LevelProperties.pathLength / 360.0f;
		}
		set {
			// Wraps by one lap: with pathLength 100, 105 becomes 5 (yaw 18) and -3 becomes 97.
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

	public void setGate() {
		gateMesh.SetActive(true);
		isGate = true;

		checkPointMesh.renderer.enabled = false;
		gateMesh.renderer.enabled = true;
	}
	
	public bool getGate() {
		return isGate;
	}
	
	void Start () {
	
	}

	public void setPassedMaterial() {
		if(isGate) {
			gateMesh.renderer.material = passedGateMaterial;
		}
		else {
			checkPointMesh.renderer.material = passedMaterial;
		}
	}
	
	void Update () {
		if(isGate == false) {
			// Multiplying by 60 makes turnSpeed the degrees turned per frame at 60 fps.
			checkPointMesh.transform.Rotate(Vector3.left * turnSpeed * Time.deltaTime * 60.0f);
		}
	}
}
