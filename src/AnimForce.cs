/*
 * Forces the attached Rigidbody's angular velocity to AngularVelocity on every physics step,
 * fetching and caching the Rigidbody on first use.
 */
using UnityEngine;

public class AnimForce : MonoBehaviour
{
    public Vector3 AngularVelocity = new Vector3(0, 60, 0);
    protected Rigidbody mRigid;
    public Rigidbody Rigid
    {
        get
        {
            if (mRigid == null)
            {
                mRigid = GetComponent<Rigidbody>();
            }
            return mRigid;
        }
    }

    void FixedUpdate()
    {
        Rigid.angularVelocity = AngularVelocity;
    }

}
