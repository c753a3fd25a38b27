using UnityEngine;

public class CatVisual : MonoBehaviour
{
	//*** data member
	protected Animator mAnimator;
	public PlayerEntity Owner;
	
	//*** local data
	protected Vector3 mOriOffset;
	protected EState mLastState;
	
	protected Quaternion mOriRollingRot;
	protected int mRollingCircles;
	protected float mRockRollTime;
	
	protected bool mIsIdle; //if idle, cat needs to play idle animation
	protected float mIdleTime;
	
	//*** property
	public Animator AnimController
	{
		get 
		{
			if(mAnimator == null)
			{
				mAnimator = GetComponent<Animator>();
			}
			return mAnimator;
		}
	}
	
	//*** function
	public void Init(PlayerEntity owner)
	{
		mOriOffset = transform.position - owner.transform.position;
		Owner = owner;
		AnimController.speed = 1.0f;
		AnimController.Play("A_walk");
		
		mLastState = Owner.State;
	}
	
	private void UpdatePosition()
	{
		transform.position = Owner.transform.position + mOriOffset;
	}
	
	private void UpdatePose(float angular, float sqrV)
	{
		// The rate is relative to the rigidbody's own max angular velocity.
		float playRate = angular/Owner.Rigid.maxAngularVelocity;
			
		AnimController.speed = 6.0f*playRate;
		
		if(!AnimController.IsInTransition(0))
		{
			// The thresholds are squared speeds: above 15 the cat switches to A_walk2, below 12 to
			// A_walk, and between them it keeps its current clip.
			if(sqrV > 225)
			{
				//speed is over 15.0
				AnimController.CrossFade("A_walk2", 2.0f, 0);
			}
			else if(sqrV < 144)
			{
				//speed is less than 12.0f
				AnimController.CrossFade("A_walk", 3.0f*playRate, 0); //to prevent blending crash
			}
		}
		
		// Near stillness the fade length shrinks toward zero, so the switch to walk is almost
		// instant.
		if(playRate <= 0.1f)
		{
			AnimController.CrossFade("A_walk", 1.0f*playRate, 0);
		}
	}
	
	private void UpdatePoseNew(float angular, float sqrV, Vector2 input)
	{
		float playRate = angular/Owner.Rigid.maxAngularVelocity;
			
		AnimController.speed = 6.0f*playRate;
	
		// 1.0 means a speed of 12; at or below half that, a strong push of length about 0.95 or
		// more picks A_walk2.
		float playRatio = sqrV/(12.0f*12.0f);
		
		if(!AnimController.IsInTransition(0))
		{
			if(playRatio <= 0.5f)
			{
				if(input.sqrMagnitude >= 0.9f)
				{
					AnimController.CrossFade("A_walk2", 2.0f, 0);
				}
				else
				{
					AnimController.CrossFade("A_walk", 3.0f*playRate, 0);
				}
			}
			else
			{
				AnimController.CrossFade("A_walk", 3.0f*playRate, 0); //to prevent blending crash
			}
		}
	}
	
	private void UpdateRotation(float angular, Vector3 input)
	{
		Vector3 face;
		float lerpRate = Time.deltaTime*10.0f;
		if(input.sqrMagnitude > 0.2f)
		{
			face = input;
		}
		else
		{
			// Without input the cat turns at half rate toward the roll direction.
			lerpRate *= 0.5f;
			face = Vector3.Cross(Owner.Rigid.angularVelocity, Vector3.up);
		}
		
		// A still ball with no input gives a zero vector here.
		face.Normalize();
		
		Quaternion rot = Quaternion.LookRotation(face);
		transform.rotation = Quaternion.Slerp(transform.rotation, rot, lerpRate);
	}
	
	//set the pose to stun state if the owner is stun
	private bool CheckUpdateStunState()
	{
		return false;
	}
	
	//moving, just play a rolling pose
	private void UpdateMovingState()
	{
		UpdatePosition();
		
		float angular = Owner.Rigid.angularVelocity.magnitude;
		float v = Owner.Rigid.velocity.sqrMagnitude;
		Vector3 input = GameManager.GUIMgr.GetForceInput();
		
		UpdateRotation(angular, input);
		UpdatePose(angular, v);
	}
	
	//check if owner is idle, if do, play idle pose
	private bool CheckUpdateIdle()
	{
		// Spin below 2 rad/s counts as idle; the idle clip starts only after more than 2 seconds.
		if(Owner.Rigid.angularVelocity.sqrMagnitude < CONST.IDLE_ANG_THRESHOLD * CONST.IDLE_ANG_THRESHOLD)
		{
			mIsIdle = true;
		}
		else
		{
			mIsIdle = false;
			mIdleTime = 0;
		}
		
		if(mIsIdle)
		{
			mIdleTime += Time.deltaTime;
			if(mIdleTime > CONST.IDLE_CHECK_TIME)
			{
				//*** play idle pose
				if(!AnimController.IsInTransition(0))
				{
					AnimController.speed = 2.0f;
					AnimController.CrossFade("B_idle", 1.0f, 0);
				}
			}
		}
		
		// Idle frames still move the cat with the ball, because LateUpdate returns early.
		transform.position = mOriOffset + Owner.transform.position;
		
		return mIsIdle;
	}

	//*** inherited
	private void LateUpdate()
	{
		if(CheckUpdateIdle())
		{
			return; //do nothing further as Cat is idle
		}
		
		UpdateMovingState();
	}
}
