/*
 * After the player touches it, waits Delay seconds and drops one fireball from Height above this
 * object through GameManager. mReleased blocks further drops until OnRevert or OnActivate resets
 * it.
 */
using UnityEngine;

public class FireBallTrigger : MonoBehaviour
{
	public float Delay = -1.0f;
	public float Height = 14.0f;
	public string FireBall = "fireball";
	
	protected bool mIsActivated = false;
	protected float mElapsedTime = 0.0f;
	protected bool mReleased = false;
	
	public void OnActivate()
	{
		mIsActivated = false;
		mElapsedTime = 0.0f;
		mReleased = false;
	}
	
	public void OnRevert()
	{
		mIsActivated = false;
		mElapsedTime = 0.0f;
		mReleased = false;
	}
	
	void ReleaseFireBall()
	{
		if( mReleased )
			return;
		GameManager.Instance.InstantiateFireBall( FireBall, transform.position+Vector3.up*Height );
		mReleased = true;
	}
	
	void Update()
	{
		if( !mIsActivated )
			return;
		
		mElapsedTime += Time.deltaTime;
		// The default Delay of -1 is always exceeded, so the drop happens on the first frame after
		// contact.
		if( mElapsedTime>Delay )
		{
			ReleaseFireBall();
			mIsActivated = false;
		}
	}
	
	void OnCollisionEnter( Collision collision )
	{
		if( !GameTools.CheckPlayerCollision( collision ) )
			return;
		mIsActivated = true;
	}
	
}
