/*
 * Fades a UIPanel's alpha in or out over time, using a two-state step that Update checks every
 * frame. FadeIn activates the object, starts from alpha 0 and, past the halfway point, places a
 * cached "cat_run" effect at the GUI's right-bottom anchor. FadeOut starts from alpha 1, stops
 * that effect and disables the object once the fade passes its end.
 */
using UnityEngine;

public class NGFadePanel : MonoBehaviour
{
    public enum EStep
    {
        FadeIn,
        FadeOut
    }

    protected EStep mStep = EStep.FadeIn;

    protected UIPanel mPanel;

    protected float mElapsedTime = 0f;
    /// <summary>
    /// Seconds per fade. Only FadeIn sets it, so FadeOut reuses the last fade-in duration, or 0.5
    /// if no fade-in has run.
    /// </summary>
    protected float mFadeTime = 0.5f;
    protected Xft.XffectComponent mCatEffect = null;

    [HideInInspector]public float Progress = 0f;
    //============================================
    public UIPanel Panel
    {
        get
        {
            if (mPanel == null)
            {
                mPanel = GetComponent<UIPanel>();
            }

            return mPanel;
        }
    }

    public void FadeIn(float time)
    {
        mFadeTime = time;

        gameObject.SetActive(true);
        mStep = EStep.FadeIn;
        mElapsedTime = 0f;
        Panel.alpha = 0f;
        
        mCatEffect = null;
    }
    
    public void FadeOut()
    {
        mStep = EStep.FadeOut;
        mElapsedTime = 0f;
        Panel.alpha = 1f;

        if (mCatEffect != null)
        {
            mCatEffect.StopSmoothly(0.3f);
        }
    }

    private void UpdateFadeIn()
    {
        mElapsedTime += Time.deltaTime;
        Progress = mElapsedTime / mFadeTime;

        // FadeIn clears the field, so the effect is fetched once per fade-in. With time 2 it
        // appears once elapsed time passes 1 second.
        if (Progress > 0.5f && mCatEffect == null)
        {
            mCatEffect = GameManager.Instance.EffectCache.GetEffect("cat_run");
            mCatEffect.transform.position = GameManager.GUIMgr.AnchorRightBottom.position;
            mCatEffect.Active();
        }

        Panel.alpha = Mathf.Lerp(0f, 1f, Progress);
    }
    
    private void UpdateFadeOut()
    {
        mElapsedTime += Time.deltaTime;
        Progress = mElapsedTime / mFadeTime;

        Panel.alpha = Mathf.Lerp(1f, 0f, Progress);

        if (Progress > 1f)
        {
            gameObject.SetActive(false);
        }
    }
    
    private void Update()
    {
        if (mStep == EStep.FadeIn)
        {
            UpdateFadeIn();
        }
        else
        {
            UpdateFadeOut();
        }
    }
}
