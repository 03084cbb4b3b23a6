/*
 * Shows dialogText on a panel with accept and decline buttons over a dimmed screen, and on accept
 * runs the coroutine given to show before the dialog is destroyed. instance(), the fade timing and
 * the hide-then-destroy step work the same way as in ControllerSelectDialog; only the drawn
 * content and the buttons differ.
 */
using UnityEngine;
using System.Collections;

public class Dialog : MonoBehaviour
{
    static Dialog m_instance;
    static GameObject m_instanceObject;

    public Texture2D bgrTexture;

    public GUIStyle declineGuiStyle;
    public GUIStyle acceptGuiStyle;
    public GUIStyle fontGuiStyle;

    private Texture2D blackTexture;

    public float bgrAlpha;
    private float fadeTimer;
    private float fadeTimerTotal;

    private string m_state;

    private IEnumerator onAcceptCoroutine;

    public float leftMenuSpeed = 0.5f;
    public float customMarginRatio = 0.01f;

    private string dialogText = string.Empty;

    private float notRealDeltaTime = 1f / 60f;

    public static Dialog instance()
    {
        if (!m_instanceObject)
        {
            m_instanceObject = Instantiate(Resources.Load("Dialog", typeof(GameObject))) as GameObject;
            m_instance = m_instanceObject.GetComponent<Dialog>();
        }

        return m_instance;
    }

    // Use this for initialization
    void Start()
    {       
        blackTexture = new Texture2D(1, 1);
        blackTexture.SetPixel(0, 0, Color.black);
        blackTexture.Apply();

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

        GUI.color = new Color(1f, 1f, 1f, bgrAlpha * 2f);

        // The panel is 60% of screen width, keeps bgrTexture's aspect, and sits 0.01 of screen
        // width below centre.
        GUI.DrawTexture(HelperFuncs.yetiRectPrecent(bgrTexture, 0.6f, "center", "center", 0.0f, 0.01f), bgrTexture);

        // 3.5% of screen width, so 1280 pixels gives (int)44.8 = 44.
        fontGuiStyle.fontSize = (int)(Screen.width * 0.035f);
        fontGuiStyle.alignment = TextAnchor.MiddleCenter;
        // The label rect is 10% of screen width wide with bgrTexture's aspect and is centred on
        // screen; the alignment set above centres the text inside it.
        GuiHelper.outlinedLabel(bgrTexture, 0.1f, "center", "center", 0f, 0f, 0.001f, 0.001f, fontGuiStyle, new Color(0f, 0.2f, 0f, 1f), new Color(1f, 1f, 1f, 1f), dialogText);

        // Accept keeps onAcceptCoroutine, so it runs once the 0.15 s hide fade ends; this button
        // sits 0.1 of screen width right of and below centre.
        if(GUI.Button(HelperFuncs.yetiRectPrecent(acceptGuiStyle.normal.background, 0.1f, "center", "center", 0.1f, 0.1f), string.Empty, acceptGuiStyle))
        {
            hide(0.15f);
        }

        if (GUI.Button(HelperFuncs.yetiRectPrecent(declineGuiStyle.normal.background, 0.1f, "center", "center", -0.1f, 0.1f), string.Empty, declineGuiStyle))
        {
            // With the coroutine cleared, the end of the hide only destroys the dialog. This
            // button sits 0.1 of screen width left of centre.
            onAcceptCoroutine = null;
            hide(0.15f);
        }
    }

    void Update()
    {
        if ((fadeTimer - Time.deltaTime) > 0f)
        {
            fadeTimer -= Time.deltaTime;

        }
        else
        {
            fadeTimer = 0f;

            if (m_state == "show")
            {
            }
            else if (m_state == "hide")
            {
                // Disabled, and destroyed once the accept coroutine has ended; instance() makes a
                // new dialog meanwhile.
                m_instanceObject = null;
                StartCoroutine(HelperFuncs.runThenDestroy(onAcceptCoroutine, gameObject));
                enabled = false;
            }
        }
    }

    public void show(float _time, string _dialogText, IEnumerator _acceptCoroutine = null)
    {
        Common.dialogActive = true;

        dialogText = _dialogText;

        m_state = "show";

        // As in ControllerSelectDialog, a running fade is reversed rather than restarted, so the
        // alpha carries on smoothly.
        if (fadeTimer <= 0f)
        {
            fadeTimer = _time;
        }
        else
        {
            fadeTimer = _time - fadeTimer;
        }

        fadeTimerTotal = _time;

        // Kept until a button is pressed; only decline clears it.
        onAcceptCoroutine = _acceptCoroutine;
    }

    public void hide(float _time)
    {
        Common.dialogActive = false;

        m_state = "hide";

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
