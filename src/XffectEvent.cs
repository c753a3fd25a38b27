/*
 * Runs a named effect that follows a transform. It starts when EventManager first updates it after
 * its StartTime, and fades out after its own duration or after Stop. The event ends once the
 * effect reports it is no longer playing.
 */
using UnityEngine;

public class XffectEvent : BBaseEvent
{
    protected Xft.XffectComponent mXffect;
    protected Transform mClient;
    protected float myElapsedTime;
    /// <summary>
    /// This hides the base duration, which is given -1, so the base never finishes the event. A
    /// value of zero or less here means the effect runs until Stop is called.
    /// </summary>
    protected float mDuration;
    public float FadeTime = 1.0f;
    protected bool mIsStop;

    public XffectEvent(string name, Transform client, float startTime, float duration) : base(EType.Xffect, startTime, -1)
    {
        // The effect is fetched here but activated only in OnEnter, on the first Update after
        // StartTime.
        mXffect = GameManager.EffectMgr.GetEffect(name);
        mClient = client;
        mDuration = duration;
        myElapsedTime = 0;
        mIsStop = false;
    }

    public void Stop()
    {
        mIsStop = true;
    }

    public override void Update()
    {
        base.Update();

        myElapsedTime += Time.deltaTime;
        if (mIsStop ||
            (mDuration > 0 && myElapsedTime > mDuration))
        {
            // The stop request and the duration are cleared after fading starts, so StopSmoothly
            // is called only once.
            mXffect.StopSmoothly(FadeTime);
            mIsStop = false;
            mDuration = -1;
        }

        if (!mXffect.IsPlaying)
        {
            mIsDone = true;
        }

        mXffect.transform.position = mClient.transform.position;
    }

    public override void OnEnter()
    {
        mXffect.transform.position = mClient.transform.position;
        mXffect.Active();
    }

    public override void OnExit()
    {
    }
}
