/*
 * Menu panel that sends button presses to its sub-panels and plays the tap sound. Activate shows
 * the panel, refreshes the cat selector, selected level and gems, and hides the free gems panel.
 * OnPlay and the other handlers work from the selected level index that NGSelectedLevel sets on
 * Activate.
 */
using UnityEngine;

public class NGMenuUI : MonoBehaviour {

    public NGCatSelector GUICatSelector;
    public NGLevels GUILevelSelector;
    public NGSelectedLevel GUISelectedLevel;
    public NGFreeGems GUIFreeGems;
    public NGStorePanel GUIStore;
    public NGGems Gems;
    public NGConfig GUIConfig;

    public void Activate()
    {
        gameObject.SetActive(true);
        GUICatSelector.Activate();
        GUISelectedLevel.Activate();
        Gems.Activate();

        GUIFreeGems.Deactivate();
    }

    public void Deactivate()
    {
        gameObject.SetActive(false);
        GUICatSelector.Deactivate();
    }

    public void OnPlay()
    {
        // Index to scene name: level numbers 1 to 12 give "Level" plus the number, and higher ones
        // give "Levelt" plus (number - 12). Index 13 gives level 14 and "Levelt2". The load is
        // queued as an event rather than started here.
        int lv = GUISelectedLevel.CurSelectLevelIndex + 1;
        string lName = string.Empty;
        if (lv <= 12)
            lName = "Level" + lv;
        else
            lName = "Levelt" + (lv - 12);

        LoadLevelEvent evt = new LoadLevelEvent(lName);
        GameManager.EventMgr.AddEvent(evt);

        AudioController.Play("ui_tap");
        // The music fades out over 1 second while the queued load waits its turn.
        AudioController.StopMusic(1.0f);
    }

    public void OnSelectLevel()
    {
        GUILevelSelector.Activate();
        AudioController.Play("ui_tap");
    }

    public void OnClickLevel()
    {
        GameObject go = UICamera.currentTouch.current;
    }

    public void OnClickFreeGems()
    {
        GUIFreeGems.Activate();
        AudioController.Play("ui_tap");
    }

    public void OnClickStore()
    {
        GUIStore.Activate();
        AudioController.Play("ui_tap");
    }
    public void OnBuyCat()
    {
        GUIStore.OnClickItems();
        AudioController.Play("ui_tap");
    }

    public void OnConfig()
    {
        GUIConfig.Activate();
    }

    public void OnFeedbackFB()
    {
        Application.OpenURL("https://www.facebook.com/rollingkitty");
    }

    public void OnFeedbackYoutube()
    {
        Application.OpenURL("http://youtu.be/AawZMX8q91M");
    }


}
