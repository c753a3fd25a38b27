/*
 * Returns the player to the last checkpoint behind a screen transition, on a timeline measured by
 * the base elapsed time. At SHUT_TIME the level is reset and the revival effect starts. At
 * SHUT_TIME plus PAUSE_TIME plus 1.7 s the effect fades over 0.5 s, and 1.2 s later the event
 * ends. The InRevival helper state on the player marks a revival in progress.
 */
using UnityEngine;

public class RevivalEvent : BBaseEvent
{
	public enum EStep
	{
		Step1 = 0,
		Step2,
		Step3
	}
	protected EStep mStep;
	
	protected Xft.XffectComponent mEffect;
	
	/// <summary>
	/// True once the player has been moved back to the checkpoint.
	/// </summary>
	public bool IsFinished = false;
	
	public RevivalEvent() : base(EType.Revival, 0, -1)
	{
	}
	
	public override void OnEnter()
	{
		GameManager.GUIMgr.GUITransition.Activate();
		
		// A second revival that starts while one is running ends at once. The transition is still
		// activated, and the running revival clears the state.
		if(GameManager.Instance.Player.CheckHelperState(PlayerEntity.EHlperState.InRevival))
		{
			Debug.LogError("revival event should not be callled duplicated, please frozen the player while in InRevival process!");
			mIsDone = true;
			return;
		}
		
		GameManager.Instance.Player.SetHelperState(PlayerEntity.EHlperState.InRevival, true);
		
		IsFinished = false;
	}
	
	public override void OnExit ()
	{
		base.OnExit();   
	}
	
	private void UpdateStep1()
	{
		// The base elapsed time is used because it counts Time.deltaTime from the first Update,
		// which matches when the transition is activated.
		if(mElapsedTime >= NGTransition.SHUT_TIME)
		{
			//the tranisition has fully been displayed now
			//return level-state
			GameManager.Instance.CurLevel.ReturnToLastCheckPoint();
			GameManager.Instance.Player.Rigid.Sleep();
			mStep = EStep.Step2; //open
			
			mEffect = GameManager.Instance.EffectCache.GetEffect("revival");
			mEffect.Active();
			IsFinished = true;
			
			GameManager.Instance.Player.SetHelperState(PlayerEntity.EHlperState.InRevival, false);
		}
	}

	private void UpdateStep2()
	{
		mEffect.transform.position = GameManager.Instance.Player.transform.position;
		
		if(mElapsedTime >= NGTransition.SHUT_TIME + NGTransition.PAUSE_TIME + 1.7f)
		{
			mEffect.StopSmoothly(0.5f);
			mStep = EStep.Step3;
		}
	}
		
	private void UpdateStep3()
	{
		mEffect.transform.position = GameManager.Instance.Player.transform.position;
		
		if(mElapsedTime >= NGTransition.SHUT_TIME + NGTransition.PAUSE_TIME + 1.7f + 1.2f)
		{
			mIsDone = true;
		}
	}

	public override void Update ()
	{
		base.Update();
		
		// Ends at once if the menu state is active or no level is loaded, such as after a cancel
		// has loaded the Menu.
		if(GameManager.Instance.mState == GameManager.EGameState.ManinMenu
			|| GameManager.Instance.CurLevel == null)
		{
			mIsDone = true; //exit immediately to make sure no crash
			return;
		}
		
		switch(mStep)
		{
		case EStep.Step1:
			UpdateStep1();
			break;
		case EStep.Step2: //open
			UpdateStep2();
			break;
		case EStep.Step3:
			UpdateStep3();
			break;
		}
	}
}
