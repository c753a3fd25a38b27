// Stand-in for NGUI's widgets (UIWidget, UILabel, UISprite, UIPanel, bars, input, toggle, sprite animation). Plain replacement; not NGUI's code.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;

    public float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }
}

public class UILabel : UIWidget
{
    public string text = "";
    public int lineWidth;
    public Font trueTypeFont;
}

public class UISprite : UIWidget
{
    public string spriteName = "";
}

public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;
}

public class UIProgressBar : MonoBehaviour
{
    private float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set { mValue = Mathf.Clamp01(value); }
    }
}

public class UISlider : UIProgressBar
{
}

public class UIInput : MonoBehaviour
{
    public string value = "";
}

// A checkbox or radio button. The host wires onChange (e.g. toggle.onChange.Add(config.OnSoundToggle)).
public class UIToggle : MonoBehaviour
{
    public static UIToggle current;

    public int group;
    /// <summary>
    /// A list of plain actions, where NGUI keeps EventDelegate entries.
    /// </summary>
    public List<Action> onChange = new List<Action>();
    private bool mValue;

    public bool value
    {
        get { return mValue; }
        set
        {
            if (mValue == value) return;
            if (value && group != 0)
            {
                // Radio buttons: the others of the group go off first, each firing its callbacks.
                foreach (GameObject go in new List<GameObject>(GameObject.Live))
                {
                    foreach (Component c in go.Components)
                    {
                        UIToggle other = c as UIToggle;
                        if (other != null && other != this && other.group == group) other.value = false;
                    }
                }
            }
            mValue = value;
            UIToggle previous = current;
            current = this;
            foreach (Action a in new List<Action>(onChange)) a();
            current = previous;
        }
    }

    internal static void HostReset()
    {
        current = null;
    }
}

// Plays namePrefix + frame number; a non-looping animation stops after FrameCount frames.
public class UISpriteAnimation : MonoBehaviour
{
    /// <summary>
    /// A fixed frame count with names built from the prefix, while NGUI's animation plays the
    /// atlas's sprites whose names begin with namePrefix.
    /// </summary>
    public const int FrameCount = 8;

    public string namePrefix = "";
    public bool loop = true;
    public int framesPerSecond = 30;
    private float mTime;
    private bool mPlaying = true;

    public bool isPlaying
    {
        get { return mPlaying; }
    }

    public void Reset()
    {
        mTime = 0f;
        mPlaying = true;
    }

    void Update()
    {
        if (!mPlaying || framesPerSecond <= 0) return;
        mTime += RealTime.deltaTime;
        int frame = (int)(mTime * framesPerSecond);
        if (!loop && frame >= FrameCount) mPlaying = false;
        UISprite sprite = GetComponent<UISprite>();
        if (sprite != null) sprite.spriteName = namePrefix + (loop ? frame % FrameCount : Math.Min(frame, FrameCount - 1));
    }
}
