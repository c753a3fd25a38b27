/*
 * Shows up to four HP nodes and keeps them in step with the HP level and the IsHpFull flag in
 * saved player data. The fourth node is shown only while IsHpFull is set, and the 12-gem purchase
 * sets it. OnBuyFullHp pauses the game and opens a confirm dialog. Every outcome of that dialog
 * resumes the game, either directly or through DoCancel.
 */
using UnityEngine;

public class NGHpMgr : MonoBehaviour {

	public NGHp Hp1;
	public NGHp Hp2;
	public NGHp Hp3;
	public NGHp Hp4;
	
	protected GameManager.EGameState mlastState;

	public void Activate()
	{
		gameObject.SetActive(true);
		Hp1.Activate();
		Hp2.Activate();
		Hp3.Activate();
		
		if (GameManager.Instance.PData.IsHpFull)
			Hp4.Activate();
		else
			Hp4.Disable();
	}
	
	public void Deactivate()
	{
		gameObject.SetActive(false);
	}
	
	public void AddHp()
	{
        AudioController.Play("s_heal");
		NGHp newHpNode;
		int level = GameManager.Instance.PData.LevelHp;
		// Level 2 activates Hp2; any level outside 1 to 3 falls through to Hp4 and logs an error
		// unless HP is marked full.
		if (level == 1)
		{
			newHpNode = Hp1;
		}
		else if (level == 2)
		{
			newHpNode = Hp2;
		}
		else if (level == 3)
		{
			newHpNode = Hp3;
		}
		else
		{
			if (GameManager.Instance.PData.IsHpFull == false)
				Debug.LogError("something wrong with add hp!");
			
			newHpNode = Hp4;
		}
		
		newHpNode.Activate();
	}
	
	public void RestoreHp()
	{
        AudioController.Play("s_heal");
		Hp1.Activate();
		Hp2.Activate();
		Hp3.Activate();
		
		if (GameManager.Instance.PData.IsHpFull == true)
			Hp4.Activate();
		else
			Hp4.Disable();
	}
	
	public void ReduceHp()
	{
        AudioController.Play("s_hurt");
		int level = GameManager.Instance.PData.LevelHp;
		// Each level hides the node one above it: level 3 hides Hp4 and level 0 hides Hp1. Any
		// other level only logs an error.
		switch(level) {
		case 3:  	
			Hp4.Deactivate();
			if (GameManager.Instance.PData.IsHpFull == false)
				Debug.LogError("something wrong with add hp!");
			break;
		case 2:
			Hp3.Deactivate();
			break;
		case 1:
			Hp2.Deactivate();
			break;
		case 0:
			Hp1.Deactivate();
			break;
		default:
			Debug.LogError("error to reduce hp! please check it!");
			break;
		}
	}

	public void OnBuyFullHp()
	{
		// Does nothing when HP is already full or the game is not in the Game state.
		if (GameManager.Instance.PData.IsHpFull == true ||	
		    GameManager.Instance.mState != GameManager.EGameState.Game)
			return;
        AudioController.Play("ui_notify");
		GameManager.Instance.Pause();
		GameManager.GUIMgr.GUIDlg.Activate(StringTable.GetString ("info_buyfullhp"),
			                                   DoBuyHp,DoCancel,
			                                   NGDialogue.EType.Normal, 12, 
			                                   false, true, false);
	}
	
	public void DoBuyHp()
	{
		int gems = GameManager.Instance.PData.GemsCount;
		// With 15 gems the purchase leaves 3. The flag is set before RestoreHp runs, so that call
		// also shows Hp4.
		if (gems	>= 12)
		{
			GameManager.Instance.PData.GemsCount -= 12;
			GameManager.Instance.PData.IsHpFull = true;
			GameManager.Instance.PData.Save();
			GameManager.Instance.PData.RestoreHp();
			RestoreHp();
			GameManager.Instance.Resume();
			AudioController.Play("ui_buy");
		}
		else
		{
			GameManager.GUIMgr.GUIDlg.Activate(StringTable.GetString ("info_not_enough_gems"),
			                                   DoCancel	,DoCancel,
			                                   NGDialogue.EType.Info, 12, false, false, false);	
		}
	}
	
	public void DoCancel(){
		GameManager.Instance.Resume();
	}

}
