/*
 * Tilts the object toward its motion each frame by composing, in world space, the turn from world
 * up to the movement direction onto its current rotation; frames without movement leave it
 * unchanged.
 */
using UnityEngine;

public class GhostController : MonoBehaviour {
    protected Vector3 mLastPos;
	// Use this for initialization
	void Start () {
        mLastPos = transform.position;
	}
	
	// Update is called once per frame
	void Update () {
        Vector3 curPos = transform.position;
        Vector3 dir = curPos - mLastPos;
        mLastPos = curPos;
        if (dir == Vector3.zero)
        {
            return;
        }
        Quaternion toVQ = Quaternion.FromToRotation(Vector3.up, dir.normalized);
        Quaternion st = transform.rotation;
        transform.rotation = toVQ * st;
	}
}
