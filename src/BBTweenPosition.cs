/*
 * Moves the object from its start position to start plus Offset along Curve, in cycles of one unit
 * of curve time, with optional start delay, pause between cycles and delayed self-activation.
 * Start captures both endpoints once, so later changes to Offset are ignored.
 */
using UnityEngine;

public class BBTweenPosition : MonoBehaviour
{
    public float TimeScale = 1;
    public Vector3 Offset;
    public AnimationCurve Curve = new AnimationCurve(new Keyframe[] { new Keyframe(0, 0), new Keyframe(1, 1) });
    public float PauseTime = -1;
    public float DelayStart = -1;
    public bool AutoActivate;
    public bool IsActivated = true;
    protected int mRunningCircles = 1;


    protected float mPausedTime;
    protected Vector3 mStartPos;
    protected Vector3 mEndPos;
    protected float mElapsedTime;

    // Use this for initialization
    void Start()
    {
        mStartPos = transform.position;
        mEndPos = mStartPos + Offset;

        Reset();
    }

    public void Reset()
    {
        mElapsedTime = 0;
        mRunningCircles = 1;
        mPausedTime = 0;
    }

    void Update()
    {
        if (!IsActivated && !AutoActivate)
        {
            return;
        }
        else if (!IsActivated && AutoActivate)
        {
            // With AutoActivate set, an inactive tween counts unscaled seconds and switches itself
            // on after 3.
            mElapsedTime += Time.deltaTime;
            if (mElapsedTime >= 3)
            {
                IsActivated = true;
                mElapsedTime = 0;
            }
            else
            {
                return;
            }
        }

        mElapsedTime += Time.deltaTime * TimeScale;

        if (DelayStart > 0)
        {
            // Elapsed grows by TimeScale per second, so the delay is in real seconds: with
            // TimeScale 2 and DelayStart 1.5, elapsed reaches 3 after 1.5 s.
            if (mElapsedTime >= DelayStart * TimeScale)
            {
                DelayStart = -1;
                mElapsedTime = 0;
            }
            return;
        }

        // Cycle n ends when scaled time reaches n. During the pause, the subtraction below undoes
        // this frame's advance, freezing time. A PauseTime of -1 starts the next cycle at once.
        // Later cycles evaluate Curve past 1.
        if (mElapsedTime >= mRunningCircles * 1.0f)
        {
            mPausedTime += Time.deltaTime;
            if (mPausedTime >= PauseTime)
            {
                mPausedTime = 0; 
                ++mRunningCircles; 
            }

            if (Curve.postWrapMode == WrapMode.ClampForever)
            {
                transform.position = mEndPos;
            }
            
            mElapsedTime -= Time.deltaTime * TimeScale;
        }
        else
        {
            float curveEval = Curve.Evaluate(mElapsedTime);
            transform.position = Vector3.Lerp(mStartPos, mEndPos, curveEval); 
        }
    }

    void OnRevert()
    {
        IsActivated = false;
        Reset();
        transform.position = mStartPos; 
    }

    void OnActivate()
    {
        IsActivated = true;
    }
	
}
