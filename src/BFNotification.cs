/*
 * Shows a text banner at the top centre of the screen that slides down, holds, slides back up and
 * then removes itself. Start sizes the banner from the shorter screen side and the texture's
 * aspect ratio. Update adds up elapsed time, and OnGUI turns that time into a vertical offset
 * before drawing the texture with the text over it. SetParameters sets the total duration and the
 * text; showTime is 2 seconds until it is called.
 */
using UnityEngine;

public class BFNotification : MonoBehaviour
{
    Texture2D tNotification;
    float notiW, notiH;
    float time;
    string text;
    float showTime = 2;
    Font font;
    float FLOAT_TIME = 0.5f;
    // Use this for initialization
    void Start()
    {
        time = 0;
        float minScreenSide = Mathf.Min(Screen.width, Screen.height);
        tNotification = (Texture2D)Resources.Load("RenbeDor/Sprites/InputName/box_name", typeof(Texture2D));
        // The width is two thirds of the shorter screen side, and the height keeps the texture's
        // aspect ratio. For example, a 1280x720 screen gives notiW = 480.
        notiW = minScreenSide * 2 / 3;
        notiH = notiW * tNotification.height / tNotification.width;
        font = (Font)Resources.Load("RenbeDor/Fonts/TAHOMABD", typeof(Font));
    }
    void OnGUI()
    {
        float topOffset = -notiH;
        if (time < FLOAT_TIME)
        {
            // Slide in over the first FLOAT_TIME seconds. At time 0.25 the offset is notiH*0.5 -
            // notiH = -notiH/2, so half the banner is visible.
            topOffset = notiH * time / FLOAT_TIME - notiH;
        }
        else if (time < showTime - FLOAT_TIME)
        {
            topOffset = 0;
        }
        else if (time < showTime)
        {
            // Slide out over the last FLOAT_TIME seconds, the reverse of the slide in, reaching
            // -notiH at showTime.
            topOffset = notiH * (showTime - time) / FLOAT_TIME - notiH;
        }
        else
        {
            // Removes this banner only, so several banners each last their own time.
            Destroy(this);
        }
        Rect rect = new Rect((Screen.width - notiW) / 2,
                             topOffset, notiW, notiH);
        GUI.DrawTexture(rect, tNotification);
        GUIStyle labelStyle = new GUIStyle(GUI.skin.label);
        labelStyle.wordWrap = true;
        labelStyle.alignment = TextAnchor.MiddleCenter;
        labelStyle.font = font;
        // The font scales with the banner width, 18 at 320 px, so a 480 px banner gets a font size
        // of 27.
        labelStyle.fontSize = (int)(18 * notiW / 320);
        GUI.Label(rect, text, labelStyle);
    }

    void Update()
    {
        time += Time.deltaTime;
    }

    public void SetParameters(float time, string text)
    {
        showTime = time;
        this.text = text;
    }
}
