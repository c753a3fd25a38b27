/*
 * Plays a water splash and a ripple at the player, with the ripple following the player until
 * something marks the event done.
 */
using UnityEngine;

public class RippleEvent : BBaseEvent
{
	protected Xft.XffectComponent mXffect;
	protected PlayerEntity mPlayer;
	protected bool mIsFading;
	
	public RippleEvent(PlayerEntity player) : base(EType.Xffect, 0, -1)
	{
		mPlayer = player;
		mIsFading = false;
	}
	
	public override void Update()
	{
		base.Update();
		
		// The duration is -1, so only an outside IsDone setter can finish this event. EventManager
		// runs one more Update before checking IsDone, and that Update stops the emission.
		if(mIsDone)
		{
			mXffect.StopEmit();
			return;
		}
		
		mXffect.transform.position = mPlayer.transform.position + Vector3.up*0.3f;
	}
	
	public override void OnEnter()
	{
		Xft.XffectComponent splash = GameManager.EffectMgr.GetEffect("water_splash");
		splash.transform.position = mPlayer.transform.position;
		splash.Active();
		
		mXffect = GameManager.EffectMgr.GetEffect("ripple");
		mXffect.transform.position = mPlayer.transform.position;
		mXffect.Active();
	}
}
