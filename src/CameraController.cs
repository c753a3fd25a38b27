/*
 * Orbit camera parented to a CameraTarget: it sits OffsetZ behind and OffsetY above the target
 * along the target's own axes and always looks at it. Yaw comes from rotating the target, which
 * carries the child camera around it. Setting GoalRotation, GoalOffsetY or GoalOffsetZ makes
 * LateUpdate ease toward them, while SetCameraImmediately jumps.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {

	/// <summary>
	/// Set by each Awake, so Instance returns the last camera to wake.
	/// </summary>
	protected static CameraController mInstance;

    public CameraTarget Target;
    public float GoalRotation;
    public float GoalOffsetZ; // move back
    public float GoalOffsetY; // move up

    public float OffsetZ = 8.0f;
    public float OffsetY = 8.0f;
    public float Rotation = 45;
    public float RotateSpeed = 5.0f;

    public static CameraController Instance
    {
        get { return mInstance; }
    }

    void Awake () {
		mInstance = this;

        // follow the target
        Vector3 p = Target.transform.position;
        p -= Target.transform.forward * OffsetZ;
        p += Target.transform.up * OffsetY;

        transform.position = p;
        // Once parented, later target rotations swing the camera around the target without moving
        // it explicitly.
        transform.parent = Target.transform;

        GoalRotation = Rotation;
        Target.transform.rotation = Quaternion.Euler(0, Rotation, 0);

        GoalOffsetY = OffsetY;
        GoalOffsetZ = OffsetZ;
    }

    public void ResetPos(Vector3 pos)
    {
        Target.transform.position = pos;
        Vector3 p = Target.transform.position;
        p -= Target.transform.forward * OffsetZ;
        p += Target.transform.up * OffsetY;

        transform.position = p;
    }

    void UpdateOffset()
    {
        if (Mathf.Approximately (GoalOffsetY, OffsetY) && Mathf.Approximately (GoalOffsetZ, OffsetZ))
        {
            return;
        }
        // Lerp with t = 2 * deltaTime closes a fixed share of the gap each frame, about 3.3
        // percent at 60 fps, so the offset eases in rather than moving linearly.
        OffsetY  = Mathf.Lerp(OffsetY, GoalOffsetY, 2.0f * Time.deltaTime);
        OffsetZ = Mathf.Lerp (OffsetZ, GoalOffsetZ, 2.0f * Time.deltaTime);

        // follow the target
        Vector3 p = Target.transform.position;
        p -= Target.transform.forward * OffsetZ;
        p += Target.transform.up * OffsetY;
        transform.position = p;
    }

    public bool IsRotating()
    {
        float diff = Mathf.Abs(GoalRotation - Rotation);
        // A half-degree tolerance, looser than the near-exact check UpdateRotate uses to stop.
        return diff > 0.5f;
    }

    void UpdateRotate()
    {
        if (Mathf.Approximately(GoalRotation, Rotation))
        {
            return;
        }
        // LerpAngle takes the short way round, so going from 350 to 10 turns 20 degrees, not 340.
        // The result is kept within 180 of the goal so the two compare directly.
        Rotation = GoalRotation - Mathf.DeltaAngle(Mathf.LerpAngle(Rotation, GoalRotation, RotateSpeed * Time.deltaTime), GoalRotation);
        Target.transform.rotation = Quaternion.Euler(0, Rotation, 0);
    }

    void LateUpdate()
    {
        // Running in LateUpdate lets the target's own Update move first, so the camera follows
        // this frame's position.
        UpdateOffset();
        UpdateRotate();

        Vector3 p = Target.transform.position;

        transform.LookAt(p);
    }

    public void SetCameraImmediately(float oftz, float ofty, float rot)
    {
        // Goals and current values are set together so the easing in LateUpdate has nothing left
        // to do.
        GoalOffsetY = ofty;
        GoalOffsetZ = oftz;
        OffsetY = ofty;
        OffsetZ = oftz;
        // follow the target
        Vector3 p = Target.transform.position;
        p -= Target.transform.forward * OffsetZ;
        p += Target.transform.up * OffsetY;
        transform.position = p;

        Rotation = rot;
        GoalRotation = rot;
        Target.transform.rotation = Quaternion.Euler(0, Rotation, 0);

    }


}
