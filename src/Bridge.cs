/*
 * Once activated, turns the object about its x axis from its starting angle toward that angle plus
 * GoalAngle, following Curve over time. OnRevert restores the saved rotation and stops the motion
 * until OnActivate is called again.
 */
using UnityEngine;

public class Bridge : MonoBehaviour {
    public AnimationCurve Curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)) { postWrapMode = WrapMode.Once };
    public float GoalAngle = -90;
    public float TimeScale = 1.4f;
    public Vector3 Axis = new Vector3(1, 0, 0);
    public bool IsActivated;

    protected float mStartAngle;
    protected float mStartAngle2;
    protected float mStartAngle3;

    protected Quaternion mOriRot;

    protected float mElapsedTime;

	// Use this for initialization
	void Start () {
        mStartAngle = transform.rotation.eulerAngles.x;
        mStartAngle2 = transform.rotation.eulerAngles.y;
        mStartAngle3 = transform.rotation.eulerAngles.z;
        mOriRot = transform.rotation;
        Reset();
	}

    public void OnRevert () {
        // Restoring the rotation and clearing the clock make a later activation replay the swing
        // from the start.
        transform.rotation = mOriRot;
        Reset();
        IsActivated = false;
    }

    public void OnActivate() {
        IsActivated = true;
    }

    public void Reset() {
        mElapsedTime = 0;
    }

    private void SetAngle(float angle) {
        Quaternion rot = Quaternion.identity;
        // Only the x Euler angle changes; y and z keep the values captured in Start.
        rot = Quaternion.Euler(angle, mStartAngle2, mStartAngle3);
        transform.rotation = rot;
    }
	
	// Update is called once per frame
	void Update () {
        if (!IsActivated) {
            return;
        }

        // TimeScale speeds up the curve's clock: with the default curve from 0 to 1 and TimeScale
        // 1.4, t reaches 1 after about 0.71 seconds, giving the start angle minus 90 degrees, and
        // halfway, t 0.5 gives minus 45.
        mElapsedTime += Time.deltaTime * TimeScale;
        float t = Curve.Evaluate(mElapsedTime);
        float angle = mStartAngle + Mathf.Lerp(0, GoalAngle, t);
        SetAngle(angle);
	}
}
