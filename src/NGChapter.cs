/*
 * Drives one chapter panel of four level slots inside an NGLevels selector and remembers which
 * slot is highlighted. Activate shows the panel and highlights a slot by index. OnClickLevel maps
 * a tapped slot back to its index. For a locked slot it offers unlocking, or the store if the
 * player has too few gems. Otherwise it writes the level index into the owner's selected-level
 * view and closes the owner.
 */
using UnityEngine;

public class NGChapter : MonoBehaviour {
		
	public NGLevels Owner;
	public NGChapterLevel ID0;
	public NGChapterLevel ID1;
	public NGChapterLevel ID2;
	public NGChapterLevel ID3;
	
	protected NGChapterLevel mLastSelection;
	public NGChapterLevel LastSelection{get{return mLastSelection;}}
	
	public void Deactivate(){
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// An id outside 0–3 stores ID0 but returns before Select, so no slot is highlighted.
	/// </summary>
	public void Activate(int id){
		gameObject.SetActive(true);
		
		ID0.Activate();
		ID1.Activate();
		ID2.Activate();
		ID3.Activate();
		if (id == 0){
			mLastSelection = ID0;
		}else if (id == 1){
			mLastSelection = ID1;	
		}else if (id == 2){
			mLastSelection = ID2;	
		}else if (id == 3){
			mLastSelection = ID3;	
		}
		else {
			mLastSelection = ID0;
			return;
		}
		
		mLastSelection.Select();
	}
	
	public void OnClickLevel(){
		
		AudioController.Play("ui_tap2");
		
		GameObject go = UICamera.currentTouch.current;
		// The slot is identified by the tapped object's parent name; any name other than "0", "1"
		// or "2" maps to slot 3.
		string strIndex = go.transform.parent.name;
		
		NGChapterLevel newSel = null;
		int ID = 0;
		
		if (strIndex=="0"){
			newSel = ID0;
			ID = 0;
		}
		else if (strIndex=="1"){
			newSel = ID1;
			ID = 1;
		}
		else if (strIndex=="2"){
			newSel = ID2;
			ID = 2;
		}
		else {
			newSel=ID3;
			ID =3;
		}
			
		if (newSel.MyType == NGChapterLevel.EType.Locked){
		
			if (GameManager.Instance.PData.GemsCount < 12){
				GameManager.GUIMgr.GUIDlg.Activate(StringTable.GetString ("info_not_enoughgems_gostore"), new NGDialogue.DOK(OnGoToStore), null, NGDialogue.EType.Normal, 12, false, false, false);
			}
			else {	
				GameManager.GUIMgr.GUIDlg.Activate(StringTable.GetString ("info_unlock_level"), new NGDialogue.DOK(OnUnlockStages), null, NGDialogue.EType.Normal, 12, false, false, false);
				
			}
		
			
			return;
		}
		
		int idStage = Owner.LastSelection.MyId;
		// Each stage holds four levels, so stage 2, slot 1 gives level index 9.
		int levelIndex = idStage * 4 + ID;
		
		Owner.SelectedLevel.CurSelectLevelIndex = levelIndex;
		Owner.SelectedLevel.Refresh();
			
		// Tapping the already-highlighted slot skips the highlight swap but still closes the
		// owner.
		if (newSel == mLastSelection){
			Owner.Deactivate();
			return;
		}
		else {
			mLastSelection.UnSelect();
			newSel.Select();
			mLastSelection = newSel;			
		}
		
		Owner.Deactivate();
		
	}
	
	public void OnUnlockStages(){
						
		// Gems are checked again here because this runs later, from the dialog's confirm callback.
		if (GameManager.Instance.PData.GemsCount < 12){
			GameManager.GUIMgr.GUIDlg.Activate(StringTable.GetString ("info_not_enoughgems_gostore"), new NGDialogue.DOK(OnGoToStore), null, NGDialogue.EType.Normal, -1, false, false, false);
		}
		else {
			
			// The 12 gems are deducted and the data saved before the gem display is refreshed.
			GameManager.Instance.PData.GemsCount = (int)GameManager.Instance.PData.GemsCount - 12;			
			GameManager.Instance.PData.IslevelUnlocked = true;
			GameManager.Instance.PData.Save();
			GameManager.GUIMgr.RefreshGemCount();
			
	        GameManager.GUIMgr.MenuUI.GUILevelSelector.Activate();
	        
			AudioController.Play("ui_buy");			
		}
	}
	
	public void OnGoToStore(){
			
		GameManager.GUIMgr.MenuUI.GUILevelSelector.Deactivate();
		GameManager.GUIMgr.MenuUI.GUIStore.Activate();

	}
	
	
}
