/*
 * Places a waypoint on a circular path by rotating it about Y: posX converts a distance along
 * LevelProperties.pathLength to an angle, and posY sets the height.
 */
using UnityEngine;

public class WayPointController : MonoBehaviour
{

	public GameObject wayPointMesh;
	public int  order;
	public bool withSpeed;
	public bool withNitro;

	private float m_posX;
	private float m_posY;

	public float posX {
		get { 
			return (transform.localEulerAngles.y*LevelProperties.pathLength)/360f;
		}
		// Values past either end wrap once. With pathLength 200, 210 becomes 10 (18 degrees) and
		// -30 becomes 170; 0 becomes 200, that is 360 degrees.
		set { 
			if (value >= LevelProperties.pathLength) {
				m_posX = value - LevelProperties.pathLength;
			} else if (value <= 0) {
				m_posX = LevelProperties.pathLength + value;
			} else {
				m_posX = value;
			}
			transform.localEulerAngles = new Vector3 (0f, (360f*m_posX)/LevelProperties.pathLength, 0f);
		}
	}

	public float posY {
		get { 
			return transform.position.y;
		}
		set { 
			transform.position = new Vector3 (transform.position.x, value, transform.position.z);
			m_posY = value;
		}
	}

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

}
