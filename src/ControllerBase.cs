/*
 * Holds control state shared by plane controllers; AirRacerAI writes angle, speed, dirPressed and
 * nitroState here each frame.
 */
using UnityEngine;

public class ControllerBase : MonoBehaviour
{
	public float angle;
	public float speed;
	public bool dirPressed;
	public bool nitroState;
	public PlaneController ownerPlane;
	public float thunderTime;
	public float fullEffect;
	public bool fullEffectState;
	
	void Start()
	{
	
	}
	
	void Update()
	{
	
	}
}
