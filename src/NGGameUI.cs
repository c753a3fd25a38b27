/*
 * Shows and hides the in-game HUD and routes its buttons to the GameManager. Activate shows the
 * HUD children, then the root, then starts the HP and time-limit managers. Deactivate hides the
 * root and the input controller and stops those managers, leaving the children's own active flags
 * as they were.
 */
using UnityEngine;

public class NGGameUI : MonoBehaviour
{
    public NGHpMgr HpMgr;
    public NGTimeLimit TimeLimit;
    public NGTick Tick;

    public NGConfig ConfigPanel;
    public UISprite ConfigBtn;

    public void HideGameUI()
    {
        GameManager.GUIMgr.GUIInputController.gameObject.SetActive(false);
        HpMgr.gameObject.SetActive(false);
        Tick.gameObject.SetActive(false);
        TimeLimit.gameObject.SetActive(false);
        ConfigBtn.gameObject.SetActive(false);
    }

    public void ShowGameUI()
    {
        GameManager.GUIMgr.GUIInputController.gameObject.SetActive(true);
        HpMgr.gameObject.SetActive(true);
        Tick.gameObject.SetActive(true);
        TimeLimit.gameObject.SetActive(true);
        ConfigBtn.gameObject.SetActive(true);
    }

    public void Activate()
    {
        ShowGameUI();

        gameObject.SetActive(true);

        HpMgr.Activate();
        TimeLimit.Activate();
    }
    
    public void Deactivate()
    {
        gameObject.SetActive(false);
        GameManager.GUIMgr.GUIInputController.gameObject.SetActive(false);

        HpMgr.Deactivate();
        TimeLimit.Deactivate();
    }

    public void OnConfig()
    {
        // Outside the Game state only a warning is logged. The tap sound, the config panel and the
        // pause all happen only in the Game state.
        if (GameManager.Instance.mState != GameManager.EGameState.Game)
        {
            Debug.LogWarning("wrong time to pause!");
            return;
        }

        AudioController.Play("ui_tap2");

        ConfigPanel.Activate();
        GameManager.Instance.Pause();
    }

    public void OnNextCheckPoint()
    {
        GameManager.Instance.CurLevel.ReturnToNextCheckPoint();
    }
}
