/*
 * Poses a cat model on the player's rolling ball each LateUpdate, after Init has chosen the model
 * and bound the owner. The facing comes from force input, or from the spin direction when there is
 * none. The roll comes from the ball's angular speed: a small tilt normally, or a full tumble
 * while the player is stunned or falling fast. The two rotations are multiplied into the final
 * rotation, and the roll also swings the stored offset around the ball's centre. DoFinish freezes
 * this and turns the cat toward the camera.
 */
using UnityEngine;

public class CatController : MonoBehaviour
{
	//*** data member
	protected Animator mAnimator;
	public PlayerEntity Entity;

    public Animator Cat1;
	public Animator Cat2;
	public Animator Cat3;
	
	//*** local data
	protected Vector3 mOriOffset;
	
	protected bool mIsIdle; //if idle, cat needs to play idle animation
	protected float mIdleTime;
	
	protected bool mIsRolling;
	protected Quaternion mLastRollRot;
	/// <summary>
	/// Sum of the ball's rotation, in degrees, since the current roll began, scaled by the roll
	/// factor.
	/// </summary>
	protected float mEntityRolledAngle;
	
	protected float mCatRolledAngle;
	/// <summary>
	/// Tilt at the moment the roll began; the cat's angle targets this minus the accumulated ball
	/// rotation.
	/// </summary>
	protected float mBeginRollAngle;
	
	//*** cache data
	protected Vector3 mCurGoalDirection;
	protected Vector3 mCurDirection;
	protected Quaternion mCurDirectionRot;
	
	/// <summary>
	/// Counts seconds spent in the stop branch of a roll; it is reset only when a roll starts.
	/// </summary>
	protected float mBufferTime; //wait before reset rolled angle to zero
	
	protected Quaternion mCurRollRot;
	
	protected float mCurAngularMag;
	
	protected bool mIsFinished;

    protected bool mIsInited;
	
	//*** property
	public bool Finished
	{
		get {return mIsFinished;}
		set {mIsFinished = value;}
	}
	
	public Animator AnimController
	{
		get 
		{
			return mAnimator;
		}
	}

    /// <summary>
    /// Ids 1 and 2 select Cat1 and Cat2; any other value, including 0 or 4, selects Cat3.
    /// </summary>
    public void UseCat(int n)
    {
        if(n == 1)
        {
            mAnimator = Cat1;
            Cat1.gameObject.SetActive(true);
            Cat2.gameObject.SetActive(false);
			Cat3.gameObject.SetActive(false);
        }
        else if(n == 2)
        {
            mAnimator = Cat2;
            Cat1.gameObject.SetActive(false);
            Cat2.gameObject.SetActive(true);
			Cat3.gameObject.SetActive(false);
        }
		else
		{
			mAnimator = Cat3;
            Cat1.gameObject.SetActive(false);
            Cat2.gameObject.SetActive(false);
			Cat3.gameObject.SetActive(true);			
		}
    }
	
    private void Awake()
    {
        mIsInited = false;
    }

	//*** function
	public void Init(PlayerEntity owner)
	{
        UseCat(GameManager.Instance.PData.LevelCatId);

        // The offset is captured only on the first Init, so a later Init after the cat has moved
        // does not change it.
        if(!mIsInited)
        {
		    mOriOffset = transform.position - owner.transform.position;
        }

        mIsInited = true;
		
		Entity = owner;
		AnimController.speed = 1.0f;
		AnimController.Play("A_walk");

		Finished = false;
	}
	
	protected void UpdateDirection()
	{
		Vector3 force = GameManager.GUIMgr.GetForceInput();
		if(force.sqrMagnitude > 0.2f)
		{
			mCurGoalDirection = force;
		}
		else
		{
            mCurGoalDirection = Vector3.Cross(Entity.Rigid.angularVelocity, Vector3.up);
		}
	}
	
	protected void CalculateRolledAngle()
	{
        Quaternion curRot = Entity.transform.rotation;
		mEntityRolledAngle += Quaternion.Angle(mLastRollRot, curRot);

        mCatRolledAngle = Mathf.Lerp(mCatRolledAngle, mEntityRolledAngle, 10.0f*Time.deltaTime);
		mLastRollRot = curRot;
	}
	
	/// <summary>
	/// Both triggers reset the same roll state and are skipped while a roll is already running, so
	/// a roll starts at most once until mIsRolling is cleared.
	/// </summary>
	protected void CheckShouldRoll()
	{		
		if(Entity.State == EState.Stun
			&& !mIsRolling)
		{
			mLastRollRot = Entity.transform.rotation;
			mEntityRolledAngle = 0.0f;
			mCatRolledAngle = GetStandAngle();
			mBeginRollAngle = mCatRolledAngle;
			mBufferTime = 0;
			
			mIsRolling = true;
		}
		
		if(Entity.Rigid.velocity.y < -9.0f
			&& !mIsRolling)
		{
			mLastRollRot = Entity.transform.rotation;
			mEntityRolledAngle = 0.0f;
			mCatRolledAngle = GetStandAngle();
			mBeginRollAngle = mCatRolledAngle;
			mBufferTime = 0;
			
			mIsRolling = true;
		}
	}
	
	/// <summary>
	/// 0 means stunned, 1 means falling or still moving down between 9 and 3 units per second, and
	/// -1 means the roll should stop. For example, a y velocity of -5 returns 1 and -2 returns -1.
	/// </summary>
	protected int CheckIsStillRolling()
	{
		if(Entity.State == EState.Stun)
		{
			return 0;
		}
		else if(Entity.Rigid.velocity.y < -9.0f)
		{
			return 1; //roll faster when falling
		}
		else if(Entity.Rigid.velocity.y > -3.0f)
		{
			return -1; //stop rolling
		}
		else
		{
			return 1; 
		}
	}
	
	/// <summary>
	/// The tilt scales linearly with angular speed and reaches 30 degrees at MaxAngular; half of
	/// MaxAngular gives 15.
	/// </summary>
	protected float GetStandAngle()
	{
		return mCurAngularMag/Entity.DataPref.MaxAngular*30;
	}

    protected void UpdateCurDirectionRot()
    {
        float lerpRate =  0;

		Vector3 force = GameManager.GUIMgr.GetForceInput();
		// A squared magnitude of 0.04 means input longer than 0.2. Input is ignored while rolling,
		// so the facing follows the spin during a tumble.
		if(force.sqrMagnitude > 0.04f
            && !mIsRolling)
		{
			mCurGoalDirection = force;
            lerpRate = CONST.TURN_SPEED_CONTROLLED*Time.deltaTime;
		}
		else
		{
            mCurGoalDirection = Vector3.Cross(Entity.Rigid.angularVelocity, Vector3.up);

            lerpRate = CONST.TURN_SPEED_NORMAL*Time.deltaTime;
		}
		
		// With no input and no spin the cross product is zero, so the current forward is kept as
		// the goal.
		if(mCurGoalDirection == Vector3.zero)
		{
			mCurGoalDirection = transform.forward;
		}

        // Turns by at most lerpRate radians this frame, so the turn speed constants are in radians
        // per second.
        mCurDirection = Vector3.RotateTowards(mCurDirection, mCurGoalDirection, lerpRate, 1.0f);
        mCurDirectionRot = Quaternion.LookRotation(mCurDirection);
    }

    protected void UpdateCurRollRot()
    {
        //calculate axis
        Vector3 rollVec = -Entity.Rigid.angularVelocity;
        
        //calculating rotation of cat
        if(!mIsRolling)
        {
            float angle = GetStandAngle();
            
            mCurRollRot = Quaternion.AngleAxis(angle, rollVec);
        }
        else //is roling
        {
            int stillRoll = CheckIsStillRolling();
            if(stillRoll >= 0)
            {
                //continue to roll
                float rollFactor = 0.6f;
                if(stillRoll == 1)
                {
                    rollFactor = 0.5f;
                }
                // While stunned, the ball's rotation counts at 0.6, otherwise at 0.5; for example,
                // 30 degrees of ball rotation while falling adds 15.
                Quaternion curRot = Entity.transform.rotation;
                mEntityRolledAngle += Quaternion.Angle(mLastRollRot, curRot)*rollFactor;
                mLastRollRot = curRot;
                
                //calculate cat's angle
                mCatRolledAngle = Mathf.Lerp(mCatRolledAngle, mBeginRollAngle - mEntityRolledAngle, 40.0f*Time.deltaTime);
                
                mCurRollRot = Quaternion.AngleAxis(mCatRolledAngle, rollVec); 
            }
            else
            {
                //roll stop
                float goalAngle = GetStandAngle();
                
                // Eases the tumble back to the standing tilt; mIsRolling clears only after more
                // than one second here, so the cat keeps settling before input steering returns.
                mCatRolledAngle = Mathf.LerpAngle(mCatRolledAngle, goalAngle, 6.0f*Time.deltaTime);
            
                mBufferTime += Time.deltaTime;
                if(mBufferTime > 1.0f)
                {
                    mIsRolling = false;
                }
                
                mCurRollRot = Quaternion.AngleAxis(mCatRolledAngle, rollVec);
            }
        }
    }
	
	//*** Event function
	public void DoFinish()
	{
		Finished = true;
		
		// Flattened to the horizontal plane so the cat faces the camera without pitching.
		Vector3 facing = -CameraController.Instance.transform.forward;
		facing.y = 0;
		
		mCurDirectionRot = Quaternion.LookRotation(facing);
		transform.rotation = mCurDirectionRot;

		AnimController.speed = 1.0f;
		AnimController.Play("A_play");
	}

	//*** inherited
	private void LateUpdate()
	{
		// Once Finished is set by DoFinish, this returns early so the finish pose is not
		// overwritten; it also returns early before Init has bound an Entity.
		if(Finished
			|| Entity == null)
		{
			return;
		}

		mCurAngularMag = Entity.Rigid.angularVelocity.magnitude;

        float angularRate = mCurAngularMag/Entity.DataPref.MaxAngular;

		// Animation speed is 6 at MaxAngular and 0 when the ball is still.
		AnimController.speed = 6.0f*angularRate;
		
		// The roll check must come before UpdateCurRollRot, which branches on mIsRolling. The
		// direction rotation is needed before the two are combined.
		CheckShouldRoll();

        //calculate cur rotation
        //update cur direction rot, described as a quaternion
        UpdateCurDirectionRot();

        //update cur roll rot, described as a quanternion
        UpdateCurRollRot();

        //combine direction and roll rotation
        transform.rotation = mCurRollRot*mCurDirectionRot;

        //update position
        transform.position = mCurRollRot*mOriOffset + Entity.transform.position;
	}
}
