/*
 * Turns GUI input into torque on the player each physics step. It skips the step while the player
 * is stunned, out of control, paused, or before tuning data exists.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour {
	
    protected PlayerEntity mEnt;

	// Use this for initialization
	void Awake () {
        mEnt = GetComponent<PlayerEntity>();
	}
	
	// Update is called once per frame
	void FixedUpdate () {
        if (mEnt.DataPref == null || mEnt.State == EState.Stun || mEnt.State == EState.NoControl 
            || GameManager.Instance.mState == GameManager.EGameState.Pause)
        {
            return;
        }
        
        Vector3 res = GameManager.GUIMgr.GetTorqueInput();
        if (mEnt.State == EState.Moving)
        {
            // A squared length under 0.2 (about 0.45 in length) counts as no input and brakes the
            // spin with SlowdownDrag.
            if (res.sqrMagnitude < 0.2f)
            {
                mEnt.Rigid.angularDrag = mEnt.DataPref.SlowdownDrag;
            }
            else
            {
                mEnt.Rigid.angularDrag = 0;
            }

            mEnt.AddForce(EForce.Torque, res * mEnt.DataPref.SpeedUp, ForceMode.Force);
        }
        else if (mEnt.State == EState.Bouncing)
        {
            Vector3 frc = GameManager.GUIMgr.GetForceInput();

            mEnt.AddForce(EForce.Torque, res * mEnt.DataPref.SpeedUp, ForceMode.Force);
            // While bouncing, the directional input also pushes the body directly at half
            // strength: SpeedUp 10 gives 5 per unit of input.
            mEnt.AddForce(EForce.Force, frc * mEnt.DataPref.SpeedUp * 0.5f, ForceMode.Force);
        }
	}
}
