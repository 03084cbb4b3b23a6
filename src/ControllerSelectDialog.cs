/*
 * Shows a full-screen overlay with five controller-scheme buttons, fades it in and out, and saves
 * the chosen scheme. A caller gets the single live dialog from instance(), which builds it from a
 * Resources prefab when none exists, and then calls show. Update counts fadeTimer down, and OnGUI
 * turns the timer and m_state into the overlay alpha. A click stores the choice and calls hide.
 * When the hide fade ends, Update passes the accept coroutine, if any, to
 * HelperFuncs.runThenDestroy, which destroys the object after it.
 */
using UnityEngine;
using System.Collections;

public class ControllerSelectDialog : MonoBehaviour
{
    /// <summary>
    /// These are static, so every caller shares one dialog; m_instanceObject, not m_instance,
    /// decides whether instance() builds a new one.
    /// </summary>
    static ControllerSelectDialog m_instance;
    static GameObject m_instanceObject;

    public Texture2D bgrTexture;

    public GUIStyle selectionBgr;
    public GUIStyle selectedBgr;

    public Texture2D[] controllerTypesTextures;

    public GUIStyle declineGuiStyle;
    public GUIStyle acceptGuiStyle;
    public GUIStyle fontGuiStyle;

    private Texture2D blackTexture;

    /// <summary>
    /// Overlay opacity runs from 0 to 0.5 during a fade; the buttons and labels are drawn at twice
    /// this, so they are fully opaque when the overlay is at half.
    /// </summary>
    public float bgrAlpha;
    /// <summary>
    /// Seconds left in the current fade, clamped at 0 by Update; divided by fadeTimerTotal it runs
    /// from 1 at the start of a fade to 0 at the end.
    /// </summary>
    private float fadeTimer;
    private float fadeTimerTotal;

    private string m_state;

    private IEnumerator onAcceptCoroutine;

    public float leftMenuSpeed = 0.5f;
    public float customMarginRatio = 0.01f;

    private string dialogText = string.Empty;

    private float notRealDeltaTime = 1f / 60f;

    public static ControllerSelectDialog instance()
    {
        // Unity's bool test on an object is false for null and for a destroyed object, so either
        // case builds a fresh dialog.
        if (!m_instanceObject)
        {
            m_instanceObject = Instantiate(Resources.Load("ControllerSelectDialog", typeof(GameObject))) as GameObject;
            m_instance = m_instanceObject.GetComponent<ControllerSelectDialog>();
        }

        return m_instance;
    }

    // Use this for initialization
    void Start()
    {       
        blackTexture = new Texture2D(1, 1);
        blackTexture.SetPixel(0, 0, Color.black);
        blackTexture.Apply();

        // Until show sets m_state, OnGUI leaves bgrAlpha unchanged, so this 0 keeps everything
        // transparent.
        m_instance.bgrAlpha = 0;
    }

    // The texture made in Start goes with the dialog, which is made anew for each show.
    void OnDestroy()
    {
        Destroy(blackTexture);
    }

    void OnGUI()
    {
        GUI.depth = 0;

        // While showing, alpha climbs from 0 to 0.5 as d falls from 1 to 0; while hiding, it falls
        // from 0.5 to 0. For a 0.15 s show with 0.05 s left, d is 0.333 and alpha is 0.333.
        float d = (fadeTimer / fadeTimerTotal);

        if (m_state == "show")
        {
            bgrAlpha = (1f - d) * 0.5f;            
        }
        else if (m_state == "hide")
        {
            bgrAlpha = d * 0.5f;
            d = (1 - d) * 0.5f;
        }

        GUI.color = new Color(1f, 1f, 1f, bgrAlpha);
        GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), blackTexture);

        // Font size follows screen width: 1920 pixels gives (int)38.4 = 38.
        fontGuiStyle.fontSize = (int)(Screen.width * 0.02f);
        fontGuiStyle.alignment = TextAnchor.MiddleCenter;

        // Five buttons follow at horizontal offsets -0.32, -0.16, 0, 0.16 and 0.32 of screen width
        // from centre, each 15% of screen width wide; the one equal to Common.controllerSelection
        // is drawn with selectedBgr.
        GUI.color = new Color(1f, 1f, 1f, bgrAlpha * 2f);

        // button0
        if(GUI.Button(HelperFuncs.yetiRectPrecent(selectionBgr.normal.background, 0.15f, "center", "center", -0.32f, 0f),
            string.Empty, 
            Common.controllerSelection == 0 ? selectedBgr : selectionBgr))
        {
            // The stored index picks the highlighted button on later frames, and GameData saves it
            // under "controller".
            Common.controllerSelection = 0;
            GameData.setStatusValue("controller", Common.controllerSelection, "equal");
            // From the next frame, OnGUI fades the overlay out over 0.15 s.
            hide(0.15f);
        }
        // The icon is 12% of screen width and sits 0.03 of screen width below the button's centre.
        // Every icon rect is sized from the first texture, so all five use its aspect.
        GUI.DrawTexture(HelperFuncs.yetiRectPrecent(controllerTypesTextures[0], 0.12f, "center", "center", -0.32f, 0.03f), controllerTypesTextures[0] );
        // Two captions sit above centre, at -0.06 and -0.03 of screen width, drawn white over a
        // dark green outline.
        GuiHelper.outlinedLabel(selectionBgr.normal.background, 0.15f, "center", "center", -0.32f, -0.06f, 0.001f, 0.001f, fontGuiStyle, new Color(0f, 0.2f, 0f, 1f), new Color(1f, 1f, 1f, 1f), lang.getText("controllerSelectFreeThumb"));
        GuiHelper.outlinedLabel(selectionBgr.normal.background, 0.15f, "center", "center", -0.32f, -0.03f, 0.001f, 0.001f, fontGuiStyle, new Color(0f, 0.2f, 0f, 1f), new Color(1f, 1f, 1f, 1f), lang.getText("controllerSelectStickLeft"));


        // button1
        if (GUI.Button(HelperFuncs.yetiRectPrecent(selectionBgr.normal.background, 0.15f, "center", "center", -0.16f, 0f),
            string.Empty,
            Common.controllerSelection == 1 ? selectedBgr : selectionBgr))
        {
            Common.controllerSelection = 1;
            GameData.setStatusValue("controller", Common.controllerSelection, "equal");
            hide(0.15f);
        }
        GUI.DrawTexture(HelperFuncs.yetiRectPrecent(controllerTypesTextures[0], 0.12f, "center", "center", -0.16f, 0.03f), controllerTypesTextures[1]);
        GuiHelper.outlinedLabel(selectionBgr.normal.background, 0.15f, "center", "center", -0.16f, -0.06f, 0.001f, 0.001f, fontGuiStyle, new Color(0f, 0.2f, 0f, 1f), new Color(1f, 1f, 1f, 1f), lang.getText("controllerSelectThumb"));
        GuiHelper.outlinedLabel(selectionBgr.normal.background, 0.15f, "center", "center", -0.16f, -0.03f, 0.001f, 0.001f, fontGuiStyle, new Color(0f, 0.2f, 0f, 1f), new Color(1f, 1f, 1f, 1f), lang.getText("controllerSelectStickLeft"));


        // button2
        if (GUI.Button(HelperFuncs.yetiRectPrecent(selectionBgr.normal.background, 0.15f, "center", "center", 0f, 0f),
            string.Empty,
            Common.controllerSelection == 2 ? selectedBgr : selectionBgr))
        {
            Common.controllerSelection = 2;
            GameData.setStatusValue("controller", Common.controllerSelection, "equal");
            hide(0.15f);
        }
        GUI.DrawTexture(HelperFuncs.yetiRectPrecent(controllerTypesTextures[0], 0.12f, "center", "center", 0f, 0.03f), controllerTypesTextures[2]);
        GuiHelper.outlinedLabel(selectionBgr.normal.background, 0.15f, "center", "center", 0f, -0.06f, 0.001f, 0.001f, fontGuiStyle, new Color(0f, 0.2f, 0f, 1f), new Color(1f, 1f, 1f, 1f), lang.getText("controllerSelectFreeThumb"));
        GuiHelper.outlinedLabel(selectionBgr.normal.background, 0.15f, "center", "center", 0f, -0.03f, 0.001f, 0.001f, fontGuiStyle, new Color(0f, 0.2f, 0f, 1f), new Color(1f, 1f, 1f, 1f), lang.getText("controllerSelectStickRight"));


        // button3
        if (GUI.Button(HelperFuncs.yetiRectPrecent(selectionBgr.normal.background, 0.15f, "center", "center", 0.16f, 0f), 
            string.Empty, 
            Common.controllerSelection == 3 ? selectedBgr : selectionBgr))
        {
            Common.controllerSelection = 3;
            GameData.setStatusValue("controller", Common.controllerSelection, "equal");
            hide(0.15f);
        }
        GUI.DrawTexture(HelperFuncs.yetiRectPrecent(controllerTypesTextures[0], 0.12f, "center", "center", 0.16f, 0.03f), controllerTypesTextures[3]);
        GuiHelper.outlinedLabel(selectionBgr.normal.background, 0.15f, "center", "center", 0.16f, -0.06f, 0.001f, 0.001f, fontGuiStyle, new Color(0f, 0.2f, 0f, 1f), new Color(1f, 1f, 1f, 1f), lang.getText("controllerSelectThumb"));
        GuiHelper.outlinedLabel(selectionBgr.normal.background, 0.15f, "center", "center", 0.16f, -0.03f, 0.001f, 0.001f, fontGuiStyle, new Color(0f, 0.2f, 0f, 1f), new Color(1f, 1f, 1f, 1f), lang.getText("controllerSelectStickRight"));


        // button4
        if (GUI.Button(HelperFuncs.yetiRectPrecent(selectionBgr.normal.background, 0.15f, "center", "center", 0.32f, 0f),
                string.Empty, 
                Common.controllerSelection == 4 ? selectedBgr : selectionBgr))
        {
            Common.controllerSelection = 4;
            GameData.setStatusValue("controller", Common.controllerSelection, "equal");
            hide(0.15f);
        }
        GUI.DrawTexture(HelperFuncs.yetiRectPrecent(controllerTypesTextures[0], 0.12f, "center", "center", 0.32f, 0.03f), controllerTypesTextures[4]);
        GuiHelper.outlinedLabel(selectionBgr.normal.background, 0.15f, "center", "center", 0.32f, -0.06f, 0.001f, 0.001f, fontGuiStyle, new Color(0f, 0.2f, 0f, 1f), new Color(1f, 1f, 1f, 1f), lang.getText("controllerSelectTilt"));
        // The fifth button has one caption; its second line is empty text.
        GuiHelper.outlinedLabel(selectionBgr.normal.background, 0.15f, "center", "center", 0.32f, -0.03f, 0.001f, 0.001f, fontGuiStyle, new Color(0f, 0.2f, 0f, 1f), new Color(1f, 1f, 1f, 1f), string.Empty);
    }

    void Update()
    {
        // The step that would reach or pass 0 sets the timer to exactly 0 instead, so d never goes
        // negative.
        if ((fadeTimer - Time.deltaTime) > 0f)
        {
            fadeTimer -= Time.deltaTime;

        }
        else
        {
            fadeTimer = 0f;

            // A finished show fade needs nothing more; OnGUI keeps the overlay at 0.5 until hide.
            if (m_state == "show")
            {
            }
            else if (m_state == "hide")
            {
                // Disabled, and destroyed once the accept coroutine has ended. The next
                // instance() call builds a fresh dialog.
                m_instanceObject = null;
                StartCoroutine(HelperFuncs.runThenDestroy(onAcceptCoroutine, gameObject));
                // Disabling stops Update and OnGUI, so this branch runs once and nothing more is
                // drawn.
                enabled = false;
            }
        }
    }

    public void show(float _time, string _dialogText, IEnumerator _acceptCoroutine = null)
    {
        // Raised here and cleared in hide, not when the object is destroyed.
        Common.dialogActive = true;

        dialogText = _dialogText;

        m_state = "show";

        // A running fade is reversed rather than restarted, so the alpha does not jump when _time
        // matches its length. With 0.05 s left of a 0.15 s hide (alpha 0.167), show(0.15) starts
        // at 0.10, so d is 0.667 and alpha stays at 0.167.
        if (fadeTimer <= 0f)
        {
            fadeTimer = _time;
        }
        else
        {
            fadeTimer = _time - fadeTimer;
        }

        fadeTimerTotal = _time;

        // Replaced on every show, so only the newest coroutine runs; null means the dialog is
        // simply destroyed.
        onAcceptCoroutine = _acceptCoroutine;
    }

    public void hide(float _time)
    {
        Common.dialogActive = false;

        m_state = "hide";

        // This is the mirror of show: with 0.05 s left of a 0.15 s show, hide(0.15) starts at
        // 0.10.
        if (fadeTimer <= 0f)
        {
            fadeTimer = _time;
        }
        else
        {
            fadeTimer = _time - fadeTimer;
        }

        fadeTimerTotal = _time;
    }
}
