/*
 * Shows a dust effect at the player for four seconds, trailing along the player's velocity, then
 * stops its emission.
 */
using UnityEngine;

public class DustEvent : BBaseEvent
{
	protected Xft.XffectComponent mXffect;
	protected PlayerEntity mPlayer;
	/// <summary>
	/// This counter is separate from the base class's elapsed time and is advanced only by this
	/// event's Update.
	/// </summary>
	protected float mElapsedTime;
	
	public DustEvent(PlayerEntity player) : base(EType.Xffect, 0, -1)
	{
		mPlayer = player;
		mElapsedTime = 0;
	}
	
	public override void Update()
	{
		base.Update();
		mElapsedTime += Time.deltaTime;
		if(mElapsedTime > 4)
		{
			mIsDone = true;
			mXffect.StopEmit();
			return;
		}
		
		// The effect sits half a unit below the player and half a unit ahead along the direction
		// of travel.
		mXffect.transform.position = mPlayer.transform.position - Vector3.up*0.5f + mPlayer.Rigid.velocity.normalized*0.5f;
		mXffect.transform.rotation = Quaternion.LookRotation(mPlayer.Rigid.velocity);
	}
	
	public override void OnEnter()
	{
		mXffect = GameManager.EffectMgr.GetEffect("dust");
		mXffect.transform.position = mPlayer.transform.position - Vector3.up*0.5f + mPlayer.Rigid.velocity.normalized*0.5f;
		mXffect.Active();
	}
}
