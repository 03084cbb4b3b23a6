/*
 * Places an object on a circular level path by turning it about its local y axis, so that a path
 * position from 0 to LevelProperties.pathLength maps onto 0 to 360 degrees, and plays the twister
 * model's twist animation.
 */
using UnityEngine;

public class Twister : MonoBehaviour {

  public float posX {
    get { return transform.localEulerAngles.y * LevelProperties.pathLength / 360.0f; }
    set { 
      // Wraps the position by a single lap: with pathLength 100, setting 130 stores 30, which
      // gives a yaw of 108 degrees.
      if (value >= LevelProperties.pathLength) {
        m_posX = value - LevelProperties.pathLength;
      }
      else if (value <= 0) {
        m_posX = (LevelProperties.pathLength + value);
      }
      else {
        m_posX = value;
      }
      transform.localEulerAngles = new Vector3(0.0f, 360.0f * (m_posX / LevelProperties.pathLength), 0.0f);
    }
  }

  public float posY {
    get { return transform.position.y; }
    set { 
      transform.position = new Vector3(transform.position.x, value, transform.position.z);
      m_posY = value;
    }
  }

  private float m_posX = 0.0f;
  private float m_posY = 0.0f;

  public GameObject twisterObject = null;
  public float speed = 1.0f;

  // Use this for initialization
  void Start () {
    // Uses the magnitude of speed, so a negative speed still plays the animation forward.
    twisterObject.animation["twist"].speed = Mathf.Abs(this.speed);
    twisterObject.animation.Play("twist");
  }
  
  // Update is called once per frame
  void Update () {
  }
}
