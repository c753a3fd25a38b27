/*
 * Shares text through Android share intents, optionally with a screenshot. Without useScreen, the
 * text is sent at once. With useScreen, a coroutine first captures the rendered frame into a
 * texture. Instance points to whichever component ran Awake last.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BBSocialManager : MonoBehaviour
{

    public static BBSocialManager Instance;

    void Awake()
    {
        Instance = this;
    }

    public void ShareFB(string info, bool useScreen = false)
    {
        if (useScreen)
        {
            StartCoroutine(PostFBScreenshot(info));
        }
        else
        {
            AndroidSocialGate.StartShareIntent("Rolling Kitty", info, "face");
        }
    }

    public void ShareTwitter(string info, bool useScreen = false) 
    {
        if (useScreen)
        {
            StartCoroutine(PostTwitterScreenshot(info)); 
        }
        else
        {
            AndroidSocialGate.StartShareIntent("Rolling Kitty", info, "twi");
        }
    }

    protected IEnumerator PostTwitterScreenshot(string info)
    {
        // Waiting for the end of the frame lets rendering finish, so ReadPixels copies the
        // completed frame.
        yield return new WaitForEndOfFrame();

        int width = Screen.width;
        int height = Screen.height;
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        // Reads the whole screen, starting at the origin, into the texture. Apply uploads it
        // before the share call, and the texture is destroyed straight after that call returns.
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();

        AndroidSocialGate.StartShareIntent("Rolling Kitty", info, tex, "twi");
        Destroy(tex);
    }

    protected IEnumerator PostFBScreenshot(string info)
    {
        yield return new WaitForEndOfFrame();

        int width = Screen.width;
        int height = Screen.height;
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();

        AndroidSocialGate.StartShareIntent("Rolling Kitty", info, tex, "face");
        Destroy(tex);
    }
}
