/*
 * Drives the cat picker in the menu. Activate highlights the cat saved in the player data's
 * LevelCatId (1 to 3), fills the Speed, Friction and Drag bars from the S, F and D arrays, and
 * either shows the play controls or, for a locked cat, the prize and buy button. OnSelectCat
 * handles taps on a cat. It moves the highlight, tells MenuCat to change cat and saves the new id.
 * It needs Activate to have run first, because it unselects mLastSelection.
 */
using UnityEngine;

public class NGCatSelector : MonoBehaviour 
{
    public GameObject GUISelectedLevel;
    public GameObject PlayButton;
    public GameObject CatPrize;
    public NGCatName CatName;
    public GameObject CatBuyButton;
    
    public NGMenuCat MenuCat;
    public NGCatSelectorUnit Cat1, Cat2, Cat3;
    
    public UIProgressBar Speed, Friction, Drag;
    
    /// <summary>
    /// S, F and D are indexed 0 to 2, for Cat1, Cat2 and Cat3 in that order.
    /// </summary>
    public float[] S = new float[3];
    public float[] F = new float[3];
    public float[] D = new float[3];
    
    /// <summary>
    /// Starts out empty. Activate is what first sets it.
    /// </summary>
    protected NGCatSelectorUnit mLastSelection;
    
    public void CatNotAvailable()
    {
        PlayButton.SetActive(false);
        GUISelectedLevel.SetActive(false);
        CatPrize.SetActive(true);
        CatName.Deactivate();
        CatBuyButton.SetActive(true);
    }
    
    public void EnablePlay()
    {
        PlayButton.SetActive(true);
        GUISelectedLevel.SetActive(true);
        CatPrize.SetActive(false);
        CatName.Activate();
        CatBuyButton.SetActive(false);
    }
    
    void SetValue(int index)
    {
        // The bars are filled before the lock check, so a locked cat still shows its stats.
        Speed.value = S[index];
        Friction.value = F[index];
        Drag.value = D[index];
        
        // Only index 0 and index 2 are checked against an availability flag. Index 1 (Cat2) always
        // gets the play button.
        if(index == 0 && !GameManager.Instance.PData.Cat1Available)
        {
            CatNotAvailable();
        }
        else if(index == 2 && !GameManager.Instance.PData.Cat3Available)
        {
            CatNotAvailable();
        }
        else
        {
            EnablePlay();
        }
    }
    
    public void Activate()
    {
        gameObject.SetActive(true);
        MenuCat.gameObject.SetActive(true);
        
        Cat1.UnSelect();
        Cat2.UnSelect();
        Cat3.UnSelect();
        
        // Any id other than 1 or 2 (for example 0) selects Cat3, but MenuCat.Activate below still
        // receives the raw id.
        int id = GameManager.Instance.PData.LevelCatId;
        if(id == 1)
        {
            Cat1.Select();
            mLastSelection = Cat1;
            SetValue(0);
            CatName.Refresh(StringTable.GetString("catname1"));
        }
        else if(id == 2)
        {
            Cat2.Select();
            mLastSelection = Cat2;
            SetValue(1);
            CatName.Refresh(StringTable.GetString("catname2"));
        }
        else
        {
            Cat3.Select();
            mLastSelection = Cat3;
            SetValue(2);
            CatName.Refresh(StringTable.GetString("catname3"));
        }
        MenuCat.Activate(id);
    }
    
    public void Deactivate()
    {
        gameObject.SetActive(false);
        MenuCat.gameObject.SetActive(false);
    }
    
    public void OnClickAttrInfo()
    {
        // The name of the tapped object picks the text: "S" shows speed info, "F" shows friction
        // info, and any other name shows drag info.
        string end = UICamera.currentTouch.current.name;
        if(end == "S")
            GameManager.GUIMgr.GUIDlg.Activate(StringTable.GetString("info_S"), null, null, NGDialogue.EType.Info);
        else if(end == "F")
            GameManager.GUIMgr.GUIDlg.Activate(StringTable.GetString("info_F"), null, null, NGDialogue.EType.Info);
        else
            GameManager.GUIMgr.GUIDlg.Activate(StringTable.GetString("info_D"), null, null, NGDialogue.EType.Info);
        AudioController.Play("ui_notify");
    }
    
    public void OnSelectCat()
    {
        AudioController.Play("ui_tap2");
        GameObject go = UICamera.currentTouch.current;
        
        NGCatSelectorUnit unit = null;
        int id = 1;
        
        // The tapped widget is a child of the unit, so the unit's name ("Cat1", "Cat2", anything
        // else meaning Cat3) is read from its parent.
        string name = go.transform.parent.gameObject.name;
        if(name == "Cat1")
        {
            unit = Cat1;
            id = 1;
            // The stats and the name refresh even when the same cat is tapped again.
            SetValue(0);
            CatName.Refresh(StringTable.GetString("catname1"));
        }
        else if(name == "Cat2")
        {
            unit = Cat2;
            id = 2;
            SetValue(1);
            CatName.Refresh(StringTable.GetString("catname2"));
        }
        else
        {
            unit = Cat3;
            id = 3;
            SetValue(2);
            CatName.Refresh(StringTable.GetString("catname3"));
        }
        
        // The highlight swap and the save happen only for a different cat. Retapping the current
        // cat does not restart its tweens or call ChangeCat.
        if(mLastSelection != unit)
        {
            unit.Select();
            mLastSelection.UnSelect();
            mLastSelection = unit;
            
            MenuCat.ChangeCat(id);
            GameManager.Instance.PData.LevelCatId = id;
        }
    }
}
