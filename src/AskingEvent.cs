/*
 * Asks the player, with the game paused, whether to spend one gem to continue; HurtEvent queues it
 * when HP reaches zero. OK with at least one gem spends it, saves, resumes, restores HP and queues
 * a RevivalEvent. Cancel, the no-gems dialog's buttons or a four-second timeout all go through
 * OnCancel, which resumes and queues a load of the Menu scene.
 */
using UnityEngine;

public class AskingEvent : BBaseEvent
{
	protected float myElapsedTime;
	
	/// <summary>
	/// A duration of -1 means the base Update never finishes this event, so only the callbacks or
	/// the timeout set mIsDone.
	/// </summary>
	public AskingEvent() : base(EType.Asking, 0, -1)
	{
	}
	
	public override void OnEnter()
	{
		AudioController.Play("ui_notify");
		GameManager.GUIMgr.GUIDlg.Activate(StringTable.GetString("info_revial"), 
			new NGDialogue.DOK(OnOK),
			new NGDialogue.DCancel(OnCancel),
			NGDialogue.EType.Normal,
			1, true, true, true);
		GameManager.Instance.Pause();
		
		myElapsedTime = 0;
	}
	
	public override void Update()
	{	 
		base.Update();
		
		myElapsedTime += RealTime.deltaTime;
		// This timer counts from OnEnter and is not reset by the no-gems dialog, so pressing OK at
		// 3 s with no gems leaves 1 s before the timeout cancels.
		if(myElapsedTime >= 4)
		{
			OnCancel();
			GameManager.GUIMgr.GUIDlg.Deactivate();
			AudioController.Play("ui_close");
			mIsDone = true; //done
		}
	}
	
	//*** event function
	public void OnOK()
	{
		int currentGems = (int)GameManager.Instance.PData.GemsCount;
		if(currentGems < 1)
		{
			AudioController.Play("ui_notify");
			//show a no-gems panel
			GameManager.GUIMgr.GUIDlg.Activate(StringTable.GetString("info_not_enough_gems"), 
				new NGDialogue.DOK(OnCancel), 
				new NGDialogue.DCancel(OnCancel), 
				NGDialogue.EType.Info,
				1, false, false, false);
			return;
		}
		
		//consume
		GameManager.Instance.PData.GemsCount--;
		GameManager.Instance.PData.Save();
		
		//let the game continue
		GameManager.Instance.Resume();
		
		//add revival event
		RevivalEvent e = new RevivalEvent();
		GameManager.EventMgr.AddEvent(e);
		
		GameManager.Instance.PData.RestoreHp();
		GameManager.GUIMgr.GUIHpMgr.RestoreHp();
		
		mIsDone = true;
	}
	
	public void OnCancel()
	{
		if(!GameManager.ReplayMgr.BestReplay.Finished)
		{
			GameManager.ReplayMgr.SaveCurRecords(false);
		}
		
		GameManager.Instance.Resume();
		LoadLevelEvent e = new LoadLevelEvent("Menu");
		GameManager.EventMgr.AddEvent(e);
		
		mIsDone = true;
	}
	
	public void OnCancel2()
	{
		GameManager.Instance.Resume();
		LoadLevelEvent e = new LoadLevelEvent("Menu");
		GameManager.EventMgr.AddEvent(e);
		
		mIsDone = true;
	}
}
