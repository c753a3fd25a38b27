/*
 * Remembers the starting position and rotation and puts the object back on Revert, reactivating it
 * and sending OnRevert to components on the same object that handle it, such as Bridge and
 * Breakable.
 */
using UnityEngine;

public class RevertableObj : MonoBehaviour {
    protected Vector3 mOriPos;
    protected Quaternion mOriRot;
    protected Rigidbody mRigid;
    private void Start () {
        mOriPos = transform.position;
        mOriRot = transform.rotation;

        mRigid = GetComponent<Rigidbody>();
        if (mRigid != null) {
            // Sleeping the rigidbody stops its motion until a collision or force wakes it again.
            mRigid.Sleep();
        }
    }

    public void Revert() {
        transform.position = mOriPos;
        transform.rotation = mOriRot;
        if (mRigid != null) {
            mRigid.Sleep();
        }
        gameObject.SetActive(true);
        SendMessage("OnRevert", SendMessageOptions.DontRequireReceiver);
    }
}
