/*
 * Cannon that acts only while the player is within FOW. T1 fires on a fixed interval. T2 turns
 * toward the player, fires, then pauses before aiming again. LateUpdate picks the behaviour each
 * frame and does nothing while the game is paused.
 */
using UnityEngine;

public class Cannon : MonoBehaviour {
	
	public enum EType
	{
		T1,
		T2,
	};
	
	public enum EState
	{
		Aim,
		Pause,
	};

	public EType Type = EType.T1;
	public float FireInterval = 0.5f;
	public float PauseTime = 0.5f;
	public float FOW = 10.0f;
	public string BallName = "ball1";
	public float MaxTurnAngle = -1;

    protected float mElapsedTime = 0.0f;
    protected EState mState = EState.Aim;
	protected Quaternion mOriRot;
	protected bool mIsFirstFire = true;

	void Start()
	{
		// Facing at start; MaxTurnAngle is measured from this, not from the current rotation.
		mOriRot = Quaternion.LookRotation( transform.forward, transform.up );
	}

	void FireABall()
	{
		CannonBall ball = GameManager.Instance.InstantiateCannonBall( BallName, transform.forward );
		ball.Rigid.Sleep();
		ball.transform.position = transform.position;
		ball.transform.rotation = transform.rotation;


		Xft.XffectComponent effect = GameManager.Instance.EffectCache.GetEffect( "cannon_fire" );
		effect.transform.position = transform.position + transform.forward*1.0f;
		effect.Active();

		iTween.ShakeScale( this.gameObject, new Vector3( 0.2f, 0.2f, 0.2f ), 0.2f );
		AudioController.Play( "s_cannonshot" );
	}

	void UpdateRotation()
	{
	}

	void UpdateAim()
	{
		PlayerEntity player = GameManager.Instance.Player;
		Vector3 dir = player.transform.position - transform.position;
		dir.y = 0.0f;

		Quaternion dstRot = Quaternion.LookRotation( dir, transform.up );
		float dstAngle =  Quaternion.Angle( mOriRot, dstRot );
		// Past the turn limit the cannon neither turns nor advances its timer, so it holds fire
		// until the player is back inside the arc.
		if( MaxTurnAngle>0 && dstAngle>=MaxTurnAngle )
			return;

		// Eases a fraction deltaTime*5 of the way each frame, about 0.083 at 60 fps.
		transform.rotation = Quaternion.Slerp( transform.rotation, dstRot, Time.deltaTime*5f );

		mElapsedTime += Time.deltaTime;
		if( mElapsedTime>FireInterval )
		{
			mElapsedTime = 0.0f;
			mState = EState.Pause;
			FireABall();
		}
	}
	
	void UpdatePause()
	{
		mElapsedTime += Time.deltaTime;
		if( mElapsedTime>PauseTime )
		{
			mElapsedTime = 0.0f;
			mState = EState.Aim;
		}
	}

	void AutoFire()
	{
		mElapsedTime += Time.deltaTime;
		if( mElapsedTime>FireInterval )
		{
			mElapsedTime = 0.0f;
			FireABall();
		}
	}

	void UpdateT1()
	{
		// Fires at once on the first in-range frame; AutoFire then adds one shot every
		// FireInterval.
		if( mIsFirstFire )
		{
			FireABall();
		}

		AutoFire();
	}

	void UpdateT2()
	{
		if( mState == EState.Aim )
		{
			UpdateAim();
		}
		else
		{
			UpdatePause();
		}
	}

	void LateUpdate()
	{
		if( GameManager.Instance.mState == GameManager.EGameState.Pause )
			return;
		
		PlayerEntity player = GameManager.Instance.Player;
		// Compares squared distances, so with FOW 10 the player must be within a squared distance
		// of 100.
		if( (transform.position-player.transform.position ).sqrMagnitude > FOW*FOW )
		{
			mIsFirstFire = true;
			mElapsedTime = 0.0f;
			return;
		}

		switch( Type )
		{
		case EType.T1:
			UpdateT1();
			break;
		case EType.T2:
			UpdateT2();
			break;
		default:
			break;
		}
		// Cleared only after an in-range frame, so T1's immediate shot happens once per entry into
		// range.
		mIsFirstFire = false;
	}

	void OnDrawGizmos()
	{
		Gizmos.DrawWireSphere( transform.position, FOW );
	}
}
