/*
 * Moves the object around a circular path by turning it about the y axis, and raises it steadily
 * each frame.
 */
using UnityEngine;

public class Balloon : MonoBehaviour {
	public GameObject balloon;
	private float m_posX;
	private float m_posY;
	public float speed = 1;
	public float posX
		{
			get
			{
				// Read back from the rotation, not the stored field; with a path length of 40, a
				// 90 degree angle gives 10.
				return transform.localEulerAngles.y * LevelProperties.pathLength / 360;
			}
			set
			{
				// Out-of-range values are shifted by one path length.
				if(value >= LevelProperties.pathLength)
					m_posX = value - LevelProperties.pathLength;
				else if(value <= 0)
					m_posX = LevelProperties.pathLength + value ;
				else
					m_posX = value ;		
				transform.localEulerAngles = new Vector3(0, 360*m_posX/LevelProperties.pathLength,0);
				
			}
		}
		
		public float posY
		{
			get
			{
				return transform.position.y;
			}
			set
			{
				transform.position = new Vector3(transform.position.x,value,transform.position.z);
				
				m_posY = value;
			}
		}
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Rises by speed units per second.
		posY += Time.deltaTime * speed;
		
	}
}
