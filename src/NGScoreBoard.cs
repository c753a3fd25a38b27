/*
 * End of level results panel. Activate stops the music, hides the game UI, fills in the stage
 * label, avatar and time, bounces the panel in, and checks the run against the best replay. On a
 * new record it saves the replay and player record, and player data is saved in both cases. Update
 * waits 0.8 seconds after Activate, then shows one interstitial ad. The retry, next and menu
 * buttons queue a scene load, then hide this panel and the leaderboard.
 */
using UnityEngine;

public class NGScoreBoard : MonoBehaviour
{

    public NGRecordComp RecordComp;
    public UILabel Time;
    public UISprite Avatar;
    public UILabel StageLabel;
    protected float mElapsedTime;
    /// <summary>
    /// mElapsedTime and mIsExtraInfoShowed together drive the single delayed ad; Activate resets
    /// both.
    /// </summary>
    protected bool mIsExtraInfoShowed;

    //--Review
    public void OnRateMe()
    {
        // Any OS description that contains "7." gets the first store link and every other one gets
        // the second. The Reviewed flag is saved right away so it persists.
        string sys = SystemInfo.operatingSystem;
        Debug.Log("open rate url for: " + sys);

        if (sys.Contains("7."))
        {
            Application.OpenURL("itms-apps://itunes.apple.com/app/idYOUR_APP_STORE_ID");
        }
        else
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=YOUR_PACKAGE_NAME");
        }

        GameManager.Instance.PData.Reviewed = true;
        GameManager.Instance.PData.Save();
    }

    void Update()
    {
        // After the ad is shown once, Update does nothing until the next Activate.
        if (mIsExtraInfoShowed)
            return;

        mElapsedTime += UnityEngine.Time.deltaTime;
        if (mElapsedTime > 0.8f)
        {
            GameManager.Instance.AdMob.ShowInterstitial();
            mIsExtraInfoShowed = true;
        }
    }

    public void Activate()
    {
        mIsExtraInfoShowed = false;
        mElapsedTime = 0f;

        AudioController.StopMusic(0.5f);

        GameManager.GUIMgr.GameUI.HideGameUI();

        int sIndex = GameManager.GUIMgr.MenuUI.GUISelectedLevel.CurSelectLevelIndex + 1;

        // Same mapping as the scene names: index 12 gives level 13 and shows "Training\n1".
        if (sIndex <= 12)
            StageLabel.text = "Stage\n" + sIndex;
        else
            StageLabel.text = "Training\n" + (sIndex - 12);

        Avatar.spriteName = "avatar" + GameManager.Instance.PData.LevelCatId;

        gameObject.SetActive(true);

        // Starts at zero scale and bounces to full size over 0.7 seconds.
        transform.localScale = new Vector3(0, 0, 0);
        iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(1, 1, 1), "time", 0.7f, "easetype", iTween.EaseType.easeOutBounce));

        //--get current record
        float t = GameManager.Instance.GameTime;
        int sec = Mathf.FloorToInt(t);
        // The tenths are truncated, not rounded: a time of 12.37 gives sec 12, scd 3 and shows
        // "12.3".
        int scd = Mathf.FloorToInt((t - sec) * 10);

        Time.text = string.Empty + sec + "." + scd;
        //--get current records
        //@--replay system
        float curTime = GameManager.Instance.GameTime;
        float bestTime = GameManager.ReplayMgr.BestReplay.UsedTime;

        // A run counts as a record when no finished best replay exists or it is strictly faster;
        // an equal time is not a record. The replay is saved before the player record is
        // refreshed, and the Save call below stores either result.
        if (!GameManager.ReplayMgr.BestReplay.Finished || curTime < bestTime)
        {
            GameManager.ReplayMgr.SaveCurRecords(true);

            AudioController.Play("s_win2");
            GameManager.Instance.PData.RefreshCurRecord(curTime);
            RecordComp.Activate(true);
        }
        else
        {
            AudioController.Play("s_win");

            RecordComp.Activate(false);
        }

        GameManager.Instance.PData.Save();
    }
    public void Deactivate()
    {
        gameObject.SetActive(false);
        RecordComp.Deactivate();
    }
    public void OnRetry()
    {
        int lv = GameManager.GUIMgr.MenuUI.GUISelectedLevel.CurSelectLevelIndex + 1;
        // The clamp keeps the scene name within Level1 to Level12 and Levelt1 to Levelt4.
        lv = Mathf.Clamp(lv, 1, 16);
        string lName = string.Empty;
        if (lv <= 12)
            lName = "Level" + lv;
        else
            lName = "Levelt" + (lv - 12);

        LoadLevelEvent evt = new LoadLevelEvent(lName);
        GameManager.EventMgr.AddEvent(evt);

        // Hiding the panel also stops the record effect through RecordComp.Deactivate.
        Deactivate();
        GameManager.GUIMgr.GUILeaderboard.Deactivate();
    }
    public void OnNext()
    {
        // The next level is one past the current; at 16 the clamp reloads level 16.
        int lv = GameManager.GUIMgr.MenuUI.GUISelectedLevel.CurSelectLevelIndex + 1 + 1;
        lv = Mathf.Clamp(lv, 1, 16);
        // The index follows the loaded level so the score board and menu show it next time.
        GameManager.GUIMgr.MenuUI.GUISelectedLevel.CurSelectLevelIndex = lv - 1;

        string lName = string.Empty;
        if (lv <= 12)
            lName = "Level" + lv;
        else
            lName = "Levelt" + (lv - 12);

        LoadLevelEvent evt = new LoadLevelEvent(lName);
        GameManager.EventMgr.AddEvent(evt);

        Deactivate();
        GameManager.GUIMgr.GUILeaderboard.Deactivate();
    }
    public void OnMenu()
    {
        // The menu scene is loaded by name, with no level number involved.
        LoadLevelEvent evt = new LoadLevelEvent("Menu");
        GameManager.EventMgr.AddEvent(evt);

        Deactivate();
        GameManager.GUIMgr.GUILeaderboard.Deactivate();
    }

    public void OnShareFB()
    {
        int sIndex = GameManager.GUIMgr.MenuUI.GUISelectedLevel.CurSelectLevelIndex + 1;

        // Training levels, numbers 13 to 16, are named as the score board names them.
        string msg = "I scored " + GameTools.TimeToString(GameManager.Instance.GameTime) + "s in " + (sIndex <= 12 ? "Level " + sIndex : "Training " + (sIndex - 12))
                     + "! Try to beat that! \n<Rolling Kitty>\nhttps://play.google.com/store/apps/details?id=YOUR_PACKAGE_NAME";
        BBSocialManager.Instance.ShareFB(msg, true);
    }

    public void OnShareTwitter()
    {
        int sIndex = GameManager.GUIMgr.MenuUI.GUISelectedLevel.CurSelectLevelIndex + 1;

        string msg = "I scored " + GameTools.TimeToString(GameManager.Instance.GameTime) + "s in " + (sIndex <= 12 ? "Level " + sIndex : "Training " + (sIndex - 12))
                     + "! Try to beat that! <Rolling Kitty>";
        // The Twitter message is the Facebook one without the store link line.
        BBSocialManager.Instance.ShareTwitter(msg, true);
    }



}
