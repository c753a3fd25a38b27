/*
 * One tab in the chapter list. Selecting it fades in its frame, tints its background to
 * SelectColor and activates its chapter with the given id. Unselecting it reverses the tweens and
 * deactivates the chapter.
 */
using UnityEngine;

public class NGChapterSelector : MonoBehaviour 
{
    public int MyId;
    public UISprite Frame;
    public UISprite Bkg;
    public NGChapter MyChapter;
    
    public Color SelectColor = Color.blue;
    
    protected Color mOriColor;
    
    void Awake()
    {
        // The starting background colour is saved so UnSelect can tween back to it. This has to
        // happen before any Select call changes the colour.
        mOriColor = Bkg.color;
    }
    
    public void Select(int id)
    {
        Frame.alpha = 0f;
        TweenAlpha.Begin(Frame.gameObject, 0.1f, 1f);
        TweenColor.Begin(Bkg.gameObject, 0.1f, SelectColor);
    
        MyChapter.Activate(id);
    }
    
    public void UnSelect()
    {
        Frame.alpha = 1f;
        TweenAlpha.Begin(Frame.gameObject, 0.1f, 0f);
        TweenColor.Begin(Bkg.gameObject, 0.1f, mOriColor);
    
        MyChapter.Deactivate();
    }
}
