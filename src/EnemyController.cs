/*
 * Drives an enemy body by torque in FixedUpdate. In Stay mode it waits until the player comes
 * within Radius, then chases until OnRevert clears the flag. In Circle mode it rolls around Center
 * and chases only while the player is within Radius of Center. Chasing multiplies the allowed
 * angular speed by FOWACC.
 */
using UnityEngine;

public class EnemyController : MonoBehaviour {

    public enum EMode
    { 
        Circle,
        Stay,
    }

    protected EnemyEntity mEnt;
    protected bool mIsActivated;
    public GameObject Center;
    public EMode Mode = EMode.Stay;
    public float Radius = 4;
    public float FOWACC = 2;

    public float BounceForce = 10;
	// Use this for initialization
	void Start () {
        mEnt = GetComponent<EnemyEntity>();
        // Circle mode needs a Center, and its Radius is replaced by the enemy's starting distance
        // from Center.
        if (Center == null)
        {
            Mode = EMode.Stay;
        }
        if (Mode == EMode.Circle)
        {
            Radius = (Center.transform.position - transform.position).magnitude;
        }
        mIsActivated = false;
	}

    void OnRevert()
    {
        mIsActivated = false;
    }

    void UpdateCircleTrack()
    {
        Vector3 dir = transform.position - Center.transform.position;
        dir.y = 0;
        // For a body rolling on the ground, torque about dir × up drives it toward -dir (the
        // centre), while torque about dir itself drives it sideways around the centre. Inside the
        // radius the first term pushes outward, outside it pushes inward. The sideways term grows
        // with distance: at dis 4 and SpeedUp 10 it is 40, against a correction of 10.
        Vector3 normDir = Vector3.Cross(dir, Vector3.up).normalized;
        Vector3 force;
        float dis = dir.magnitude;
        if (dis < Radius)
        {
            force = -normDir * mEnt.DataPref.SpeedUp + dir.normalized * dis * mEnt.DataPref.SpeedUp;
            mEnt.AddForce(EForce.Torque, force, ForceMode.Force);
        }
        else
        {
            force = normDir * mEnt.DataPref.SpeedUp + dir.normalized * dis * mEnt.DataPref.SpeedUp;
            mEnt.AddForce(EForce.Torque, force, ForceMode.Force);
        }
    }

    void UpdateChase()
    {
        PlayerEntity player = GameManager.Instance.Player;
        Vector3 dir = transform.position - player.transform.position;
        // By the same cross-product rule, this axis rolls the body toward the player.
        Vector3 normDir = Vector3.Cross(dir, Vector3.up);
        mEnt.AddForce(EForce.Torque, normDir * mEnt.DataPref.SpeedUp, ForceMode.Force);
    }
    void UpdateStay()
    {
        PlayerEntity player = GameManager.Instance.Player;
        
        if ((player.transform.position - transform.position).sqrMagnitude < (Radius * Radius)
            )

        {
            mIsActivated = true;
        }
        if (mIsActivated)
        {
            // With MaxAngular 25 and FOWACC 2, the cap becomes 50 while chasing.
            mEnt.Rigid.maxAngularVelocity = mEnt.DataPref.MaxAngular * FOWACC;
            UpdateChase();
        }

    }

    void UpdateCircle()
    {
        PlayerEntity player = GameManager.Instance.Player;

        if ((player.transform.position - Center.transform.position).sqrMagnitude < (Radius * Radius) 
        )
    
        {
            mEnt.Rigid.maxAngularVelocity = mEnt.DataPref.MaxAngular * FOWACC;
            UpdateChase();
        }
        else
        {
            mEnt.Rigid.maxAngularVelocity = mEnt.DataPref.MaxAngular;
            UpdateCircleTrack();
            
        }

    }
	void FixedUpdate () {
        if (Mode == EMode.Circle)
        {
            UpdateCircle();
        }
        else
        {
            UpdateStay();
        }
	
	}

    void OnCollisionEnter(Collision collision)
    {
        GameObject go = collision.collider.gameObject;
        PlayerEntity otherEnt = go.GetComponent<PlayerEntity>();
        if (otherEnt == null)
        {
            return;
        }

        // Both bodies get equal and opposite impulses of size BounceForce along the first
        // contact's normal.
        Vector3 contact = collision.contacts[0].normal.normalized;
        mEnt.AddForce(EForce.Force, contact * BounceForce, ForceMode.Impulse);
        otherEnt.AddForce(EForce.Force, -contact * BounceForce, ForceMode.Impulse);
    }

}
