/*
 * Shows a full-screen sharing dialog: it captures a screenshot of the current frame, then draws a
 * message field, a send button, a close button and the screenshot preview over a faded backdrop.
 * Start lays out every rect in proportion to the screen and starts MakeScreenshot. OnGUI draws
 * nothing until the capture exists. Sending with text passes the text and screenshot to
 * RenbeDorFB.ShareScreenShot and closes the dialog; sending with empty text changes the
 * placeholder to a prompt instead. Escape, the close button and a successful send all close the
 * dialog through DestroySelf.
 */
using UnityEngine;
using System.Collections;

public class FBScript : MonoBehaviour
{
    Texture2D tFade;
    string contentText = string.Empty;
    Font font;
    Rect rectScreenShot;
    Texture2D tScreenShot;
    Rect rectBg;
    Texture2D tBg;
    Rect rectBgScreenShot;
    Texture2D tBgScreenShot;
    Rect rectTextBox;
    string NULL_TEXT = "Type your message here...";
    Rect rectBtShare;
    Texture2D tBtShare;
    Texture2D tClose;
    Rect rectClose;
    float screenW;
    float screenH;
    bool showBt = true;

    Texture2D tbBg;

    void Start()
    {
        screenW = Screen.width;
        screenH = Screen.height;
        tFade = (Texture2D)Resources.Load("RenbeDor/Sprites/Common/fade", typeof(Texture2D));
        font = (Font)Resources.Load("RenbeDor/Fonts/TAHOMABD", typeof(Font));
        float deltaW = screenW / 30;
        float deltaH = screenH / 30;
        // The background covers the central two thirds of the width and seven ninths of the
        // height, padded by a thirtieth of the screen on each side. A 900x900 screen gives x 120,
        // y 70, width 660 and height 760.
        rectBg = new Rect(screenW / 6 - deltaW, screenH / 9 - deltaH, screenW * 2 / 3 + 2 * deltaW, screenH * 7 / 9 + 2 * deltaH);

        tBg = (Texture2D)Resources.Load("RenbeDor/Sprites/Facebook/bg_help", typeof(Texture2D));
        float btCloseSize = Mathf.Min(rectBg.width, rectBg.height) / 10;
        // The close button is a tenth of the smaller background side. It hangs over the top-right
        // corner, two thirds inside horizontally and a third above the top edge.
        rectClose = new Rect(rectBg.x + rectBg.width - btCloseSize * 2/3, rectBg.y - btCloseSize / 3, btCloseSize, btCloseSize);

        rectTextBox = new Rect(screenW / 6, rectBg.y + rectBg.height / 50, screenW * 2 / 3 - screenW/8, rectBg.height / 8);
        // The preview frame is 2 px larger than rectScreenShot on every side.
        rectBgScreenShot = new Rect(screenW / 6 - 2, screenH * 2 / 9 - 2, screenW * 2 / 3 + 4, screenH * 2 / 3 + 4);

        tBtShare = (Texture2D)Resources.Load("RenbeDor/Sprites/Facebook/send", typeof(Texture2D));
        tBgScreenShot = (Texture2D)Resources.Load("RenbeDor/Sprites/Facebook/bg_small_help", typeof(Texture2D));
        rectScreenShot = new Rect(screenW / 6, screenH * 2 / 9, screenW * 2 / 3, screenH * 2 / 3);

        tClose = (Texture2D)Resources.Load("RenbeDor/Sprites/Topup/button_exit", typeof(Texture2D));
        // The share button fills the width left of the background to the right of the text box, at
        // the text box's height.
        rectBtShare = new Rect(rectTextBox.x + rectTextBox.width + rectTextBox.width / 40, rectTextBox.y,
                               rectBg.width - rectTextBox.width - rectClose.width * 2 / 3 - deltaW, rectTextBox.height);
        tbBg = (Texture2D)Resources.Load("RenbeDor/Sprites/Facebook/texbox", typeof(Texture2D));
        StartCoroutine(MakeScreenshot());
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKey(KeyCode.Escape))
        {
            DestroySelf();
        }
    }

    void OnGUI()
    {
        // tScreenShot stays null until MakeScreenshot finishes at the end of the first frame. So
        // the dialog first appears after the capture, and the captured image does not include it.
        if (tScreenShot == null) return;

        GUIStyle textFieldStyle = new GUIStyle(GUI.skin.textField);
        textFieldStyle.font = font;
        textFieldStyle.fontSize  = (int)(16 * rectBg.height / 480);

        GUIStyle btStyle = new GUIStyle(GUI.skin.button);
        btStyle.normal.background = null;
        btStyle.hover.background = null;
        btStyle.font = font;

        GUI.depth = 4;

        GUI.DrawTexture(new Rect(0, 0, screenW, screenH), tFade);
        GUI.DrawTexture(rectBg, tBg);


        GUI.DrawTexture(rectClose, tClose);
        if (GUI.Button(rectClose, string.Empty, btStyle))
        {
            DestroySelf();
        }

        GUIStyle contentTextStyle = new GUIStyle(GUI.skin.button);
        contentTextStyle.normal.background = null;
        contentTextStyle.hover.background = null;
        contentTextStyle.font = font;
        contentTextStyle.alignment = TextAnchor.MiddleLeft;

        GUIStyle labelStyle = new GUIStyle(GUI.skin.label);
        labelStyle.wordWrap = true;
        labelStyle.alignment = TextAnchor.MiddleCenter;
        labelStyle.font = font;
        labelStyle.fontSize = (int)(12 * rectBg.width / 320);
        labelStyle.alignment = TextAnchor.MiddleLeft;

        // The placeholder is drawn under the text field only while the field is empty.
        if (contentText.Length <= 0)
        {
            GUI.SetNextControlName("label");
            GUI.Label(rectTextBox, NULL_TEXT, labelStyle);
        }
        GUI.SetNextControlName("text");

        // Input is capped at 1000 characters.
        contentText = GUI.TextField(rectTextBox, contentText, 1000, textFieldStyle);
        DrawTexture(rectBtShare, tBtShare);
        if (GUI.Button(rectBtShare, string.Empty, btStyle))
        {
            if (contentText.Length <= 0)
            {
                GUI.SetNextControlName("label");
                // Pressing send with no text replaces the placeholder with this prompt for the
                // rest of the dialog's life.
                NULL_TEXT = "Please type something...";
            }
            else
            {
                RenbeDor.RenbeDorFB.Instance.ShareScreenShot(contentText, tScreenShot);
                DestroySelf();
            }
        }


        GUI.DrawTexture(rectBgScreenShot, tBgScreenShot);
        GUI.DrawTexture(rectScreenShot, tScreenShot);
        GUIStyle btNoCustomStyle = new GUIStyle(GUI.skin.button);
        btNoCustomStyle.normal.background = null;
        btNoCustomStyle.hover.background = null;
        btNoCustomStyle.active.background = null;
        // This full-screen, background-free button is drawn last, so it takes clicks that no
        // earlier control took.
        if (GUI.Button(new Rect(0, 0, screenW, screenH), string.Empty, btNoCustomStyle))
        {
        }
    }

    void DrawTexture(Rect rect, Texture2D texture)
    {
        // Fits the texture inside the rect, keeps its aspect ratio and centres it. A 200x50
        // texture in a 100x100 rect gives W = 400 > 100, so it becomes 100x25, offset 37.5 down.
        float W = rect.height * texture.width / texture.height;
        float H = 0;
        if (W > rect.width)
        {
            W = rect.width;
            H = W * texture.height / texture.width;
        }
        else
        {
            H = rect.height;
            W = H * texture.width / texture.height;
        }
        GUI.DrawTexture(new Rect(rect.x + (rect.width - W) / 2, rect.y + (rect.height - H) / 2, W, H), texture);
    }

    public IEnumerator MakeScreenshot()
    {
        // ReadPixels reads the rendered frame, which is complete only at the end of the frame.
        yield return new WaitForEndOfFrame();

        Screen.fullScreen = true;
        int width = Screen.width;
        int height = Screen.height;
        // The capture uses RGB24 with no mipmaps, and Apply makes the read pixels usable for
        // drawing.
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();

        tScreenShot = tex;
    }

    void DestroySelf()
    {
        // Removes the FBScript component found on RenbeDorMain's object, not the component through
        // `this`.
        Destroy(RenbeDorMain.Instance.gameObject.GetComponent<FBScript>());
    }
}
