/*
 * Runs a start countdown as a per-frame state machine: one second of waiting, then "3", "2" and
 * "1" for one second each, then a half-second "Go" animation before the object hides itself. Each
 * step adds Time.deltaTime to one shared timer, which is reset at every step change. Three flags
 * make each count sound play once per activation. Activate must be called to restart from the wait
 * step with all flags cleared.
 */
using UnityEngine;

public class NGGo : MonoBehaviour
{
    public UISprite Go;
    public UISprite GoScale;
    public UILabel Number;

    public enum EStep
    {
        Wait,
        Tick,
        Go
    }
    protected EStep mStep = EStep.Wait;
    protected float mElapsedTime = 0f;

    protected bool mCount3Played = false;
    protected bool mCount2Played = false;
    protected bool mCount1Played = false;

    public void Activate()
    {
        gameObject.SetActive(true);
        Go.gameObject.SetActive(false);
        GoScale.gameObject.SetActive(false);
        Number.gameObject.SetActive(false);
        mStep = EStep.Wait;

        mElapsedTime = 0f;
        mCount3Played = mCount2Played = mCount1Played = false;
    }

    public void Deactivate()
    {

        gameObject.SetActive(false);
        Go.gameObject.SetActive(false);
        GoScale.gameObject.SetActive(false);
        Number.gameObject.SetActive(false);
        mStep = EStep.Wait;
    }

    void Update()
    {
        switch (mStep)
        {
            case EStep.Wait:
                UpdateWait();
                break;
            case EStep.Tick:
                UpdateTick();
                break;
            case EStep.Go:
                UpdateGo();
                break;
        }
    }

    void UpdateWait()
    {
        mElapsedTime += Time.deltaTime;

        if (mElapsedTime >= 1.0f)
        {
            Number.gameObject.SetActive(true);
            mStep = EStep.Tick;
            mElapsedTime = 0f;
        }
    }

    void UpdateTick()
    {
        mElapsedTime += Time.deltaTime;

        // The label is rewritten every frame inside a band, while the flags limit each sound to
        // the first frame of its second. For example, elapsed 1.02 shows "2" and plays the sound
        // once.
        if (mElapsedTime < 1.0f)
        {
            Number.text = "3";
            if (!mCount3Played)
            {
                AudioController.Play("s_count");
                mCount3Played = true;
            }
        }
        else if(mElapsedTime >= 1.0f && mElapsedTime < 2.0f)
        {
            Number.text = "2";
            if (!mCount2Played)
            {
                AudioController.Play("s_count");
                mCount2Played = true;
            }
        }
        else if(mElapsedTime >= 2.0f && mElapsedTime < 3.0f)
        {
            if (!mCount1Played)
            {
                AudioController.Play("s_count");
                mCount1Played = true;
            }
            Number.text = "1";
        }
        else
        {
            mStep = EStep.Go;
            mElapsedTime = 0f;

            Go.gameObject.SetActive(true);
            GoScale.gameObject.SetActive(true);
            Number.gameObject.SetActive(false);

            // GoScale is reset to full alpha and unit scale before tweening, so each run grows it
            // from 1x to 4x while fading it to 0 over 0.5 seconds. That matches the length of the
            // Go step.
            GoScale.alpha = 1f;
            GoScale.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);

            TweenAlpha tween = Go.gameObject.GetComponent<TweenAlpha>();
            tween.ResetToBeginning();
            tween.PlayForward();
            
            TweenScale.Begin(GoScale.gameObject, 0.5f, new Vector3(4f, 4f, 4f));
            TweenAlpha.Begin(GoScale.gameObject, 0.5f, 0f);
            AudioController.Play("s_go");
        }
    }

    void UpdateGo()
    {
        mElapsedTime += Time.deltaTime;
        if (mElapsedTime >= 0.5f)
        {
            mElapsedTime = 0f;
            Deactivate();
            return;
        }
    }

}
