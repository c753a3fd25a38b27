/*
 * Each frame, Update checks whether the player stands within this box's footprint and raises the
 * player's drag on entry and clears it on exit. While the player is inside, each physics step
 * pushes along this object's up axis and adds a small torque, both weakened with distance from the
 * centre. Start must find the box collider and the object tagged Player, because Update and
 * FixedUpdate use both references.
 */
using UnityEngine;

public class AirField : MonoBehaviour {
    public float Magnitude = 4;
    public float Attenuation;
    protected BoxCollider mBoxArea;
    protected PlayerEntity mPlayer;

    protected bool mIsPlayerInside;

    private void OnPlayerEnter(PlayerEntity player) {
        player.Rigid.drag = 3;
    }

    private void OnPlayerExit(PlayerEntity player) {
        // Leaving the field always sets the player to Moving, whatever state it had before.
        player.State = EState.Moving;
        player.Rigid.drag = 0;
    }

    private bool IsPlayerInside(PlayerEntity player) {
        Bounds area = mBoxArea.bounds;
        Vector3 areaSize = area.size;
        // An infinite height turns the test into an x and z footprint check, so the player counts
        // as inside at any height above or below the box.
        areaSize.y = float.PositiveInfinity;
        area.size = areaSize;
        return area.Contains(player.transform.position);
    }

    private void ApplyForce(Rigidbody rigid) {
        Vector3 dest = rigid.transform.position - transform.position;
        float sqrDistance = dest.sqrMagnitude;
        Vector3 force = transform.up * Magnitude;
        // Force falls off with distance from the centre relative to half the box height, for
        // example halfway out with Attenuation 2 gives 0.25, and is zero from half the height on.
        float factor = Mathf.Pow(Mathf.Max(0, 1 - Mathf.Sqrt(sqrDistance) / (mBoxArea.size.y * 0.5f)), Attenuation);
        force *= factor;
        mPlayer.AddForce(EForce.Force, force, ForceMode.Force);

        // The torque axis is perpendicular to both up and the offset from the centre; directly on
        // the up axis the cross product is zero, and normalized gives zero torque.
        Vector3 u = Vector3.Cross(transform.up, dest);
        Vector3 torque = u.normalized * Magnitude * factor * 0.02f;
        mPlayer.AddForce(EForce.Torque, torque, ForceMode.Force);
    }

	// Use this for initialization
	void Start () {
        mBoxArea = GetComponent<BoxCollider>();
        DebugUtils.Assert(mBoxArea != null, "error to find box collider in this Air Field!");

        GameObject player = GameObject.FindGameObjectWithTag("Player");
        DebugUtils.Assert(player != null, "error to find Player!");
        mPlayer = player.GetComponent<PlayerEntity>();
        DebugUtils.Assert(mPlayer != null, "find player obj with no player controller!");
	}
	
	// Update is called once per frame
	void Update () {
        bool inside = IsPlayerInside(mPlayer);
        if (inside && !mIsPlayerInside) {
            OnPlayerEnter(mPlayer);
        } else if (!inside && mIsPlayerInside) {
            OnPlayerExit(mPlayer);
        }
        // The flag is stored after the comparison so enter and exit run once per crossing, not
        // every frame.
        mIsPlayerInside = inside;
	}

    private void FixedUpdate() {
        if (mIsPlayerInside) {
            ApplyForce(mPlayer.Rigid);
        }
    }
}
