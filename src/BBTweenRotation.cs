/*
 * Rotates the object, and every object in BatchObjs, about one axis by GoalAngle along Curve, in
 * cycles of one unit of curve time, with start delay and pauses between cycles. Start records
 * which Euler component the axis drives and keeps the other two fixed. SetAngle rebuilds the full
 * rotation from them each frame. A GoalAngle of 180 is handled separately: each cycle restarts the
 * curve and alternates the base angle, so successive half turns chain.
 */
using UnityEngine;
using System.Collections.Generic;

public class BBTweenRotation : MonoBehaviour
{
    public float TimeScale = 1;
    public Vector3 Axis = Vector3.up;
    public float GoalAngle = 360;
    public AnimationCurve Curve = new AnimationCurve(new Keyframe[] { new Keyframe(0, 0), new Keyframe(1, 1) })
    {
        postWrapMode = WrapMode.PingPong
    };

   
    public float PauseTime = -1;
    public float DelayStart = -1;
    public List<GameObject> BatchObjs = new List<GameObject>();
    public bool IsActivated = true;

    // default value
    protected float mStartAngle;
    protected float mElapsedTime;
    protected float mPausedTime;
    protected int mRunningCircles;
    protected float mStartAngle2;
    protected float mStartAngle3;
    protected Quaternion mOriRot;

    void Start()
    {
        // Only up, +X, -X and +Z are recognised. -X drives the same component as +X, so it does
        // not reverse the turn.
        if (Axis == Vector3.up)
        {
            mStartAngle = transform.rotation.eulerAngles.y;
            mStartAngle2 = transform.rotation.eulerAngles.x;
            mStartAngle3 = transform.rotation.eulerAngles.z;
        }
        else if (Axis == new Vector3(1, 0, 0) ||
            Axis == new Vector3(-1, 0, 0))
        {
            mStartAngle = transform.rotation.eulerAngles.x;
            mStartAngle2 = transform.rotation.eulerAngles.y;
            mStartAngle3 = transform.rotation.eulerAngles.z;
        }
        else if (Axis == new Vector3(0, 0, 1))
        {
            mStartAngle = transform.rotation.eulerAngles.z;
            mStartAngle2 = transform.rotation.eulerAngles.x;
            mStartAngle3 = transform.rotation.eulerAngles.y;
        }
        else
        {
            Debug.LogError("wrong rotation axis.");
        }
        // The full original rotation is kept so OnRevert can restore it exactly.
        mOriRot = transform.rotation;
        Reset(); 
    }


    public void OnRevert()
    {
        transform.rotation = mOriRot;
        Reset(); 
        IsActivated = false;
    }

    public void OnActivate()
    {
        IsActivated = true;
    }

    public void Reset()
    {
        mElapsedTime = 0;
        mRunningCircles = 1;
        mPausedTime = 0;
    }

    private void SetAngle(float angle)
    {
        Quaternion res = Quaternion.identity;
        if (Axis == Vector3.up)
        {
            // The component order in each branch matches Start: for up, mStartAngle2 is X and
            // mStartAngle3 is Z.
            res = Quaternion.Euler(mStartAngle2,
                angle,
                mStartAngle3);
        }
        else if (Axis == new Vector3(1, 0, 0) ||
            Axis == new Vector3(-1, 0, 0))
        {
            res = Quaternion.Euler(angle,
               mStartAngle2,
               mStartAngle3);
        }
        else if (Axis == new Vector3(0, 0, 1))
        {
            res = Quaternion.Euler(mStartAngle2,
                mStartAngle3,
                angle);
        }
        transform.rotation = res;

        for (int i = 0; i < BatchObjs.Count; ++i)
        {
            // Batch objects get the same absolute rotation, not an offset from their own starting
            // pose.
            BatchObjs[i].transform.rotation = res;
        }


    }

    void Update()
    {    
        if (!IsActivated)
        {
            return;
        }

        // Elapsed advances at TimeScale and is compared against DelayStart times TimeScale, so the
        // delay is measured in real seconds.
        mElapsedTime += Time.deltaTime * TimeScale;
        if (DelayStart > 0)
        {
            if (mElapsedTime >= DelayStart * TimeScale)
            {
                DelayStart = -1;
                mElapsedTime = 0;
            }
            return;        
        }

        if (mElapsedTime >= mRunningCircles * 1.0f)
        {
            mPausedTime += Time.deltaTime;
            if (mPausedTime >= PauseTime)
            {
                mPausedTime = 0;
                ++mRunningCircles;
            }

            if (Mathf.Approximately(GoalAngle, 180))
            {
                // After a 180 cycle ends, the counter has already moved on. Cycle 2 starts from
                // 180 and sweeps 180 to 360, cycle 3 starts from 0, and so on. The object's
                // initial angle is used only in the first cycle.
                if (mRunningCircles % 2 != 0)
                {
                    mStartAngle = 0;
                }
                else
                {
                    mStartAngle = GoalAngle;
                }
            }

            // Removes this frame's advance, so the turn holds at the cycle's end while the pause
            // runs in real seconds.
            mElapsedTime -= Time.deltaTime * TimeScale;
        }
        else
        {
            // Times past 1 rely on the curve's postWrapMode; with PingPong, 1.25 evaluates like
            // 0.75. A 180 turn runs the curve forward from its own start angle every cycle.
            float curveEval = Curve.Evaluate(Mathf.Approximately(GoalAngle, 180) ? mElapsedTime - (mRunningCircles - 1) : mElapsedTime);
            float angle = mStartAngle + Mathf.Lerp(0, GoalAngle, curveEval);
            SetAngle(angle);          
        }
    }
}
