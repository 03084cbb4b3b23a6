/*
 * Moves a zeppelin around the circular level path each frame. It adds speed times the frame time
 * to a cached path position, and the posX setter wraps that position and turns the object about
 * its local y axis to match. Start must first fill that cache from the placed rotation, or Update
 * would count from zero.
 */
using UnityEngine;

public class ZeppelinController : MonoBehaviour {
  public float posX {
    get { return m_posX; }
    set { 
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
    get { return m_posY; }
    set { 
      transform.position = new Vector3(transform.position.x, value, transform.position.z);
      m_posY = value;
    }
  }

  private float m_posX = 0.0f; // The illusion of good encapsulation
  private float m_posY = 0.0f;
  public float speed = 1.0f;
  
  // Use this for initialization
  void Start () {
    this.m_posX = transform.localEulerAngles.y * LevelProperties.pathLength / 360.0f;

    // A negative speed gives every child a yaw of 180 degrees instead of 0, and both cases keep
    // the same 270 degree x tilt.
    if (speed < 0.0f) {
      foreach (Transform child in transform) {
        child.localEulerAngles = new Vector3(270, 180.0f, 0);
      }
    }
    else {
      foreach (Transform child in transform) {
        child.localEulerAngles = new Vector3(270, 0.0f, 0);
      }
    }
  }
  
  // Update is called once per frame
  void Update () {
    posX += Time.deltaTime * speed;
  }
}
