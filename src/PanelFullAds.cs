/*
 * Shows a full-screen ad image with a close button at the top right. SetParams stores both URLs
 * and starts a WWW download of the image. OnGUI stretches the image across the screen, and a tap
 * outside the close button opens url_download. The close button, a tap on the image and Escape all
 * remove the panel through DestroySelf.
 */
using UnityEngine;
using System.Collections;

public class PanelFullAds : MonoBehaviour
{

    Texture2D tClose, imageGame;

    string url_image = string.Empty;
    string url_download = string.Empty;

    GUIStyle btStyle;

    float screenH, screenW;
    float btSize;
	// Use this for initialization
	void Start ()
    {
        screenH = Screen.height;
        screenW = Screen.width;
        // The close button is 7% of the shorter screen side.
        btSize = Mathf.Min(screenW, screenH) * 0.07f;
        tClose = (Texture2D)Resources.Load("RenbeDor/Sprites/Topup/button_exit", typeof(Texture2D));
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (Input.GetKey(KeyCode.Escape))
        {
            DestroySelf();
        }
	}

    void OnGUI()
    {
        GUI.depth = 1;
        btStyle = new GUIStyle(GUI.skin.button);
        btStyle.normal.background = null;
        btStyle.hover.background = null;
        GUI.DrawTexture(new Rect(0, 0, screenW, screenH), imageGame);
        // The close button is drawn before the full-screen button, so it takes its own clicks
        // first.
        if (GUI.Button(new Rect(screenW - btSize, 0, btSize, btSize), tClose, btStyle))
        {
            DestroySelf();
        }
        if (GUI.Button(new Rect(0, 0, screenW, screenH), string.Empty, btStyle))
        {
            Application.OpenURL(url_download);
            DestroySelf();
        }
    }

    public void SetParams(string url_image, string url_download)
    {
        this.url_image = url_image;
        this.url_download = url_download;
        StartCoroutine(DownloadImage(url_image));
    }

    IEnumerator DownloadImage(string url)
    {
        // Once an image exists, later SetParams calls keep it and update only the URLs.
        if (imageGame != null) yield break;
        WWW www = new WWW(url);
        // when done, update the UI
        while (!www.isDone)
            yield return null;

        imageGame = www.texture;
    }

    void DestroySelf()
    {
        Destroy(RenbeDorMain.Instance.GetComponent<PanelFullAds>());
    }
}
