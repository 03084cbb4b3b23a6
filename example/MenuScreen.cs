// The example plays the engine's part: a plain screen with a title, some lines and a back button.
using UnityEngine;

public class MenuScreen : MonoBehaviour {
	public string title;
	public string[] lines;
	public string backScene;
	public GUIStyle backTex;
	public GUIStyle fontGuiStyle;

	void OnGUI () {
		fontGuiStyle.fontSize = (int)(Screen.width*0.04f);
		fontGuiStyle.alignment = TextAnchor.MiddleCenter;
		GUI.Label(new Rect(0, Screen.height*0.05f, Screen.width, Screen.height*0.1f), title, fontGuiStyle);
		for(int i = 0; i < lines.Length; i++) {
			GUI.Label(new Rect(0, Screen.height*(0.25f+0.1f*i), Screen.width, Screen.height*0.1f), lines[i], fontGuiStyle);
		}
		if(GUI.Button(HelperFuncs.yetiRectPrecent(backTex.normal.background, 0.1f, "left", "top", 0, 0.01f), string.Empty, backTex)) {
			Application.LoadLevel(backScene);
		}
	}
}
