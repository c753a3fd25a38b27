/*
 * Fades a cat unit's frame in over 0.1 s on selection and back out on deselection.
 */
using UnityEngine;

public class NGCatSelectorUnit : MonoBehaviour 
{
    public UISprite Bkg;
    public UISprite Frame;
    
    public void Select()
    {
        Frame.alpha = 0f;
        TweenAlpha.Begin(Frame.gameObject, 0.1f, 1f);
    }
    
    public void UnSelect()
    {
        Frame.alpha = 1f;
        TweenAlpha.Begin(Frame.gameObject, 0.1f, 0f);
    }
}
