/*
 * Shows a modal popup with a faded backdrop and a centred panel holding a title, the message and a
 * close button. When url_download has at least three characters, it adds OK and Cancel buttons,
 * and OK opens the link. Start computes the layout, with proportions that depend on screen
 * orientation. OnGUI reads url_download.Length, so SetParams has to run before the first OnGUI.
 * Escape, close, OK and Cancel all end in DestroySelf.
 */
using UnityEngine;

public class PanelPopupMessage : MonoBehaviour
{
    string title, message, url_download;

    Texture2D tFade;
    Texture2D tBg;
    Texture2D tClose;

    float screenH, screenW;
    float bgW, bgH;
    float tCloseSize;

    Font font;

    Rect rectBuyCoin;

    Rect rectBg;
    Rect rectClose;
    Rect rectTitle;
    Rect rectBgInside;
    Texture2D tBgInside;
    Rect rectContent;

    Rect rectBtCancel, rectBtOK;
    Texture2D tBtCancel, tBtOK;

    // Use this for initialization
    void Start()
    {
        screenH = Screen.height;
        screenW = Screen.width;
        tFade = (Texture2D)Resources.Load("RenbeDor/Sprites/Common/fade", typeof(Texture2D));
        tBg = (Texture2D)Resources.Load("RenbeDor/Sprites/Topup/bg", typeof(Texture2D));
        tClose = (Texture2D)Resources.Load("RenbeDor/Sprites/Topup/button_exit", typeof(Texture2D));
        // A landscape screen gets a 70% by 60% panel. Portrait and square screens get 90% by 40%.
        if (screenW > screenH)
        {
            bgW = screenW * 0.7f;
            bgH = screenH * 0.6f;
        }
        else
        {
            bgW = screenW * 0.9f;
            bgH = screenH * 0.4f;
        }

        tCloseSize = Mathf.Min(screenW, screenH) * 0.07f;
        rectBg = new Rect((screenW - bgW) / 2, (screenH - bgH) / 2, bgW, bgH);
        // The close button hangs over the panel's top-right corner, two thirds inside and a third
        // above the top edge.
        rectClose = new Rect((screenW - bgW) / 2 + bgW - tCloseSize * 2 / 3, (screenH - bgH) / 2 - tCloseSize / 3, tCloseSize, tCloseSize);

        font = (Font)Resources.Load("RenbeDor/Fonts/TAHOMABD", typeof(Font));

        rectTitle = new Rect((screenW - bgW) / 2, (screenH - bgH) / 2, bgW, bgH / 9);

        // The inner area is inset a twentieth of the width on each side, starts an eighth of the
        // way down and is 65% of the panel height.
        rectBgInside = new Rect(rectBg.x + rectBg.width / 20, rectBg.y + rectBg.height / 8, rectBg.width - rectBg.width / 10, rectBg.height * 0.65f);
        tBgInside = (Texture2D)Resources.Load("RenbeDor/Sprites/Topup/bg_inside", typeof(Texture2D));

        // OK and Cancel are each 4/11 of the panel width with 1/11 gaps. Left gap, OK, gap and
        // Cancel add up to 10/11, leaving 1/11 at the right.
        rectBtOK = new Rect(rectBg.x + rectBg.width / 11, rectBgInside.y + rectBgInside.height + rectBgInside.height / 30, rectBg.width * 4 / 11, rectBgInside.height / 4);
        rectBtCancel = new Rect(rectBtOK.x + rectBtOK.width + rectBg.width / 11, rectBtOK.y, rectBtOK.width, rectBtOK.height);

        tBtOK = (Texture2D)Resources.Load("RenbeDor/Sprites/PopupMessage/ok", typeof(Texture2D));
        tBtCancel = (Texture2D)Resources.Load("RenbeDor/Sprites/PopupMessage/cancel", typeof(Texture2D));

        rectContent = new Rect(rectBgInside.x + rectBgInside.width / 30, rectBgInside.y + rectBgInside.height / 30, rectBgInside.width * 14 / 15, rectBgInside.height * 14 / 15);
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
        GUI.depth = 2;
        GUI.DrawTexture(new Rect(0, 0, screenW, screenH), tFade);
        GUI.DrawTexture(rectBg, tBg);
        GUI.DrawTexture(rectClose, tClose);

        GUIStyle btStyle = new GUIStyle(GUI.skin.button);
        btStyle.normal.background = null;
        btStyle.hover.background = null;
        btStyle.font = font;

        if (GUI.Button(rectClose, string.Empty, btStyle))
        {
            DestroySelf();
        }
        GUIStyle labelStyle = new GUIStyle(GUI.skin.label);
        labelStyle.wordWrap = true;
        labelStyle.alignment = TextAnchor.UpperCenter;
        labelStyle.font = font;
        // Fonts scale with the panel height: the title is 22 and the body is 18 at a 320 px panel.
        labelStyle.fontSize = (int)(22 * rectBg.height / 320);
        GUI.Label(rectTitle, title, labelStyle);

        GUIStyle contentLabelStyle = new GUIStyle(GUI.skin.label);
        contentLabelStyle.wordWrap = true;
        contentLabelStyle.alignment = TextAnchor.UpperLeft;
        contentLabelStyle.font = font;
        contentLabelStyle.fontSize = (int)(18 * rectBg.height / 320);
        GUI.DrawTexture(rectBgInside, tBgInside);
        GUI.Label(rectContent, message, contentLabelStyle);
        // Fewer than three characters counts as no link, so only the close button is offered.
        if (url_download.Length >= 3)
        {
            DrawTexture(rectBtOK, tBtOK);
            DrawTexture(rectBtCancel, tBtCancel);

            if (GUI.Button(rectBtOK, string.Empty, btStyle))
            {
                Application.OpenURL(url_download);
                DestroySelf();
            }
            if (GUI.Button(rectBtCancel, string.Empty, btStyle))
            {
                DestroySelf();
            }
        }
        else
        {
            // With no link, the inner area stretches down to a twentieth of the panel height above
            // the panel's bottom, and the content rect is recomputed. Because this runs inside
            // OnGUI, the first draw uses the shorter layout, and later calls repeat the same
            // result.
            rectBgInside.height = rectBg.y + rectBg.height - rectBgInside.y - (rectBg.height / 20);
            rectContent = new Rect(rectBgInside.x + rectBgInside.width / 30, rectBgInside.y + rectBgInside.height / 30, rectBgInside.width * 14 / 15, rectBgInside.height * 14 / 15);
        }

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

    public void SetParams(string title, string message, string url_download)
    {
        this.title = title;
        this.message = message;
        this.url_download = url_download;
    }

    void DrawTexture(Rect rect, Texture2D texture)
    {
        // Fits the texture inside the rect, keeps its aspect ratio and centres it. A 100x200
        // texture in a 100x100 rect gives W = 50, which fits, so it draws 50x100 offset 25 to the
        // right.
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

    void DestroySelf()
    {
        Destroy(RenbeDorMain.Instance.GetComponent<PanelPopupMessage>());
    }
}
