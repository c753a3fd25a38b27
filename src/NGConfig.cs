/*
 * The in-game settings panel. It shows and saves the controller type and sound options, and offers
 * close, back to menu and retry. Activate copies the player data into the toggles. Toggle handlers
 * write changes back into the player data, and Deactivate saves it. The menu and retry buttons
 * open a confirmation dialogue whose OK callbacks resume the game and queue a LoadLevelEvent.
 */
using UnityEngine;

public class NGConfig : MonoBehaviour 
{
    public UIToggle SoundToggle;
    public UIToggle TT; // Traditional Toggle
    public UIToggle TS; // Simplified Toggle
    
    // Make sure user communtication with NGUI.
    protected bool CanToggle;
    
    void Update()
    {
        // Runs every frame while the panel is active, keeping the "Roll" sound category silent.
        AudioController.SetCategoryVolume("Roll", 0f);
        if(Input.anyKeyDown) CanToggle = true;
    }
    
    public void Activate()
    {
        CanToggle = false;
        gameObject.SetActive(true);
        // Reflect the game setting
        int type = GameManager.Instance.PData.ControllerType;
        // ControllerType 0 is EInputType.Traditional. Any other value turns on the Simplified
        // toggle.
        if(type == 0) TT.value = true;
        else TS.value = true;
        
        SoundToggle.value = GameManager.Instance.PData.SoundOn;
    }
    
    public void Deactivate()
    {
        gameObject.SetActive(false);
        // Settings are saved only here, so changes made by the toggle handlers are saved when the
        // panel closes.
        GameManager.Instance.PData.Save();
    }
    
    // Event Handler
    public void OnControllerTypeChanged()
    {
        if(!CanToggle) return;
        
        string name = UIToggle.current.name;
        if(name == "TT") // Traditional Toggle
        {
            GameManager.Instance.PData.ControllerType = (int)GUIManager.EInputType.Traditional;
        }
        else // Simplified Toggle
        {
            GameManager.Instance.PData.ControllerType = (int)GUIManager.EInputType.Simplified;
        }
        // Switches the visible controller straight away, keeping the saved size.
        GameManager.GUIMgr.UseInputController((GUIManager.EInputType)GameManager.Instance.PData.ControllerType, (GUIManager.EInputSize)GameManager.Instance.PData.ControllerSize);
    }
    
    public void OnControllerSizeChanged()
    {
        if(!CanToggle) return;
    }
    
    public void OnSoundToggle()
    {
        GameManager.Instance.PData.SoundOn = UIToggle.current.value;
        if(!GameManager.Instance.PData.SoundOn)
        {
            AudioController.SetGlobalVolume(0f);
        }
        else
        {
            AudioController.SetGlobalVolume(1f);
        }
    }
    
    public void OnClose()
    {
        GameManager.Instance.Resume();
        Deactivate();
        AudioController.Play("ui_close");
    }
    
    public void OnMenu()
    {
        // No cancel callback is given, so choosing No just closes the dialogue.
        GameManager.GUIMgr.GUIDlg.Activate(StringTable.GetString("info_backtomenu"), new NGDialogue.DOK(DoMenu), null, NGDialogue.EType.Normal, -1, false, false, false);
        AudioController.Play("ui_tap2");
    }
    
    public void OnRetry()
    {
        GameManager.GUIMgr.GUIDlg.Activate(StringTable.GetString("info_retry"), new NGDialogue.DOK(DoRetry), null, NGDialogue.EType.Normal, -1, false, false, false);
        AudioController.Play("ui_tap2");
    }
    
    public void DoMenu()
    {
        // Resume runs before the scene change is queued and the panel is closed.
        GameManager.Instance.Resume();
        LoadLevelEvent e = new LoadLevelEvent("Menu");
        GameManager.EventMgr.AddEvent(e);
        Deactivate();
    }
    
    public void DoRetry()
    {
        GameManager.Instance.Resume();
        // The selected level index is 0-based, so adding 1 and clamping gives 1 to 16. For
        // example, index 13 gives id 14, which loads "Levelt2". Index 4 gives id 5, which loads
        // "Level5".
        int id = GameManager.GUIMgr.MenuUI.GUISelectedLevel.CurSelectLevelIndex + 1;
        id = Mathf.Clamp(id, 1, 16);
        
        string levelName = string.Empty;
        if(id <= 12)
        {
            levelName = "Level" + id;
        }
        else
        {
            levelName = "Levelt" + (id - 12).ToString();
        }
        
        LoadLevelEvent e = new LoadLevelEvent(levelName);        
        GameManager.EventMgr.AddEvent(e);
        
        Deactivate();
    }
}
