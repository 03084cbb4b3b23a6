/*
 * Runs the level select screen. Start spawns 60 level tiles into a scrolling root, six pages of
 * ten, and highlights the current selection. In Update, tapping an unlocked tile moves the
 * highlight and Common.selectedLevel, and the root slides toward the chosen page. OnGUI draws the
 * page arrows, stage title and buttons, and the race button fades out into level_base with that
 * level.
 */
using UnityEngine;
using System.Collections;

public class LevelMenu3D : MonoBehaviour {
	public GameObject levelObjectRoot;
	public Camera guiCamera;
	public Texture2D levelSelectTex;
	public Texture2D levelsBgrTex;
	
	public GUIStyle backTex;
	public GUIStyle leftTex;
	public GUIStyle rightTex;
	public GUIStyle raceTex;
	 
	public Texture2D[] stageTexs;
	
	/// <summary>
	/// Index is the level number minus 1.
	/// </summary>
	private GameObject[] levelboxes;
	/// <summary>
	/// Current x of the tile root, eased toward -18 times the page.
	/// </summary>
	private float levelsPosX = 0;
	/// <summary>
	/// Ranges from 0 to 6; pages 0 to 5 hold levels, and page 6 holds the coming soon text.
	/// </summary>
	private int selectedPage = 0;
	
	public GUIStyle usernameBgr;
	public GUIStyle fontGuiStyle;
	
	void Start () {
		levelboxes = new GameObject[60];
		int c=0;
		// Pages of 2 rows by 5 columns, 18 units apart: level 13 (c = 12) is page 1, row 0, column
		// 2, placed at x = -4 + 18 + 4 = 18, y = 1.
		for(int i=0;i<6;i++) {
			for(int x=0;x<2;x++) {
				for(int y=0;y<5;y++) {
					float _x=-4+i*9*2;
					float _y=1f;
					levelboxes[c] = Instantiate(Resources.Load("menu/LevelBoxPrefab",typeof(GameObject))) as GameObject;
					levelboxes[c].transform.parent = levelObjectRoot.transform;
					levelboxes[c].transform.localPosition = new Vector3(_x+(y*2),_y-(x*2.5f),1);
					LevelBox lb = levelboxes[c].GetComponent<LevelBox>();
					lb.setLevelNo(c+1);
					// A star value of -1 shows the locked material.
					lb.setLevelStars(GameData.getLevelValue(c+1,"stars"));
					c++;
				}
			}
		}

		//comine soon goes here
		GameObject csoon = Instantiate(Resources.Load("menu/ComingSoon",typeof(GameObject))) as GameObject;
		csoon.transform.parent = levelObjectRoot.transform;
		// x = 108 is the seventh page (6 * 18), reached when selectedPage is 6.
		csoon.transform.localPosition = new Vector3(108,-1,1);
		csoon.GetComponent<TextMesh>().text = lang.getText("comingSoon");
		
		// 5 / 0.625 = 8, so the half-height is 8 * height / width, e.g. 4.5 on a 1280x720 screen,
		// which keeps the visible width at 16 units for any aspect ratio.
		guiCamera.orthographicSize = (5f*((float)Screen.height/(float)Screen.width))/0.625f;
		
		
		ScreenEffectsController.instance().fadeIn(0.25f);

		// Integer division: level 25 gives 24 / 10 = 2, and level 0 gives -1 / 10 = 0, so with no
		// selection the menu opens on page 0.
		selectedPage = Mathf.FloorToInt((Common.selectedLevel-1)/10); //level / how much levels are in one stage
		// 0 means nothing is selected yet.
		if(Common.selectedLevel > 0) {
			LevelBox lb = levelboxes[Common.selectedLevel-1].GetComponent<LevelBox>();
			lb.setLevelSelected(true);
		}
		
		if(SoundUtils.instance) {
			SoundUtils.instance.setMusicState(SoundUtils.STATE_MENU);
		}
		
		checkLang();
	}
	
	void checkLang() {
		if(lang.suffix != "en") {
			levelSelectTex = (Texture2D)Resources.Load("lang/"+lang.suffix+"/"+levelSelectTex.name,typeof(Texture2D));
			raceTex.normal.background = (Texture2D)Resources.Load("lang/"+lang.suffix+"/"+raceTex.normal.background.name,typeof(Texture2D));
			raceTex.active.background = (Texture2D)Resources.Load("lang/"+lang.suffix+"/"+raceTex.active.background.name,typeof(Texture2D));
			
			stageTexs[0] = (Texture2D)Resources.Load("lang/"+lang.suffix+"/"+stageTexs[0].name,typeof(Texture2D));
			stageTexs[1] = (Texture2D)Resources.Load("lang/"+lang.suffix+"/"+stageTexs[1].name,typeof(Texture2D));
			stageTexs[2] = (Texture2D)Resources.Load("lang/"+lang.suffix+"/"+stageTexs[2].name,typeof(Texture2D));
			stageTexs[3] = (Texture2D)Resources.Load("lang/"+lang.suffix+"/"+stageTexs[3].name,typeof(Texture2D));
			stageTexs[4] = (Texture2D)Resources.Load("lang/"+lang.suffix+"/"+stageTexs[4].name,typeof(Texture2D));
			stageTexs[5] = (Texture2D)Resources.Load("lang/"+lang.suffix+"/"+stageTexs[5].name,typeof(Texture2D));
			stageTexs[6] = (Texture2D)Resources.Load("lang/"+lang.suffix+"/"+stageTexs[6].name,typeof(Texture2D));
		}
	}
	
	void OnGUI () {
		
		// GUI input is blocked while a dialog is open.
		GUI.enabled = !Common.dialogActive;
					
		GUI.DrawTexture(HelperFuncs.yetiRectPrecent(levelSelectTex,0.5f,"center","center",0,-0.2f),levelSelectTex);
		
		if(GUI.Button(HelperFuncs.yetiRectPrecent(backTex.normal.background,0.1f,"left","top",0,0.01f),"",backTex)) {
			if(!ScreenEffectsController.activated()) {
				ScreenEffectsController.instance().fadeOut(0.25f,onMainMenu());
			}
		}
		
		GUI.backgroundColor = Color.white;
		// On the last page the right arrow is drawn half transparent and does not respond; the
		// left arrow does the same on page 0.
		if(selectedPage == 6) {
			GUI.color = new Color(1,1,1,0.5f);
			GUI.DrawTexture(HelperFuncs.yetiRectPrecent(rightTex.normal.background,0.1f,"center","bottom",0.17f,-0.005f),rightTex.normal.background);
			GUI.color = new Color(1,1,1,1f);
		}
		else if(GUI.Button(HelperFuncs.yetiRectPrecent(rightTex.normal.background,0.1f,"center","bottom",0.17f,-0.005f),"",rightTex)) {
			selectedPage++;
		}

		if(selectedPage == 0) {
			GUI.color = new Color(1,1,1,0.5f);
			GUI.DrawTexture(HelperFuncs.yetiRectPrecent(leftTex.normal.background,0.1f,"center","bottom",-0.17f,-0.005f),leftTex.normal.background);
			GUI.color = new Color(1,1,1,1f);
		}
		else if(GUI.Button(HelperFuncs.yetiRectPrecent(leftTex.normal.background,0.1f,"center","bottom",-0.17f,-0.005f),"",leftTex)) {
			selectedPage--;
		}
		
		// stageTexs needs seven entries, one per page.
		GUI.DrawTexture(HelperFuncs.yetiRectPrecent(stageTexs[selectedPage],0.22f,"center","bottom",0,-0.022f),stageTexs[selectedPage]);
		
		// The race button stays dimmed and inactive until a level is picked.
		if(Common.selectedLevel==0) {
			GUI.color = new Color(1,1,1,0.5f);
			GUI.DrawTexture(HelperFuncs.yetiRectPrecent(raceTex.normal.background,0.2f,"right","bottom",-0.01f,-0.01f),raceTex.normal.background);
		}
		else if(GUI.Button(HelperFuncs.yetiRectPrecent(raceTex.normal.background,0.2f,"right","bottom",-0.01f,-0.01f),"",raceTex)) {
			if(!ScreenEffectsController.activated()) {
				ScreenEffectsController.instance().fadeOut(0.25f,onLevelSelected());
			}
		}
	}
	
	void Update () {
		// The target x is -18 per page, matching the tile spacing in Start, so the chosen page
		// scrolls into view.
		levelsPosX = HelperFuncs.smoothClose(levelsPosX,(-18f*selectedPage),Time.deltaTime,5f,0.01f);
		levelObjectRoot.transform.localPosition = new Vector3(levelsPosX,0,0);
		Ray ray = guiCamera.ScreenPointToRay(new Vector3(Input.mousePosition.x,Input.mousePosition.y)); // the guicamera is the scene camera
		RaycastHit hit;
		if(Input.GetMouseButtonDown(0)) {
			// Rays reach 100 units, and only colliders tagged GuiLevelBox count.
			if(Physics.Raycast(ray.origin,ray.direction,out hit,100)) {
				if(hit.collider.tag == "GuiLevelBox") {
					LevelBox lb = hit.collider.gameObject.GetComponent<LevelBox>();
					// Taps on locked levels (stars -1 in GameData) are ignored.
					if(GameData.getLevelValue(lb.levelNo,"stars") > -1) {
						// The previous tile is unhighlighted first, so only one tile stays
						// selected.
						if(Common.selectedLevel > 0) {
							LevelBox clb = levelboxes[Common.selectedLevel-1].GetComponent<LevelBox>();
							clb.setLevelSelected(false);
						}
						Common.selectedLevel = lb.levelNo;
						lb.setLevelSelected(true);
					}
				}
			}
		}
	}
	
	public IEnumerator onMainMenu() {
		Application.LoadLevel("main_menu");
		yield return null;
	}
	
	public IEnumerator onLevelSelected() {
		LevelProperties.demoLevelState = true;
		LevelProperties.levelNo = Common.selectedLevel;
		Application.LoadLevel("level_base");
		yield return null;
	}
}
