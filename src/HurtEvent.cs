/*
 * Removes one HP on entry and immediately queues what comes next, then finishes in the same
 * Update.
 */
using UnityEngine;

public class HurtEvent : BBaseEvent
{
	private RevivalEvent mRevivalEvent;
    private AskingEvent mAskingEvent;

	public HurtEvent() : base(EType.Hurt, 0, -1)
	{
	}
	
	public override void OnEnter()
	{
        // At zero HP nothing is reduced or queued.
        if (GameManager.Instance.PData.LevelHp == 0)
        {
            mIsDone = true;
            return;
        }

        GameManager.Instance.PData.ReduceHp();
        GameManager.GUIMgr.GUIHpMgr.ReduceHp();

        // For example, going from 1 HP to 0 queues the gem prompt, while going from 3 HP to 2
        // queues a revival.
        if (GameManager.Instance.PData.LevelHp == 0)
        {
            //show ask-for-revival
            mAskingEvent = new AskingEvent();
            GameManager.EventMgr.AddEvent(mAskingEvent);
        }
        else
        {
		    mRevivalEvent = new RevivalEvent();
		    GameManager.EventMgr.AddEvent(mRevivalEvent);
        }
		
        mIsDone = true;
	}
}
