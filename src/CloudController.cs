/*
 * Drifts a cloud around a circle at speed units per second. Horizontal position is arc length on a
 * circle whose radius is the mesh's local z distance.
 */
using UnityEngine;

public class CloudController : MonoBehaviour {

	public Vector2 speed = new Vector2(0.0f, 0.0f);
	
	public GameObject cloudMesh;
	
	private float m_posX;
	private float m_posY;
	
	public float posX {
		get {
			return transform.localEulerAngles.y * (2.0f * Mathf.PI * Mathf.Abs(cloudMesh.transform.localPosition.z)) / 360.0f;
		}
		set {
			// The circumference 2πr is one lap. With r 10 (about 62.8), a posX of 31.4 maps to yaw
			// 180.
			if(value >= (2.0f * Mathf.PI * Mathf.Abs(cloudMesh.transform.localPosition.z)))
				m_posX = value - (2.0f * Mathf.PI * Mathf.Abs(cloudMesh.transform.localPosition.z));
			else if(value <= 0.0f)
				m_posX = (2.0f * Mathf.PI * Mathf.Abs(cloudMesh.transform.localPosition.z)) + value;
			else
				m_posX = value;
			
			transform.localEulerAngles = new Vector3(0.0f, 360.0f * m_posX / (2.0f * Mathf.PI * Mathf.Abs(cloudMesh.transform.localPosition.z)), 0.0f);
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
		
	}
	
	void Update () {
		posX += Time.deltaTime * speed.x;
		posY += Time.deltaTime * speed.y;
	}
}
