/*
 * Plays the level-finish sequence in two timed steps: the player loses control and the game state
 * is set to Pause. After 0.3 s the camera closes in, the cat plays its finish pose and fireworks
 * start. After another 1.5 s the scoreboard opens and the event ends.
 */
using UnityEngine;

public class FinishEvent : BBaseEvent
{
	public enum EStep
	{
		Step1 = 0,
		Step2
	}
	
	/// <summary>
	/// It starts at Step1 because an enum field defaults to 0.
	/// </summary>
	protected EStep mStep;
	protected FinishPoint mTarget;
	
	protected float mElapsedTime;
	
	public FinishEvent(FinishPoint target) : base(EType.Revival, 0, -1)
	{
		mTarget = target;
	}
	
	public override void OnEnter()
	{
		PlayerEntity player = GameManager.Instance.Player;
		player.State = EState.NoControl;
		
		
		GameManager.Instance.mState = GameManager.EGameState.Pause;
		
		mElapsedTime = 0;
	}
	
	private void UpdateStep1()
	{
		PlayerEntity player = GameManager.Instance.Player;

		mElapsedTime += Time.deltaTime;
		// With frames at 0.25 s and 0.32 s, the first only turns the finish collider solid and the
		// second runs the rest of step one.
		if(mElapsedTime > 0.2f)
		{
			mTarget.Collider.isTrigger = false;
		}
		
		if(mElapsedTime > 0.3f)
		{
			CameraController.Instance.GoalOffsetZ = 1.4f;
			CameraController.Instance.GoalOffsetY = 0.2f;
			
			GameManager.Instance.Cat.DoFinish();
			GameManager.Instance.Player.Deactivate();
			
			mStep = EStep.Step2;
			
			Xft.XffectComponent finish = GameManager.Instance.EffectCache.GetEffect("finish_fireworks");
			finish.transform.position = player.transform.position;
			finish.Active();
			
			AudioController.Play("s_star");
			
			if(GameManager.Instance.CurLevel.SkyEffect != null)
			{
				GameManager.Instance.CurLevel.SkyEffect.StopSmoothly(1.0f);
			}
			// The timer is reset so that step two measures its 1.5 s from the switch.
			mElapsedTime = 0;
		}
	}
	
	private void UpdateStep2()
	{
		mElapsedTime += Time.deltaTime;
		if(mElapsedTime > 1.5f)
		{
			mElapsedTime = 0;
			GameManager.GUIMgr.GUIScoreBoard.Activate();
			mIsDone = true;
		}
	}
	
	public override void Update()
	{
		base.Update();
		switch(mStep)
		{
		case EStep.Step1:
			UpdateStep1();
			break;
		case EStep.Step2:
			UpdateStep2();
			break;
		}
	}
}
