/*
 * Runs a three-screen menu in which the player picks a pilot, picks a plane, and paints or
 * upgrades that plane, paying coins for locked items. The string Common.mainMenuState
 * ("pilotSelect", "planeSelect" or "planeEdit") selects the screen. OnGUI draws that screen's
 * controls and switches the state, and Update moves the camera, barn doors and shown model to
 * match it each frame. Purchases and scene loads go to Dialog or ScreenEffectsController as
 * unstarted coroutines, so their bodies run only when those run them. Start calls changePlane,
 * which sets lastAddedPlane before any plane button or setPlaneSkin uses it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Scene controller for the menu; keeps no selection of its own, reading and writing the shared ids
/// in Common every frame.
/// </summary>
public class MainMenu : MonoBehaviour {

	// Barn Doors
	public GameObject leftBarnDoor;
	public GameObject rightBarnDoor;

	// Global GUI Textures
	public Texture2D pilotSelectTex;
	public Texture2D planeSelectTex;
	public Texture2D planeEditTex;
	public Texture2D selectedPaintTex;
	/// <summary>
	/// Indexed by a skill value from Settings.getCharSkill or getPlaneSkill, so each possible value
	/// needs a slot; checkLang relocalizes slots 0 to 4.
	/// </summary>
	public Texture2D[] propertyTextures;
	
	/// <summary>
	/// Arrow and button styles; where an arrow is at the end of its range, OnGUI draws only
	/// normal.background, dimmed, instead of a button.
	/// </summary>
	public GUIStyle backTex;
	public GUIStyle leftTex;
	public GUIStyle rightTex;
	public GUIStyle buyTex;
	public GUIStyle okTex;
	
	/// <summary>
	/// Shown on every screen; pressing it fades out and loads the store scene.
	/// </summary>
	public GUIStyle coinsTex;
	
	// Global Ground
	private Vector3 camTargetPos;
	
	/// <summary>
	/// Panel behind the four skill icons on the pilot and plane screens; propertiesPlaneTex is the
	/// wider panel on the edit screen.
	/// </summary>
	public Texture2D propertiesTex;
	public Texture2D propertiesPlaneTex;
	public GUIStyle editPlaneTex;
	public GUIStyle upgradeBuyTex;
	/// <summary>
	/// One shared style is reused for every text label, so each draw sets fontSize and alignment
	/// first; reordering draws can carry over a previous size or color.
	/// </summary>
	public GUIStyle fontGuiStyle;
	/// <summary>
	/// Upgrade level dots: a row of five per skill, filled up to the current level.
	/// </summary>
	public Texture2D upgradeDotTex;
	public Texture2D upgradeDotEmptyTex;
	public Texture2D lockTex;
		
	// Pilot Select
	public GameObject[] chars;
	
	// Plane Select
	public GameObject planePivot;

	/// <summary>
	/// Newest plane spawned under planePivot; the arrows read its height to wait for it to settle,
	/// and skin changes repaint it.
	/// </summary>
	private GameObject lastAddedPlane;
	/// <summary>
	/// Skin chosen before entering the edit screen, so its back button can restore it when the
	/// player only browsed.
	/// </summary>
	private int lastSelectedPlaneSkinId;
	/// <summary>
	/// Mouse x from the previous frame; its difference from the current x gives the drag rotation
	/// in degrees.
	/// </summary>
	private float prevMousePosx;
	
	// shaking
	private float shakeValue;
	/// <summary>
	/// Legs left in the current shake; zero means no shake is running.
	/// </summary>
	private int shakeCount;
	
	
	void Start () 
	{
		// Starts the look-at point on the selected pilot so the first smoothed frames aim there
		// instead of at the origin.
		camTargetPos = new Vector3(chars[Common.selectedCharId].transform.position.x, chars[Common.selectedCharId].transform.position.y, chars[Common.selectedCharId].transform.position.z);
		// Spawns the first plane so lastAddedPlane is set before OnGUI or setPlaneSkin read it.
		changePlane();
		ScreenEffectsController.instance().fadeIn(0.25f);
	
		
		// Checked first, so the menu still starts when no SoundUtils instance exists.
		if(SoundUtils.instance)
		{
			SoundUtils.instance.setMusicState(SoundUtils.STATE_MENU);
		}
		
		// Runs after changePlane, and only once: later calls would load by names that are already
		// the localized ones.
		checkLang();
	}
	
	
	/// <summary>
	/// For any language but "en", swaps each texture for one with the same name under
	/// "lang/&lt;suffix&gt;/"; with suffix "fr" a texture named "ok" loads from "lang/fr/ok".
	/// Resources.Load returns null when no asset exists at that path, so each localized folder
	/// needs every one of these names.
	/// </summary>
	private void checkLang()
	{
		if(lang.suffix != "en")
		{
			pilotSelectTex = (Texture2D)Resources.Load("lang/"+lang.suffix+"/"+pilotSelectTex.name, typeof(Texture2D));
			planeSelectTex = (Texture2D)Resources.Load("lang/"+lang.suffix+"/"+planeSelectTex.name, typeof(Texture2D));
			planeEditTex = (Texture2D)Resources.Load("lang/"+lang.suffix+"/"+planeEditTex.name, typeof(Texture2D));
			
			propertyTextures[0] = (Texture2D)Resources.Load("lang/"+lang.suffix+"/"+propertyTextures[0].name, typeof(Texture2D));
			propertyTextures[1] = (Texture2D)Resources.Load("lang/"+lang.suffix+"/"+propertyTextures[1].name, typeof(Texture2D));
			propertyTextures[2] = (Texture2D)Resources.Load("lang/"+lang.suffix+"/"+propertyTextures[2].name, typeof(Texture2D));
			propertyTextures[3] = (Texture2D)Resources.Load("lang/"+lang.suffix+"/"+propertyTextures[3].name, typeof(Texture2D));
			propertyTextures[4] = (Texture2D)Resources.Load("lang/"+lang.suffix+"/"+propertyTextures[4].name, typeof(Texture2D));
			
			propertiesTex = (Texture2D)Resources.Load("lang/"+lang.suffix+"/"+propertiesTex.name, typeof(Texture2D));
			propertiesPlaneTex = (Texture2D)Resources.Load("lang/"+lang.suffix+"/"+propertiesPlaneTex.name, typeof(Texture2D));
			
			editPlaneTex.normal.background = (Texture2D)Resources.Load("lang/"+lang.suffix+"/"+editPlaneTex.normal.background.name, typeof(Texture2D));
			editPlaneTex.active.background = (Texture2D)Resources.Load("lang/"+lang.suffix+"/"+editPlaneTex.active.background.name, typeof(Texture2D));
			okTex.normal.background = (Texture2D)Resources.Load("lang/"+lang.suffix+"/"+okTex.normal.background.name, typeof(Texture2D));
			okTex.active.background = (Texture2D)Resources.Load("lang/"+lang.suffix+"/"+okTex.active.background.name, typeof(Texture2D));
			
			selectedPaintTex = (Texture2D)Resources.Load("lang/"+lang.suffix+"/"+selectedPaintTex.name, typeof(Texture2D));			
		}
		
	}
	
	
	
	/// <summary>
	/// Draws the current screen's controls, then the coin button and counter, which appear on all
	/// screens.
	/// </summary>
	void OnGUI()
	{
		
		// dialog check
		GUI.enabled = !Common.dialogActive;
		
		
		
		// start pilot select
		if(Common.mainMenuState == "pilotSelect")
		{
			// HelperFuncs.yetiRectPrecent builds the on-screen rect from the texture, a size
			// fraction, anchors and offsets; the same arguments are repeated wherever a control
			// and its label must line up.
			GUI.DrawTexture(HelperFuncs.yetiRectPrecent(pilotSelectTex, 0.4f, "center", "top", 0.0f, 0.0f), pilotSelectTex);
		
			if(GUI.Button(HelperFuncs.yetiRectPrecent(backTex.normal.background, 0.1f, "left", "top", 0.0f, 0.01f), string.Empty, backTex))
			{
				if(!ScreenEffectsController.activated())
				{
					// onStartMenu() only creates the coroutine here; the start_menu scene loads
					// when the fade runs it.
					ScreenEffectsController.instance().fadeOut(0.25f, onStartMenu());
				}
			}
		
			// left char
			if(Common.selectedCharId == 0)
			{
				// At index 0 the left arrow is drawn at half alpha as a plain texture, so it
				// cannot be clicked.
				GUI.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
				GUI.DrawTexture(HelperFuncs.yetiRectPrecent(leftTex.normal.background, 0.1f, "left", "bottom", 0.0f, -0.01f), leftTex.normal.background);
			}else{
				if(GUI.Button(HelperFuncs.yetiRectPrecent(leftTex.normal.background, 0.1f, "left", "bottom", 0.0f, -0.01f), string.Empty, leftTex))
				{
					// Ids run 0 to 4; the Max and the end check above both keep the id at 0 or
					// above.
					Common.selectedCharId = Mathf.Max(0, Common.selectedCharId-1);
				}
			}
			
			// GUI.color stays in effect for later draws, so it is reset to opaque after each
			// dimmed draw.
			GUI.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			
			// right char
			if(Common.selectedCharId == 4)
			{
				GUI.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
				GUI.DrawTexture(HelperFuncs.yetiRectPrecent(rightTex.normal.background, 0.1f, "left", "bottom", 0.39f, -0.01f), rightTex.normal.background);
			}
			else
			{
				if(GUI.Button(HelperFuncs.yetiRectPrecent(rightTex.normal.background, 0.1f, "left", "bottom", 0.39f, -0.01f), string.Empty, rightTex))
				{
					Common.selectedCharId = Mathf.Min(4, Common.selectedCharId+1);
				}
			}
			
			GUI.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			
			// A locked pilot shows a lock, a dimmed non-clickable OK and a buy button, so a locked
			// pilot can never be confirmed.
			if(GameData.getCharLocked(Common.selectedCharId))
			{
				
				GUI.DrawTexture(HelperFuncs.yetiRectPrecent(lockTex, 0.1f, "left", "bottom", 0.2f, -0.15f), lockTex);
				
				GUI.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
				GUI.DrawTexture(HelperFuncs.yetiRectPrecent(okTex.normal.background, 0.2f, "right", "bottom", -0.02f, -0.01f), okTex.normal.background);
				GUI.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
				
				if(GUI.Button(HelperFuncs.yetiRectPrecent(buyTex.normal.background, 0.27f, "left", "bottom", 0.11f, -0.01f), string.Empty, buyTex))
				{
					// Coins are compared with the price before the dialog opens; onBuyChar charges
					// the price later without checking again.
					if(GameData.getStatusValue("coins") >= Settings.getCharPrice(Common.selectedCharId))
					{
						Dialog.instance().show(0.15f, lang.getText("buyChar"), onBuyChar());
					}else
					{
						Dialog.instance().show(0.15f, lang.getText("notEnoughCoin"), null);
					}
				}
				
				// Font size scales with screen width; at 1280 pixels 0.04 gives 51 after the int
				// cast.
				fontGuiStyle.fontSize = (int)(Screen.width*0.04f);
				fontGuiStyle.alignment = TextAnchor.MiddleRight;
				GuiHelper.outlinedLabel(buyTex.normal.background, 0.27f, "left", "bottom", 0.09f, -0.01f, 0.001f, 0.001f, fontGuiStyle, new Color(0.0f, 0.2f, 0.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), Settings.getCharPrice(Common.selectedCharId).ToString());
			}else
			{
			
				if(GUI.Button(HelperFuncs.yetiRectPrecent(okTex.normal.background, 0.2f, "right", "bottom", -0.02f, -0.01f), string.Empty, okTex))
				{
					if(!ScreenEffectsController.activated())
					{
						// The chosen pilot is saved only on OK, so browsing the arrows alone does
						// not change the saved pilot.
						GameData.setStatusValue("char", Common.selectedCharId, "equal");
						Common.mainMenuState = "planeSelect";
					}
				}
			}						
			
			// props
			GUI.DrawTexture(HelperFuncs.yetiRectPrecent(propertiesTex, 0.2f, "right", "center", -0.02f, 0.0f), propertiesTex);
			
			// Draws one icon per skill, 0 to 3, choosing the texture by that skill's value for
			// this pilot; rows are 0.075 apart.
			GUI.DrawTexture(HelperFuncs.yetiRectPrecent(propertyTextures[Settings.getCharSkill(Common.selectedCharId, 0, "value")], 0.1f, "right", "center", -0.07f, -0.095f), propertyTextures[Settings.getCharSkill(Common.selectedCharId, 0, "value")]);
			GUI.DrawTexture(HelperFuncs.yetiRectPrecent(propertyTextures[Settings.getCharSkill(Common.selectedCharId, 1, "value")], 0.1f, "right", "center", -0.07f, -0.020f), propertyTextures[Settings.getCharSkill(Common.selectedCharId, 1, "value")]);
			GUI.DrawTexture(HelperFuncs.yetiRectPrecent(propertyTextures[Settings.getCharSkill(Common.selectedCharId, 2, "value")], 0.1f, "right", "center", -0.07f, 0.055f), propertyTextures[Settings.getCharSkill(Common.selectedCharId, 2, "value")]);
			GUI.DrawTexture(HelperFuncs.yetiRectPrecent(propertyTextures[Settings.getCharSkill(Common.selectedCharId, 3, "value")], 0.1f, "right", "center", -0.07f, 0.13f), propertyTextures[Settings.getCharSkill(Common.selectedCharId, 3, "value")]);
			
		}
		else
		if(Common.mainMenuState == "planeSelect")
		{
			GUI.DrawTexture(HelperFuncs.yetiRectPrecent(planeSelectTex, 0.4f, "center", "top", 0.0f, 0.0f), planeSelectTex);
			if(GUI.Button(HelperFuncs.yetiRectPrecent(backTex.normal.background, 0.1f, "left", "top", 0.0f, 0.01f), string.Empty, backTex))
			{
				if(!ScreenEffectsController.activated())
				{
					// Going back keeps the current plane model; Update swings the camera back to
					// the pilot.
					Common.mainMenuState = "pilotSelect";
				}
			}
			
			// left plane
			if(Common.selectedPlaneId == 0)
			{
				GUI.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
				GUI.DrawTexture(HelperFuncs.yetiRectPrecent(leftTex.normal.background, 0.1f, "center", "bottom", -0.195f, -0.01f), leftTex.normal.background);
			}else{
				if(GUI.Button(HelperFuncs.yetiRectPrecent(leftTex.normal.background, 0.1f, "center", "bottom", -0.195f, -0.01f), string.Empty, leftTex))
				{
					// A new plane spawns at local height 5; the arrows are ignored until the last
					// one has dropped below 2.
					if(Common.selectedPlaneId > 0 && lastAddedPlane.transform.localPosition.y<2.0f)
					{
						Common.selectedPlaneId = Mathf.Max(0, Common.selectedPlaneId-1);
						// Each plane starts on skin 0, since skin ids are per plane and the old id
						// may not exist on the new one.
						Common.setSelectedPlaneSkinId(0, "equal");
						// Spawns the new plane; earlier planes are only flagged by
						// destroyPrevPlanes.
						changePlane();
					
					}
				}
			}
			
			GUI.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			
			// right plane
			if(Common.selectedPlaneId == 4)
			{
				GUI.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
				GUI.DrawTexture(HelperFuncs.yetiRectPrecent(rightTex.normal.background, 0.1f, "center", "bottom", 0.195f, -0.01f), rightTex.normal.background);
			}
			else
			{
				if(GUI.Button(HelperFuncs.yetiRectPrecent(rightTex.normal.background, 0.1f, "center", "bottom", 0.195f, -0.01f), string.Empty, rightTex))
				{
					if(Common.selectedPlaneId < 4 && lastAddedPlane.transform.localPosition.y<2.0f)
					{
						Common.selectedPlaneId = Mathf.Min(4, Common.selectedPlaneId+1);
						Common.setSelectedPlaneSkinId(0, "equal");
						changePlane();
					}
				}
			}
			
			GUI.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			
			// Same locked layout as the pilot screen: lock, dimmed OK and a buy button with the
			// price.
			if(GameData.getPlaneLocked(Common.selectedPlaneId))
			{
				
				GUI.DrawTexture(HelperFuncs.yetiRectPrecent(lockTex, 0.1f, "center", "center", 0.0f, 0.1f), lockTex);
				
				GUI.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
				GUI.DrawTexture(HelperFuncs.yetiRectPrecent(okTex.normal.background, 0.2f, "right", "bottom", -0.02f, -0.01f), okTex.normal.background);
				GUI.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
				
				if(GUI.Button(HelperFuncs.yetiRectPrecent(buyTex.normal.background, 0.27f, "center", "bottom", 0.0f, -0.01f), string.Empty, buyTex))
				{
					if(GameData.getStatusValue("coins") >= Settings.getPlanePrice(Common.selectedPlaneId))
					{
						Dialog.instance().show(0.15f, lang.getText("buyPlane"), onBuyPlane());
					}else
					{
						Dialog.instance().show(0.15f, lang.getText("notEnoughCoin"), null);
					}
				}
				
				fontGuiStyle.fontSize = (int)(Screen.width*0.04f);
				fontGuiStyle.alignment = TextAnchor.MiddleRight;
				GuiHelper.outlinedLabel(buyTex.normal.background, 0.27f, "center", "bottom", -0.02f, -0.01f, 0.001f, 0.001f, fontGuiStyle, new Color(0.0f, 0.2f, 0.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), Settings.getPlanePrice(Common.selectedPlaneId).ToString());
				
				
			}else
			{
			
				if(GUI.Button(HelperFuncs.yetiRectPrecent(editPlaneTex.normal.background, 0.27f, "center", "bottom", 0.0f, -0.01f), string.Empty, editPlaneTex))
				{
					// Plane and skin are saved before editing, so the edit screen starts from the
					// saved choice.
					GameData.setStatusValue("plane", Common.selectedPlaneId, "equal");
					GameData.setStatusValue("skin", Common.getSelectedPlaneSkinId(), "equal");
					
					// Remembered so the edit screen's back button can undo skin browsing.
					lastSelectedPlaneSkinId = Common.getSelectedPlaneSkinId();
					Common.mainMenuState = "planeEdit";
				}
				if(GUI.Button(HelperFuncs.yetiRectPrecent(okTex.normal.background, 0.2f, "right", "bottom", -0.02f, -0.01f), string.Empty, okTex))
				{
					if(!ScreenEffectsController.activated())
					{
						GameData.setStatusValue("plane", Common.selectedPlaneId, "equal");
						GameData.setStatusValue("skin", Common.getSelectedPlaneSkinId(), "equal");
					
						// Saves the choice, then fades out; onSelectLevel loads level_menu_3d when
						// the fade runs it.
						ScreenEffectsController.instance().fadeOut(0.25f, onSelectLevel());
					}
				}
				
			}
			
			// props
			GUI.DrawTexture(HelperFuncs.yetiRectPrecent(propertiesTex, 0.2f, "right", "center", -0.02f, 0.0f), propertiesTex);
			
			// Same four skill icons as the pilot screen, taken from the plane's base values in
			// Settings.
			GUI.DrawTexture(HelperFuncs.yetiRectPrecent(propertyTextures[Settings.getPlaneSkill(Common.selectedPlaneId, 0, "value")], 0.1f, "right", "center", -0.07f, -0.095f), propertyTextures[Settings.getPlaneSkill(Common.selectedPlaneId, 0, "value")]);
			GUI.DrawTexture(HelperFuncs.yetiRectPrecent(propertyTextures[Settings.getPlaneSkill(Common.selectedPlaneId, 1, "value")], 0.1f, "right", "center", -0.07f, -0.020f), propertyTextures[Settings.getPlaneSkill(Common.selectedPlaneId, 1, "value")]);
			GUI.DrawTexture(HelperFuncs.yetiRectPrecent(propertyTextures[Settings.getPlaneSkill(Common.selectedPlaneId, 2, "value")], 0.1f, "right", "center", -0.07f, 0.055f), propertyTextures[Settings.getPlaneSkill(Common.selectedPlaneId, 2, "value")]);
			GUI.DrawTexture(HelperFuncs.yetiRectPrecent(propertyTextures[Settings.getPlaneSkill(Common.selectedPlaneId, 3, "value")], 0.1f, "right", "center", -0.07f, 0.13f), propertyTextures[Settings.getPlaneSkill(Common.selectedPlaneId, 3, "value")]);
		}
		else
		if(Common.mainMenuState == "planeEdit")
		{
			GUI.DrawTexture(HelperFuncs.yetiRectPrecent(planeSelectTex, 0.4f, "center", "top", 0.0f, 0.0f), planeEditTex);
			if(GUI.Button(HelperFuncs.yetiRectPrecent(backTex.normal.background, 0.1f, "left", "top", 0.0f, 0.01f), string.Empty, backTex))
			{
				// Back puts the skin on entry back on the model and in Common; GameData keeps the
				// skin saved on entry.
				setPlaneSkin(lastSelectedPlaneSkinId, "equal");
				Common.mainMenuState = "planeSelect";
			}
			
			// left skin
			if(Common.getSelectedPlaneSkinId() == 0)
			{
				GUI.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
				GUI.DrawTexture(HelperFuncs.yetiRectPrecent(leftTex.normal.background, 0.1f, "left", "bottom", 0.0f, -0.01f), leftTex.normal.background);
			}else{
				if(GUI.Button(HelperFuncs.yetiRectPrecent(leftTex.normal.background, 0.1f, "left", "bottom", 0.0f, -0.01f), string.Empty, leftTex))
				{
					// Steps one skin back; the arrow is dimmed at skin 0, so this runs only from 1
					// or above.
					setPlaneSkin(1, "prev");
				}
			}
			
			GUI.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			
			// right skin
			if(Common.getSelectedPlaneSkinId() == Settings.getPlaneSkinCount(Common.selectedPlaneId)-1)
			{
				GUI.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
				GUI.DrawTexture(HelperFuncs.yetiRectPrecent(rightTex.normal.background, 0.1f, "left", "bottom", 0.39f, -0.01f), rightTex.normal.background);
			}
			else
			{
				if(GUI.Button(HelperFuncs.yetiRectPrecent(rightTex.normal.background, 0.1f, "left", "bottom", 0.39f, -0.01f), string.Empty, rightTex))
				{
					setPlaneSkin(1, "next");
				}
			}
			
			GUI.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			
			// A locked skin can be bought here but not confirmed with OK.
			if(GameData.getPlaneSkinLocked(Common.selectedPlaneId, Common.getSelectedPlaneSkinId()))
			{
				
				GUI.DrawTexture(HelperFuncs.yetiRectPrecent(lockTex, 0.1f, "left", "bottom", 0.2f, -0.16f), lockTex);
				
				GUI.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
				GUI.DrawTexture(HelperFuncs.yetiRectPrecent(okTex.normal.background, 0.2f, "right", "bottom", -0.02f, -0.01f), okTex.normal.background);
				GUI.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
				
				if(GUI.Button(HelperFuncs.yetiRectPrecent(buyTex.normal.background, 0.27f, "left", "bottom", 0.11f, -0.01f), string.Empty, buyTex))
				{
					if(GameData.getStatusValue("coins") >= Settings.getPlaneSkinPrice(Common.selectedPlaneId, Common.getSelectedPlaneSkinId()))
					{
						Dialog.instance().show(0.15f, lang.getText("buyPlaneSkin"), onBuyPlaneSkin());
					}else
					{
						Dialog.instance().show(0.15f, lang.getText("notEnoughCoin"), null);
					}
				}
				
				fontGuiStyle.fontSize = (int)(Screen.width*0.04f);
				fontGuiStyle.alignment = TextAnchor.MiddleRight;
				GuiHelper.outlinedLabel(buyTex.normal.background, 0.27f, "left", "bottom", 0.09f, -0.01f, 0.001f, 0.001f, fontGuiStyle, new Color(0.0f, 0.2f, 0.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), Settings.getPlaneSkinPrice(Common.selectedPlaneId, Common.getSelectedPlaneSkinId()).ToString());
				
				
			}else
			{
				// Unlocked skins show the selected-paint marker where a locked skin would show its
				// buy button.
				GUI.DrawTexture(HelperFuncs.yetiRectPrecent(selectedPaintTex, 0.27f, "left", "bottom", 0.11f, -0.02f), selectedPaintTex);
				if(GUI.Button(HelperFuncs.yetiRectPrecent(okTex.normal.background, 0.2f, "right", "bottom", -0.02f, -0.01f), string.Empty, okTex))
				{
					if(!ScreenEffectsController.activated())
					{
						// Only the skin is saved here; the plane id was saved on entering this
						// screen.
						GameData.setStatusValue("skin", Common.getSelectedPlaneSkinId(), "equal");
						Common.mainMenuState = "planeSelect";
					}
				}
				
			}
			
			// props
			GUI.DrawTexture(HelperFuncs.yetiRectPrecent(propertiesPlaneTex, 0.38f, "right", "center", -0.02f, 0.0f), propertiesPlaneTex);
			
			int tempSkill;
			// One row per skill, k 0 to 3, each with five dots, a buy button while under level 5,
			// a caption and a price.
			for(int k=0; k<4; k++)
			{
				// Reads the bought upgrade level for this plane, keyed by the skill's XML tag from
				// Settings.
				tempSkill = GameData.getPlaneSkillValue(Common.selectedPlaneId, Settings.getSkillXMLTag(k));
				for(int x=0; x<5; x++)
				{
					// Dot x is filled when the level exceeds x, so level 3 fills dots 0, 1 and 2.
					GUI.DrawTexture(HelperFuncs.yetiRectPrecent(upgradeDotEmptyTex, 0.035f, "right", "center", -0.34f + x*0.04f, -0.09f + k*0.075f), (tempSkill>x) ? upgradeDotTex : upgradeDotEmptyTex);
				}
				
				// Level 5 is the top, so the buy button and its price are hidden there.
				if(tempSkill < 5)
				{
					if(GUI.Button(HelperFuncs.yetiRectPrecent(upgradeBuyTex.normal.background, 0.12f, "right", "center", -0.04f, -0.1f + k*0.075f), string.Empty, upgradeBuyTex))
					{
						// The next level costs (level+1)*250, so going from level 3 to 4 costs
						// 1000.
						if(GameData.getStatusValue("coins") >= (tempSkill+1)*250)
						{
							// k and tempSkill are passed as arguments, so the coroutine keeps this
							// row's values even though it runs later.
							Dialog.instance().show(0.15f, lang.getText("buyUpgrade"), onBuyUpgrade(k, tempSkill));
						}else
						{
							Dialog.instance().show(0.15f, lang.getText("notEnoughCoin"), null);
						}
					}
				}
				
				fontGuiStyle.fontSize = (int)(Screen.width*0.015f);
				fontGuiStyle.alignment = TextAnchor.UpperLeft;
				// Sets the text color to black for the captions; fontGuiStyle keeps that color
				// afterward.
				fontGuiStyle.normal.textColor = new Color(0.0f, 0.0f, 0.0f, 1.0f);
				// Caption keys are editPlaneText1 to editPlaneText4, one per skill row.
				GUI.TextArea(HelperFuncs.yetiRectPrecent(upgradeBuyTex.normal.background, 0.12f, "right", "center", -0.255f, -0.102f + k*0.075f), lang.getText("editPlaneText"+(k+1)), fontGuiStyle);
				
				if(tempSkill < 5)
				{
					fontGuiStyle.fontSize = (int)(Screen.width*0.025f);
					fontGuiStyle.alignment = TextAnchor.MiddleRight;
					GuiHelper.outlinedLabel(upgradeBuyTex.normal.background, 0.12f, "right", "center", -0.05f, -0.101f + k*0.075f, 0.001f, 0.001f, fontGuiStyle, new Color(0.0f, 0.2f, 0.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), ((tempSkill+1)*250).ToString());
				}
			}
			
		}
		
		
		// coins
		if(GUI.Button(HelperFuncs.yetiRectPrecent(coinsTex.normal.background, 0.28f, "right", "top", 0.0f, 0.0f), string.Empty, coinsTex))
		{
			// Skipped while a screen effect is active, so a second tap cannot start another fade.
			if(!ScreenEffectsController.activated())
			{
				ScreenEffectsController.instance().fadeOut(0.25f, onStore());
			}
		}
		
		fontGuiStyle.fontSize = (int)(Screen.width*0.03f);
		fontGuiStyle.alignment = TextAnchor.MiddleRight;
		// The counter reads GameData on every OnGUI call, so a purchase shows up as soon as it is
		// charged.
		GuiHelper.outlinedLabel(coinsTex.normal.background, 0.28f, "right", "top", -0.07f, 0.007f, 0.001f, 0.001f, fontGuiStyle, new Color(0.2f, 0.0f, 0.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), GameData.getStatusValue("coins").ToString());
		
	}
	
	public IEnumerator onBuyCoinsConfirmed()
	{
		GameData.setStatusValue("coins", 10000, "add");
		yield return null;
	}
	
	/// <summary>
	/// Runs only when Dialog runs it, reading Common.selectedCharId at that moment, not when the
	/// button was pressed. It unlocks the pilot, subtracts its Settings price, sends an event
	/// through FBManager and plays the cash sound.
	/// </summary>
	public IEnumerator onBuyChar()
	{
		GameData.buyChar(Common.selectedCharId);
		GameData.setStatusValue("coins", Settings.getCharPrice(Common.selectedCharId), "substract");
		FBManager.instance.sendCharEvent(Common.selectedCharId);
		SoundFX.instance.cash.Play();
		yield return null;	
	}
	
	/// <summary>
	/// Same steps as onBuyChar for the selected plane, using the plane price.
	/// </summary>
	public IEnumerator onBuyPlane()
	{
		GameData.buyPlane(Common.selectedPlaneId);
		GameData.setStatusValue("coins", Settings.getPlanePrice(Common.selectedPlaneId), "substract");
		FBManager.instance.sendPlaneEvent(Common.selectedPlaneId);
		SoundFX.instance.cash.Play();
		yield return null;	
	}
	
	/// <summary>
	/// Same steps for the selected plane and skin, charging that skin's price.
	/// </summary>
	public IEnumerator onBuyPlaneSkin()
	{
		GameData.buyPlaneSkin(Common.selectedPlaneId, Common.getSelectedPlaneSkinId());
		GameData.setStatusValue("coins", Settings.getPlaneSkinPrice(Common.selectedPlaneId, Common.getSelectedPlaneSkinId()), "substract");
		FBManager.instance.sendPlaneSkinEvent(Common.selectedPlaneId, Common.getSelectedPlaneSkinId());
		SoundFX.instance.cash.Play();
		yield return null;	
	}
	
	
	/// <summary>
	/// Raises the skill by one and charges (_skillLevel+1)*250, the same formula as the displayed
	/// price.
	/// </summary>
	public IEnumerator onBuyUpgrade(int _skill, int _skillLevel)
	{
		// Adds one level to the skill named by Settings.getSkillXMLTag(_skill) on the selected
		// plane.
		GameData.setPlaneSkillValue(Common.selectedPlaneId, Settings.getSkillXMLTag(_skill), 1, "add");
		GameData.setStatusValue("coins", (_skillLevel+1)*250, "substract");
		FBManager.instance.sendPlaneUpgradeEvent(Common.selectedPlaneId, _skill, Settings.getPlaneSkill(Common.selectedPlaneId, _skill, "value"));
		SoundFX.instance.cash.Play();
		yield return null;	
	}
	
	
	/// <summary>
	/// Loads the scene named here when ScreenEffectsController runs the coroutine after its fade.
	/// </summary>
	public IEnumerator onSelectLevel() {
		Application.LoadLevel("level_menu_3d");
		
		
        yield return null;
    }
	
	/// <summary>
	/// Leads back to the start_menu scene; run from the pilot screen's back button after its fade.
	/// </summary>
	public IEnumerator onStartMenu() {
	
		Application.LoadLevel("start_menu");	
		
		
        yield return null;
    }
	
	/// <summary>
	/// Started by the coin button on every screen.
	/// </summary>
	public IEnumerator onStore() {
		Application.LoadLevel("store_menu");
		
		
        yield return null;
    }
	
	
	/// <summary>
	/// Moves the camera, doors and shown model for the current state each frame, then steps any
	/// running shake.
	/// </summary>
	void Update()
	{
		
		if(Common.mainMenuState == "pilotSelect")
		{	
			// Entering the pilot screen clears any running shake, leaving this object at whatever
			// height it had reached.
			shakeCount = 0;
			shakeValue = 0.0f;
			
			// Camera sits 0.4 left of and 1 in front of the selected pilot, at a fixed height of
			// 0.3.
			Vector3 tempCamPosition = chars[Common.selectedCharId].transform.position;
			tempCamPosition.x -= 0.4f;
			tempCamPosition.y = 0.3f;
			tempCamPosition.z += 1.0f;
		
			
			// The look point takes the camera's x and y and the pilot's z, so the camera looks
			// straight along -z, 1 unit short of the pilot.
			Vector3 tempCamTargetPos = chars[Common.selectedCharId].transform.position;
			tempCamTargetPos.x = tempCamPosition.x;
			tempCamTargetPos.y = tempCamPosition.y;
			
			// Each axis is moved toward its target by HelperFuncs.smoothClose with deltaTime, so
			// switching pilots pans the camera instead of cutting.
			Camera.main.transform.localPosition = new Vector3(HelperFuncs.smoothClose(Camera.main.transform.localPosition.x, tempCamPosition.x, Time.deltaTime, 3, 0.0f), HelperFuncs.smoothClose(Camera.main.transform.localPosition.y, tempCamPosition.y, Time.deltaTime, 3, 0.0f), HelperFuncs.smoothClose(Camera.main.transform.localPosition.z, tempCamPosition.z, Time.deltaTime, 3.0f, 0.0f));	
		
			
			camTargetPos = new Vector3(HelperFuncs.smoothClose(camTargetPos.x, tempCamTargetPos.x, Time.deltaTime, 3, 0.0f), HelperFuncs.smoothClose(camTargetPos.y, tempCamTargetPos.y, Time.deltaTime, 3, 0.0f), HelperFuncs.smoothClose(camTargetPos.z, tempCamTargetPos.z, Time.deltaTime, 3, 0.0f));	
			Camera.main.transform.LookAt(camTargetPos);
		
			
			// On this screen both doors head toward (90, 90).
			leftBarnDoor.transform.localEulerAngles = new Vector3(HelperFuncs.smoothClose(leftBarnDoor.transform.localEulerAngles.x, 90.0f, Time.deltaTime, 3, 0.001f), HelperFuncs.smoothClose(leftBarnDoor.transform.localEulerAngles.y, 90.0f, Time.deltaTime, 3, 0.001f), 0.0f);	
			
			rightBarnDoor.transform.localEulerAngles = new Vector3(HelperFuncs.smoothClose(rightBarnDoor.transform.localEulerAngles.x, 90.0f, Time.deltaTime, 3, 0.001f), HelperFuncs.smoothClose(rightBarnDoor.transform.localEulerAngles.y, 90.0f, Time.deltaTime, 3, 0.001f), 0.0f);
			
			
			if(Input.GetMouseButtonDown(0))
			{
				// Recording the press position makes the first drag frame start from a delta of
				// about zero.
				prevMousePosx = Input.mousePosition.x;
			}
			
			if(Input.GetMouseButton(0))
			{
				// Dragging 10 pixels right gives a delta of -10, turning the pilot -10 degrees
				// about the world up axis.
				chars[Common.selectedCharId].transform.Rotate(Vector3.up, prevMousePosx-Input.mousePosition.x);
				prevMousePosx = Input.mousePosition.x;
			}
			
		}
		else
		if(Common.mainMenuState == "planeSelect")
		{
			// Fixed camera for the plane screen; the look point is 1 below and 5 behind it, at
			// (1.6, 1.5, 1.7).
			Vector3 tempCamPosition = new Vector3(1.6f, 2.5f, 6.7f);
			Vector3 tempCamTargetPos = tempCamPosition;
			tempCamTargetPos.x = tempCamPosition.x;
			tempCamTargetPos.y = tempCamPosition.y-1.0f;
			tempCamTargetPos.z = tempCamPosition.z-5.0f;
		
			
			Camera.main.transform.localPosition = new Vector3(HelperFuncs.smoothClose(Camera.main.transform.localPosition.x, tempCamPosition.x, Time.deltaTime, 3, 0.0f), HelperFuncs.smoothClose(Camera.main.transform.localPosition.y, tempCamPosition.y, Time.deltaTime, 3, 0.0f), HelperFuncs.smoothClose(Camera.main.transform.localPosition.z, tempCamPosition.z, Time.deltaTime, 3.0f, 0.0f));	
		
			
			camTargetPos = new Vector3(HelperFuncs.smoothClose(camTargetPos.x, tempCamTargetPos.x, Time.deltaTime, 3, 0.0f), HelperFuncs.smoothClose(camTargetPos.y, tempCamTargetPos.y, Time.deltaTime, 3, 0.0f), HelperFuncs.smoothClose(camTargetPos.z, tempCamTargetPos.z, Time.deltaTime, 3, 0.0f));	
			Camera.main.transform.LookAt(camTargetPos);
		
			
			// On this screen the left door heads to a yaw of 210 and the right to 0.
			leftBarnDoor.transform.localEulerAngles = new Vector3(HelperFuncs.smoothClose(leftBarnDoor.transform.localEulerAngles.x, 90.0f, Time.deltaTime, 3, 0.001f), HelperFuncs.smoothClose(leftBarnDoor.transform.localEulerAngles.y, 210.0f, Time.deltaTime, 3, 0.001f), 0.0f);	
			
			rightBarnDoor.transform.localEulerAngles = new Vector3(HelperFuncs.smoothClose(rightBarnDoor.transform.localEulerAngles.x, 90.0f, Time.deltaTime, 3, 0.001f), HelperFuncs.smoothClose(rightBarnDoor.transform.localEulerAngles.y, 0.0f, Time.deltaTime, 3, 0.001f), 0.0f);
			
			
			if(Input.GetMouseButtonDown(0))
			{
				prevMousePosx = Input.mousePosition.x;
			}
			
			if(Input.GetMouseButton(0))
			{
				planePivot.transform.Rotate(Vector3.up, prevMousePosx-Input.mousePosition.x);
				prevMousePosx = Input.mousePosition.x;
			}else
			{
				// With no drag the plane turntable spins by itself at 60 degrees per second.
				planePivot.transform.Rotate(Vector3.up, 60.0f*Time.deltaTime);
			}
			
		}else
		if(Common.mainMenuState == "planeEdit")
		{
			Vector3 tempCamPosition = new Vector3(1.6f, 2.5f, 6.7f);
			Vector3 tempCamTargetPos = tempCamPosition;
			// The look point moves 2 units to -x, to (-0.4, 1.5, 1.7), so the plane sits
			// off-centre, beside the upgrade panel.
			tempCamTargetPos.x = tempCamPosition.x-2.0f;
			tempCamTargetPos.y = tempCamPosition.y-1.0f;
			tempCamTargetPos.z = tempCamPosition.z-5.0f;
			
			Camera.main.transform.localPosition = new Vector3(HelperFuncs.smoothClose(Camera.main.transform.localPosition.x, tempCamPosition.x, Time.deltaTime, 3, 0.0f), HelperFuncs.smoothClose(Camera.main.transform.localPosition.y, tempCamPosition.y, Time.deltaTime, 3, 0.0f), HelperFuncs.smoothClose(Camera.main.transform.localPosition.z, tempCamPosition.z, Time.deltaTime, 3.0f, 0.0f));	
		
			
			camTargetPos = new Vector3(HelperFuncs.smoothClose(camTargetPos.x, tempCamTargetPos.x, Time.deltaTime, 3, 0.0f), HelperFuncs.smoothClose(camTargetPos.y, tempCamTargetPos.y, Time.deltaTime, 3, 0.0f), HelperFuncs.smoothClose(camTargetPos.z, tempCamTargetPos.z, Time.deltaTime, 3, 0.0f));	
			Camera.main.transform.LookAt(camTargetPos);	
			
			leftBarnDoor.transform.localEulerAngles = new Vector3(HelperFuncs.smoothClose(leftBarnDoor.transform.localEulerAngles.x, 90.0f, Time.deltaTime, 3, 0.001f), HelperFuncs.smoothClose(leftBarnDoor.transform.localEulerAngles.y, 210.0f, Time.deltaTime, 3, 0.001f), 0.0f);	
			
			rightBarnDoor.transform.localEulerAngles = new Vector3(HelperFuncs.smoothClose(rightBarnDoor.transform.localEulerAngles.x, 90.0f, Time.deltaTime, 3, 0.001f), HelperFuncs.smoothClose(rightBarnDoor.transform.localEulerAngles.y, 0.0f, Time.deltaTime, 3, 0.001f), 0.0f);
			
			
			if(Input.GetMouseButtonDown(0))
			{
				prevMousePosx = Input.mousePosition.x;
			}
			
			if(Input.GetMouseButton(0))
			{
				planePivot.transform.Rotate(Vector3.up, prevMousePosx-Input.mousePosition.x);
				prevMousePosx = Input.mousePosition.x;
			}else
			{
				// Spins at half the plane screen's speed while editing.
				planePivot.transform.Rotate(Vector3.up, 30.0f*Time.deltaTime);
			}
			
		}
		
		
		// Runs in every state; it does nothing while shakeCount is zero.
		shake();
		
	}
	
	
	/// <summary>
	/// Loads the prefab for the current plane id (id 2 gives "planePrefabs/plane2Prefab") and
	/// parents it to planePivot 5 units up. It starts tilted at a random yaw, with a box collider,
	/// a drag-free Rigidbody and a MenuPhysxPlane pointing back here.
	/// </summary>
	private void changePlane()
	{
		lastAddedPlane = Instantiate(Resources.Load("planePrefabs/plane"+Common.selectedPlaneId+"Prefab", typeof(GameObject))) as GameObject;
		lastAddedPlane.transform.parent = planePivot.transform;
		lastAddedPlane.transform.localPosition = new Vector3(0.0f, 5.0f, 0.0f);
		lastAddedPlane.transform.localEulerAngles = new Vector3(250.0f, Random.Range(0, 360), 10);
		// Root and every direct child get the same material set, one material per entry of the
		// skin's list.
		lastAddedPlane.renderer.materials = getPlaneMaterials(Common.selectedPlaneId, Common.getSelectedPlaneSkinId());
		
		for(int k=0; k<lastAddedPlane.transform.childCount; k++)
		{
			lastAddedPlane.transform.GetChild(k).renderer.materials = getPlaneMaterials(Common.selectedPlaneId, Common.getSelectedPlaneSkinId());
		}
		
		
		BoxCollider tempCollider = lastAddedPlane.AddComponent<BoxCollider>();
		Rigidbody tempRigidbody = lastAddedPlane.AddComponent<Rigidbody>();
		tempRigidbody.angularDrag = 0.0f;
		tempRigidbody.drag = 0.0f;
		MenuPhysxPlane tempPhysxPlane = lastAddedPlane.AddComponent<MenuPhysxPlane>();
		tempPhysxPlane.menuController = this;
		
		// Earlier planes under the pivot get checkCollision set; the new one is passed in so it is
		// left unflagged.
		destroyPrevPlanes(lastAddedPlane);
		
	}
	
	/// <summary>
	/// "next" and "prev" step the skin id by i through Common; any other _type sets it to i. The
	/// root and children are then repainted. OnGUI dims the arrows at 0 and count-1, keeping the
	/// steps in range.
	/// </summary>
	public void setPlaneSkin(int i, string _type="equal")
	{
		if(_type == "next")
		{
			if(Common.getSelectedPlaneSkinId() <= Settings.getPlaneSkinCount(Common.selectedPlaneId))
			{
				Common.setSelectedPlaneSkinId(i, "next");
				lastAddedPlane.renderer.materials = getPlaneMaterials(Common.selectedPlaneId, Common.getSelectedPlaneSkinId());
			}
		}else
		if(_type == "prev")
		{
			if(Common.getSelectedPlaneSkinId() >= 0)
			{
				Common.setSelectedPlaneSkinId(i, "prev");
				lastAddedPlane.renderer.materials = getPlaneMaterials(Common.selectedPlaneId, Common.getSelectedPlaneSkinId());
			}
		}else
		{
			Common.setSelectedPlaneSkinId(i, "equal");
			lastAddedPlane.renderer.materials = getPlaneMaterials(Common.selectedPlaneId, Common.getSelectedPlaneSkinId());
		}
		
		// Child meshes take the same skin as the root, as in changePlane.
		for(int k=0; k<lastAddedPlane.transform.childCount; k++)
		{
			lastAddedPlane.transform.GetChild(k).renderer.materials = getPlaneMaterials(Common.selectedPlaneId, Common.getSelectedPlaneSkinId());
		}
	}
	
	
	private void destroyPrevPlanes(GameObject _exceptThisObj)
	{
		// Looks only at direct children of planePivot, and expects each one other than the new
		// plane to carry a MenuPhysxPlane.
		foreach(Transform child in planePivot.transform)
        {
            GameObject tempObj = child.gameObject;
            if(tempObj != _exceptThisObj)
			{
				MenuPhysxPlane tempMenuPhysxPlane = tempObj.GetComponent<MenuPhysxPlane>();
				tempMenuPhysxPlane.checkCollision = true;
			}
        }		
	}
	
	/// <summary>
	/// A new shake is ignored while one is running, so shakes never stack or restart mid-way.
	/// </summary>
	public void startShake(float _amount, int _count)
	{
		if(shakeCount>0)
		{
			return;
		}
		
		shakeValue = _amount;
		shakeCount = _count;
	}
	
	/// <summary>
	/// Moves this object's local y toward shakeValue; x and z are forced to 0. Each exact arrival
	/// flips and halves the target. startShake(0.2, 4) gives targets 0.2, -0.1, 0.05, then 0, since
	/// the target becomes 0 when the count reaches 1. With a count of 1 it stops at the first peak.
	/// </summary>
	private void shake()
	{
		if(shakeCount == 0)
		{		
			return;
		}
		
		transform.localPosition = new Vector3(0.0f, HelperFuncs.smoothClose(transform.localPosition.y, shakeValue, Time.deltaTime, 30, 0.01f), 0);
		// Exact float equality, so a leg ends only when smoothClose returns exactly shakeValue.
		if(transform.localPosition.y == shakeValue)
		{
			shakeValue = -(shakeValue)/2.0f;
			shakeCount--;
			if(shakeCount == 1)
			{
				shakeValue = 0.0f;
			}
		}
	}
	
	/// <summary>
	/// Maps each material name from Settings.getPlaneSkin to "materials/&lt;name&gt;", keeping the
	/// list's order and length. The order decides which submesh gets which material, and an empty
	/// list gives an empty array.
	/// </summary>
	private Material[] getPlaneMaterials(int _planeNo, int _skinNo)
	{
		string[] tempPlaneSkinMaterials = Settings.getPlaneSkin(_planeNo, _skinNo);
		Material[] tempMaterial = new Material[tempPlaneSkinMaterials.Length];
		int k = 0;
		foreach(string item in tempPlaneSkinMaterials)
		{
			tempMaterial[k] = (Material)Resources.Load("materials/" + item, typeof(Material));
			k++;
		}
		return tempMaterial;
	}
}
