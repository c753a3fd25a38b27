/*
 * Plays a heal effect from the player's on-screen position toward the HP icon being refilled, then
 * ends after one second. The icon is chosen from LevelHp, and the effect's gravity and collision
 * goals are aimed at it.
 */
using UnityEngine;

public class HealEvent : BBaseEvent
{
	protected Xft.XffectComponent mXffect;
	
	public HealEvent() : base(EType.Heal, 0, -1)
	{
	}
	
	public override void OnEnter()
	{
		mXffect = GameManager.EffectMgr.GetEffect("heal");
	
		PlayerEntity player = GameManager.Instance.Player;
		// The player's screen centre is converted to world space through the UI camera, and z is
		// then taken from the HP panel so the effect lies on its plane.
		mXffect.transform.position = GameManager.GUIMgr.UICam.ScreenToWorldPoint(player.GetScreenPosCenter());
		Vector3 pos = mXffect.transform.position;
		pos.z = GameManager.GUIMgr.GUIHpMgr.transform.position.z;
		mXffect.transform.position = pos;

        int hp = GameManager.Instance.PData.LevelHp;
        GameObject hpObj = null;
        // LevelHp 0, 1 and 2 target Hp1, Hp2 and Hp3. At 3 the target is Hp4 when HP is full and
        // Hp3 otherwise. Any higher value targets Hp4.
        if(hp == 0)
        {
            hpObj = GameManager.GUIMgr.GUIHpMgr.Hp1.gameObject; 
        }
        else if(hp == 1)
        {
            hpObj = GameManager.GUIMgr.GUIHpMgr.Hp2.gameObject;
        }
        else if(hp == 2)
        {
            hpObj = GameManager.GUIMgr.GUIHpMgr.Hp3.gameObject;
        }
        else if(hp == 3)
        {
            if(GameManager.Instance.PData.IsHpFull)
            {
                hpObj = GameManager.GUIMgr.GUIHpMgr.Hp4.gameObject;
            }
            else
            {
                hpObj = GameManager.GUIMgr.GUIHpMgr.Hp3.gameObject;
            }
        }
        else
        {
            if(!GameManager.Instance.PData.IsHpFull)
            {
                Debug.LogError("somethig wrong with heal hp!");
            }
            hpObj = GameManager.GUIMgr.GUIHpMgr.Hp4.gameObject;
        }
        

        mXffect.SetGravityGoal(hpObj.transform, "heal");
        mXffect.SetCollisionGoalPos(hpObj.transform, "heal");    
        
		mXffect.Active();
		
		GameManager.Instance.CanHeal = true;
	}
	
	public override void Update ()
	{
		base.Update();
		
		// This uses the base elapsed time, which starts on the first Update, so the event lasts
		// just over one second.
		if(mElapsedTime > 1.0f)
		{
			mIsDone = true;
		}
	}
}
