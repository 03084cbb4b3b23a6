/*
 * Turns the player's touch, mouse, tilt or arrow-key input into steering and throttle for the
 * owner plane, through the inherited angle, speed, dirPressed and nitroState, and draws the race
 * HUD with immediate-mode GUI. Start maps Common.controllerSelection to a controller type,
 * handedness and stick style, and places the on-screen stick. Each frame Update runs the pre-race
 * countdown, converts input into a heading passed to rotatePlaneDegree, and applies nitro and
 * brake. OnGUI reads that same state to draw the timer, race position, checkpoints, the brake and
 * nitro gauges, and the thunder flash.
 */
using UnityEngine;

public class TouchPlaneController : ControllerBase
{
	public GUIStyle pauseGuiStyle;
	public Texture2D timerButton;
	public Texture2D positionButton;
	public Texture2D checkpointsButton;
	public Texture2D coinsButton;
	public Texture2D nitroButton;
	public Texture2D nitroBaseButton;
	public Texture2D brakeButton;
	public Texture2D zoomButton;
	public Camera guiCamera;
	public GameObject touchedObject;
	public GUIStyle customGuiStyle;

	private Vector2 prevTouchPos;
	private float touchedAngle;
	public bool brakeState;
	/// <summary>
	/// Selects how mouse input steers in Update. Styles 0 and 1 turn by the change of the pointer's
	/// angle around the stick, 2 aims straight from the stick, and 3 aims only past a dead zone.
	/// Start sets only 2 or 3.
	/// </summary>
	private int controllerStyle = 3;
	private GameObject startBalloons;
	private Texture2D whiteTexture;
	private bool touchDirectionBegan=false;
	/// <summary>
	/// True while the countdown is above zero. Update then skips steering, nitro and overwriting
	/// speed, but braking still applies.
	/// </summary>
	private bool disabled=true;

	// Use this for initialization
	void Start ()
	{
		Input.multiTouchEnabled = true;

		// Selections 0 and 2 give controller type 1, where the stick jumps under the finger; any
		// other value gives type 2. Selections 0 and 1 are right-handed and 2 and 3 left-handed;
		// other values leave handedness as it was.
		if (Common.controllerSelection == 0 || Common.controllerSelection == 2) {
			Common.controllerType = 1;
		} else {
			Common.controllerType = 2;
		}

		if (Common.controllerSelection == 0 || Common.controllerSelection == 1) {
			Common.controllerRightHanded = true;
		} else if (Common.controllerSelection == 2 || Common.controllerSelection == 3) {
			Common.controllerRightHanded = false;
		}


		if (Common.controllerType == 1) {
			controllerStyle = 3;
		}
		if (Common.controllerType == 2) {
			controllerStyle = 2;
		}

		// The stick's x offset depends on aspect ratio and is negated for left-handed play. At
		// 16:9 it is 1.6 - 4 × 1.778 ≈ -5.51, or +5.51 when left-handed.
		touchedObject.transform.localPosition = new Vector3 ((1.6f - 4f * ((float)Screen.width / (float)Screen.height)) * (Common.controllerRightHanded ? 1 : -1), -2.4f, 10f);
	
		// rotatePlaneDegree is always given 180 - angle, so starting angle at 180 - startRotation
		// makes the first target heading equal the plane's start rotation.
		angle = (180f - ownerPlane.startRotation);
		touchedObject.transform.localEulerAngles = new Vector3 (180f - angle, 270f, 0f);

		startBalloons = GameObject.Find ("startBalloons");
		// A one-pixel white texture, stretched over the whole screen for the thunder flash.
		whiteTexture = new Texture2D (1, 1);
		whiteTexture.SetPixel (0, 0, Color.white);
		whiteTexture.Apply ();
	}

	/// <summary>
	/// Sending the app to the background opens the pause menu, except after a win or in demo state.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus){
		if (LevelProperties.playerState != "win") {
			if (!LevelProperties.demoLevelState) {
				if (pauseStatus) {
					PauseMenu.instance ().show (0.15f, null);
				}
			}
		}
	}

	void OnGUI ()
	{
		// Controls are disabled while a dialog is open. After a win or in demo state the HUD is
		// not drawn at all.
		GUI.enabled = !Common.dialogActive;
		GUI.depth=100;

		if (LevelProperties.playerState == "win") {
			return;
		}
			
		if (LevelProperties.demoLevelState) {
			return;
		}


		#region GUI pause

		if (LevelProperties.playerState != "win") {
			if (GUI.Button (HelperFuncs.yetiRectPrecent (pauseGuiStyle.normal.background, 0.09f, "left", "top", 0.005f, 0.008f), string.Empty, pauseGuiStyle)) {
				PauseMenu.instance ().show (0.15f, null);
			}
		}

		#endregion

					#region GUI background

		GUI.backgroundColor = Color.clear;

		#endregion

		#region GUI text

		customGuiStyle.fontSize = (int)(Screen.width * 0.03f);
		customGuiStyle.alignment = TextAnchor.MiddleLeft;

		GUI.DrawTexture (HelperFuncs.yetiRectPrecent (timerButton, 0.25f, "center", "top", -0.27f, 0.013f), timerButton);


		customGuiStyle.fontSize = (int)(Screen.width * 0.03f);
		// The timer turns red under five seconds. Its colour is set back to white right after the
		// label because customGuiStyle is shared by every later label.
		if (5f > ownerPlane.gameTime) {
			customGuiStyle.normal.textColor = new Color (1, 0.4f, 0.4f, 1);
		}
		GUI.Label (HelperFuncs.yetiRectPrecent (timerButton, 0.25f, "center", "top", -0.170f, 0.013f), "" + HelperFuncs.convertTime (ownerPlane.gameTime), customGuiStyle);
		customGuiStyle.normal.textColor = new Color (1, 1, 1, 1);


		GUI.DrawTexture (HelperFuncs.yetiRectPrecent (positionButton, 0.18f, "center", "top", 0.19f, 0.005f), positionButton);
		GUI.Label (HelperFuncs.yetiRectPrecent (positionButton, 0.18f, "center", "top", 0.300f, 0.02f), "" + ownerPlane.positionState + "/" + LevelProperties.allPlanes.Count, customGuiStyle);
		customGuiStyle.alignment = TextAnchor.MiddleCenter;
		GUI.DrawTexture (HelperFuncs.yetiRectPrecent (checkpointsButton, 0.18f, "center", "top", 0.39f, 0.01f), checkpointsButton);
		GUI.Label (HelperFuncs.yetiRectPrecent (checkpointsButton, 0.18f, "center", "top", 0.430f, 0.025f), "" + ownerPlane.passedCheckPoints + "/" + LevelProperties.totalCheckPoints, customGuiStyle);


		#endregion

		#region GUI controller

		customGuiStyle.alignment = TextAnchor.MiddleRight;

		// Brake and nitro sit at the right edge with a -0.02 inset for right-handed play, and are
		// mirrored to the left edge with +0.02.
		string pos = "right";
		float sideOffset = -0.02f;
		if (!Common.controllerRightHanded) {
			pos = "left";
			sideOffset = 0.02f;
		}

		// The brake button is drawn at half opacity until Update sets brakeState for this frame.
		if (!brakeState) {
			GUI.color = new Color (1, 1, 1, 0.5f);
			GUI.DrawTexture (HelperFuncs.yetiRectPrecent (brakeButton, 0.1f, pos, "center", -0f + sideOffset, -0f), brakeButton);
		} else {
			GUI.color = new Color (1, 1, 1, 1f);
			GUI.DrawTexture (HelperFuncs.yetiRectPrecent (brakeButton, 0.1f, pos, "center", -0f + sideOffset, -0f), brakeButton);
		}

		// fullEffect enlarges the nitro gauge and decays linearly back toward 0 on every GUI call.
		fullEffect = HelperFuncs.linearClose (fullEffect, 0f, Time.deltaTime, 0.01f);
		GUI.color = new Color (1, 1, 1, 0.4f);
		GUI.DrawTexture (HelperFuncs.yetiRectPrecent (nitroBaseButton, 0.1f + fullEffect, pos, "bottom", -0 + sideOffset + fullEffect / 2, 0 + fullEffect / 2), nitroBaseButton);

		// The fill keeps the rect's bottom edge and scales its height by nitro/100. For example, y
		// 500 and height 100 with nitro 40 become y 560 and height 40.
		Rect nitroRect = HelperFuncs.yetiRectPrecent (nitroButton, 0.1f + fullEffect, pos, "bottom", -0 + sideOffset + fullEffect / 2, 0 + fullEffect / 2);
		nitroRect.y += nitroRect.height;
		nitroRect.height = nitroRect.height * ((ownerPlane.nitro) / 100f);
		nitroRect.y -= nitroRect.height;

		GUI.BeginGroup (nitroRect);
		GUI.color = new Color (1, 1, 1, 1f);
		// Drawing inside the group is relative to nitroRect, so the full-size texture is shifted
		// by the clipped y (500 - 560 = -60 in the example above) and only its lower part shows.
		Rect nitroRectRelative = HelperFuncs.yetiRectPrecent (nitroButton, 0.1f + fullEffect, pos, "bottom", -0 + sideOffset + fullEffect / 2, 0 + fullEffect / 2);
		nitroRectRelative.x = 0;
		nitroRectRelative.y -= nitroRect.y;
		GUI.DrawTexture (nitroRectRelative, nitroButton);
		GUI.EndGroup ();

		// thunderTime is the flash alpha and drops by the frame time on each GUI call. OnGUI can
		// run more than once a frame, so the flash fades faster than its value in seconds.
		if (thunderTime > 0f) {
			GUI.BeginGroup (new Rect (0f, 0f, Screen.width, Screen.height));
			GUI.color = new Color (1, 1, 1, thunderTime);
			GUI.DrawTexture (new Rect (0f, 0f, Screen.width, Screen.height), whiteTexture);
			GUI.EndGroup ();

			thunderTime -= Time.deltaTime;
		}



		#endregion
	}

	/// <summary>
	/// Called each frame until the countdown reaches -6. Above -1 it loads the balloon material
	/// numbered ceil(_time + 1), so 2.3 loads start_balloons_4, and sways the balloons. Below -1
	/// they drift away with offsets that grow as _time falls.
	/// </summary>
	public void showCountDown (float _time)
	{
		if (_time < -1f) {
			startBalloons.transform.localPosition += new Vector3 (-(Time.deltaTime * (0f - _time) * Mathf.Sin (_time * 2f)) - Time.deltaTime * (-1f - _time), Time.deltaTime * (-0.6f - _time * 2f), Time.deltaTime * (-0.5f - _time));
		} else {
			startBalloons.renderer.material = (Material)Resources.Load ("menu/start_balloons_" + Mathf.CeilToInt (_time + 1f).ToString (), typeof(Material));
			startBalloons.transform.localPosition += new Vector3 (-Time.deltaTime * 1f * Mathf.Sin (_time * 2f), Time.deltaTime * 0.4f, Time.deltaTime * 0.5f);
		}
	}




	// Update is called once per frame
	void Update ()
	{
		if (LevelProperties.gamePaused) {
			return;
		}

		// After a win, input is ignored and the plane flies itself. planeDirX picks angle 180 or
		// 0, which gives target heading 0 or 180, speed is fixed at 20 and the stick is hidden.
		if (LevelProperties.playerState == "win") {
			if (ownerPlane.planeDirX == 1) {
				angle = 180f;
			} else {
				angle = 0f;
			}
			speed = 20f;
			dirPressed = false;
			ownerPlane.rotatePlaneDegree (180f - angle, false, 140f + ownerPlane.handlingSkill);
			touchedObject.SetActive (false);
			return;
		}
			
		if (LevelProperties.demoLevelState) {
			guiCamera.gameObject.SetActive (false);
			return;
		}
		guiCamera.gameObject.SetActive (true);

		// Steering stays off until the countdown passes 0. The countdown keeps running to -6 so
		// the balloons can fly away, after which they are destroyed.
		if (LevelProperties.prepareRaceTime > 0f) {
			disabled = true;
		} else {
			disabled = false;
		}

		if (LevelProperties.prepareRaceTime > -6f) {
			LevelProperties.prepareRaceTime -= Time.deltaTime;
			showCountDown (LevelProperties.prepareRaceTime);
		} else {
			if (startBalloons) {
				Destroy (startBalloons);
			}
		}

		#region movement and direction

		// spd stays -1 unless an input path below sets it to 0.012 × accelerationSkill.
		float spd = -1f;
		// Selection 4 steers by tilt and arrow keys and always gets throttle. A tilt x of 0.3
		// turns 3 degrees per frame; any |x| up to 0.1 is ignored.
		if (Common.controllerSelection == 4) {
			if (Mathf.Abs (Input.acceleration.x) > 0.1f) {
				dirPressed = true;
				angle += 10f * Input.acceleration.x;
			}
			if (Input.GetKey (KeyCode.UpArrow)) {
				dirPressed = true;
				angle += 5f;
			}
			if (Input.GetKey (KeyCode.DownArrow)) {
				dirPressed = true;
				angle -= 5f;
			}
			spd = 0.012f * ownerPlane.accelerationSkill;
		} else {
			// Other selections steer from touches in the left 60% and bottom 80% of the screen,
			// mirrored to the right 60% when left-handed.
			spd = checkTouchDirection (0f, 0f, 0.6f, 0.8f);
		}

		// Mouse stands in for touch on platforms other than Android and iPhone. The pointer is
		// projected 10 units in front of the GUI camera so it can be compared with the stick's
		// world position.
		if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer) {
			Ray mouseRay = guiCamera.ScreenPointToRay (Input.mousePosition);
			Vector3 mp = mouseRay.origin + mouseRay.direction * 10f;

			if (Input.GetMouseButtonDown (0)) {
				if (Common.controllerSelection != 4) {
					touchedObject.SetActive (true);
					if (controllerStyle == 0) {
						touchedObject.transform.position = touchedObject.transform.parent.position + new Vector3 (-6f, -3f, 10f);
						touchedAngle = Mathf.Atan2 (touchedObject.transform.position.y - mp.y, mp.x - touchedObject.transform.position.x) * Mathf.Rad2Deg;
					} else if (controllerStyle == 1) {
						touchedObject.transform.position = mp + new Vector3 (0.75f, 0.75f, 0f);
						touchedAngle = Mathf.Atan2 (touchedObject.transform.position.y - mp.y, mp.x - touchedObject.transform.position.x) * Mathf.Rad2Deg;
					} else if (controllerStyle == 3) {
						touchedObject.transform.position = mp;
					}
				}
				spd = 0.012f * ownerPlane.accelerationSkill;
			}

			if (Common.controllerSelection != 4 && Input.GetMouseButton (0)) {
				if (controllerStyle == 0) {
					dirPressed = true;
					// DeltaAngle gives the signed change from last frame's pointer angle, so
					// wrapping past ±180 degrees does not jump the heading.
					angle += Mathf.DeltaAngle (touchedAngle, Mathf.Atan2 (touchedObject.transform.position.y - mp.y, mp.x - touchedObject.transform.position.x) * Mathf.Rad2Deg);
					touchedAngle = Mathf.Atan2 (touchedObject.transform.position.y - mp.y, mp.x - touchedObject.transform.position.x) * Mathf.Rad2Deg;
					touchedObject.transform.localEulerAngles = new Vector3 (180f - angle, 270f, 0f);
					spd = 0.012f * ownerPlane.accelerationSkill;
				} else if (controllerStyle == 1) {
					dirPressed = true;
					angle += Mathf.DeltaAngle (touchedAngle, Mathf.Atan2 (touchedObject.transform.position.y - mp.y, mp.x - touchedObject.transform.position.x) * Mathf.Rad2Deg);
					touchedAngle = Mathf.Atan2 (touchedObject.transform.position.y - mp.y, mp.x - touchedObject.transform.position.x) * Mathf.Rad2Deg;
					touchedObject.transform.localEulerAngles = new Vector3 (180f - angle, 270f, 0f);
					spd = 0.012f * ownerPlane.accelerationSkill;
				} else if (controllerStyle == 2) {
					dirPressed = true;
					// The heading is atan2(stick.y - pointer.y, pointer.x - stick.x). A pointer
					// straight right of the stick gives 0, and straight below it gives 90.
					angle = Mathf.Atan2 (touchedObject.transform.position.y - mp.y, mp.x - touchedObject.transform.position.x) * Mathf.Rad2Deg;
					touchedObject.transform.localEulerAngles = new Vector3 (180f - angle, 270f, 0f);
					spd = 0.012f * ownerPlane.accelerationSkill;
				} else if (controllerStyle == 3) {
					float dist = Vector3.Distance (touchedObject.transform.position, mp);
					// Within 0.5 units of the stick, style 3 neither steers nor throttles.
					if (dist >= 0.5f) {
						dirPressed = true;
						angle = Mathf.Atan2 (touchedObject.transform.position.y - mp.y, mp.x - touchedObject.transform.position.x) * Mathf.Rad2Deg;
						touchedObject.transform.localEulerAngles = new Vector3 (180f - angle, 270f, 0f);
						spd = 0.012f * ownerPlane.accelerationSkill;
					}
				}
			}

			if (Input.GetMouseButtonUp (0)) {
				if (controllerStyle == 1) {
					touchedObject.SetActive (false);
				} else if (controllerStyle == 3) {
					touchedObject.SetActive (false);
				}
			}
		}

		if (!disabled) {
			// While angleFirstCheckTimer runs, the target heading is forced to -90 whatever the
			// input.
			if (ownerPlane.angleFirstCheckTimer > 0f) {
				ownerPlane.angleFirstCheckTimer -= Time.deltaTime;
				ownerPlane.rotatePlaneDegree (-90f, false, 140f + ownerPlane.handlingSkill);
			} else {
				ownerPlane.rotatePlaneDegree (180f - angle, false, 140f + ownerPlane.handlingSkill);
			}
			// Nitro comes from X or a touch at 80–98% of width and the bottom 30% of height. Boost
			// volume follows nitro/100 with a floor of 0.1, and holding nitro also forces
			// throttle.
			if (Input.GetKey (KeyCode.X) || checkTouchPress (0.8f, 0f, 0.18f, 0.3f)) {
				SoundFX.instance.playBoost (Mathf.Max (0.1f, ownerPlane.nitro / 100f));
				nitroState = true;
				spd = 0.012f * ownerPlane.accelerationSkill;
			} else {
				SoundFX.instance.boost.Stop ();
				nitroState = false;
			}
			// Speed is overwritten only when steering is enabled; during the countdown it keeps
			// its previous value.
			speed = spd;
		}
		if (disabled) {
			dirPressed = false;
		}

		#endregion

		// The brake zone sits directly above the nitro zone, at 30–60% of height. Each source
		// subtracts 300 per second, so touch and LeftShift together brake twice as hard.
		// brakeState is reset every frame for OnGUI.
		brakeState = false;
		ownerPlane.camZoom = 1f;
		if (checkTouchPress (0.8f, 0.3f, 0.18f, 0.3f)) {
			speed += -300f * Time.deltaTime;
			brakeState = true;
		}
		if (Input.GetKey (KeyCode.LeftShift)) {
			speed += -300f * Time.deltaTime;
			brakeState = true;
		}
	}

	/// <summary>
	/// Scans touches for one inside the steering rect, given in screen fractions and mirrored for
	/// left-handed play, and returns this frame's throttle: 0.012 × accelerationSkill while
	/// steering, otherwise -1. A touch that is just beginning moves a type-1 stick under the finger
	/// and returns -1. A moving or held touch sets the heading from the stick. If no touch in the
	/// zone returns a value, dirPressed is cleared, and a type-1 stick is hidden once the race has
	/// started.
	/// </summary>
	public float checkTouchDirection (float _x, float _y, float _w, float _h)
	{
		for (int i = 0; i < Input.touchCount; i++) {
			Touch touch = Input.GetTouch (i);

			if (checkTouchClick (touch, new Rect (Screen.width * (Common.controllerRightHanded ? _x : (1-_x-_w)), Screen.height * _y, Screen.width * _w, Screen.height * _h))) {
				
				Ray touchRay = guiCamera.ScreenPointToRay (new Vector3 (touch.position.x, touch.position.y, 0f));
				Vector3 tp = touchRay.origin + touchRay.direction * 10f;

				if (touch.phase == TouchPhase.Began) {
					touchedObject.SetActive (true);

					touchDirectionBegan = true;
					if (Common.controllerType == 1) {
						touchedObject.transform.position = tp;
					} else if (Common.controllerType == 2) {

					}

					return -1f;
				} else {
					if (touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Moved) {
						
						touchedObject.SetActive (true);
						if (Common.controllerType == 1) {
							float dist = Vector3.Distance (touchedObject.transform.position, tp);
							// A finger within 0.2 units of the stick centre gives neither steering
							// nor throttle.
							if (dist < 0.2f) {
								return -1f;
							}
									dirPressed = true;
									angle = Mathf.Atan2 (touchedObject.transform.position.y - tp.y, tp.x - touchedObject.transform.position.x) * Mathf.Rad2Deg;
									touchedObject.transform.localEulerAngles = new Vector3 (180f - angle, 270f, 0f);
									return 0.012f * ownerPlane.accelerationSkill;
						} else if (Common.controllerType == 2) {
							dirPressed = true;
							angle = Mathf.Atan2 (touchedObject.transform.position.y - tp.y, tp.x - touchedObject.transform.position.x) * Mathf.Rad2Deg;
							touchedObject.transform.localEulerAngles = new Vector3 (180f - angle, 270f, 0f);
							return 0.012f * ownerPlane.accelerationSkill;
						}

					} else {
						// An ended or cancelled touch in the zone stops steering, and the loop
						// goes on to the remaining touches.
						touchDirectionBegan = false;
						dirPressed = false;
					}

				}
			}
		}
		dirPressed = false;
		if (Common.controllerType == 1) {
			if(!disabled){
			touchedObject.SetActive (false);
			}
		} else if (Common.controllerType == 2) {

		}
		return -1f;
	}

	/// <summary>
	/// True when any touch that is moving or held still lies inside the rect, given in screen
	/// fractions. For left-handed play x becomes 1 - x - w, so the nitro zone at x 0.8, w 0.18
	/// moves to x 0.02. Touches in their first or last frame do not count.
	/// </summary>
	public bool checkTouchPress (float _x, float _y, float _w, float _h)
	{
		for (int i = 0; i < Input.touchCount; i++) {
			Touch touch = Input.GetTouch (i);

			if (touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Moved) {
				if (Common.controllerRightHanded) {
					if (checkTouchClick (touch, new Rect (Screen.width * _x, Screen.height * _y, Screen.width * _w, Screen.height * _h))) {
					
						return true;
					}
				} else {
					if (checkTouchClick (touch, new Rect (Screen.width * (1f - _x - _w), Screen.height * _y, Screen.width * _w, Screen.height * _h))) {
					
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the touch with that finger id, or a default-constructed Touch when none matches.
	/// </summary>
	public Touch getTouchByFingerId (int fingerId)
	{
		foreach (Touch t in Input.touches) {
			if (t.fingerId == fingerId) {
				return t;
			}
		}
		return new Touch ();
	}


	public bool checkMouseClick (Rect _rect)
	{
		if (Input.mousePosition.x > _rect.x) {
			if (Input.mousePosition.x < (_rect.x + _rect.width)) {
				if (Input.mousePosition.y > _rect.y) {
					if (Input.mousePosition.y < (_rect.y + _rect.height)) {
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Touch positions are pixels from the bottom-left, and the comparisons are strict, so a point
	/// exactly on an edge counts as outside.
	/// </summary>
	public bool checkTouchClick (Touch _touch, Rect _rect)
	{
		if (_touch.position.x > _rect.x) {
			if (_touch.position.x < (_rect.x + _rect.width)) {
				if (_touch.position.y > _rect.y) {
					if (_touch.position.y < (_rect.y + _rect.height)) {
						return true;
					}
				}
			}
		}
		return false;

	}
}
