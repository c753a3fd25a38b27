/*
 * Handles running out of time. It pauses the game and shows a dialog whose OK returns to the Menu
 * scene and whose cancel reloads a level.
 */
using UnityEngine;

public class TimeLimitFailEvent : BBaseEvent
{
    public TimeLimitFailEvent() : base(EType.TimeFail, 0, -1)
    {
    }

    public override void OnEnter()
    {
        AudioController.Play("ui_lose");
        GameManager.Instance.Pause();
        GameManager.GUIMgr.GUIDlg.Activate(StringTable.GetString("info_timeup"),
            new NGDialogue.DOK(OnOK),
            new NGDialogue.DCancel(OnRetry),
            NGDialogue.EType.Menu,
            -1, true, false, false);
    }

    public void OnRetry()
    {
        mIsDone = true;
        GameManager.Instance.Resume();
        // The level name is derived from the menu selection: index 14 gives 15 minus 12, which is
        // 3, so "Levelt3". Index 5 gives -6, which clamps to 1.
        int newIndex = GameManager.GUIMgr.MenuUI.GUISelectedLevel.CurSelectLevelIndex + 1;
        int levelIndex = newIndex - 12;
        levelIndex = Mathf.Clamp(levelIndex, 1, 16);
        string sceneName = "Levelt" + levelIndex.ToString();
        LoadLevelEvent e = new LoadLevelEvent(sceneName);
        GameManager.EventMgr.AddEvent(e);

        // The game clock is reset so the reloaded level starts from zero.
        GameManager.Instance.GameTime = 0;
    }

    public void OnOK()
    {
        mIsDone = true;
        GameManager.Instance.Resume();
        LoadLevelEvent e = new LoadLevelEvent("Menu");
        GameManager.EventMgr.AddEvent(e);
    }
}
