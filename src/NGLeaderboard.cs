/*
 * Shows a Game Center leaderboard for the selected level, with the player's own time in slot 0 and
 * up to five fetched entries below it. Activate reports the last game time as a packed score, then
 * requests the global list. The score-list event handler stores the loaded board, and Update then
 * fills the rank rows from it every frame. Switching between global and friends scope resets the
 * rows and requests the list again.
 */
using UnityEngine;

public struct NGLeaderboardData
{
    public int Rank;
    public string Name;
    public string UsedTime;
    public string CatId;

    public NGLeaderboardData(int rank, string name, string score, string catid)
    {
        Rank = rank;
        Name = name;
        UsedTime = score;
        CatId = catid;
        // A fetched score packs tenths of a second and a one-digit cat id, so "1234" becomes
        // UsedTime "12.3" and CatId "4". Rank 0 is the player's own row, which keeps the given
        // time string and cat id unchanged.
        if (Rank != 0 && score.Length >= 3)
        {
            UsedTime = score.Substring(0, score.Length - 2) + "." + score.Substring(score.Length - 2, 1);
            CatId = score.Substring(score.Length - 1, 1);
        }
    }
}

public class NGLeaderboard : MonoBehaviour
{
    public UISprite GlobalBtn;
    public UISprite FriendBtn;
    public NGLoadingIdentifier LoadingIdentifier;
    public NGLeaderboardUnit[] Units = new NGLeaderboardUnit[6]; //第0个是自己的
    protected GCLeaderBoard mLoadedLeaderBoard;
    protected GCCollectionType mCurScope = GCCollectionType.GLOBAL;
    protected string mLeaderboardId;

    //================================================
    void Awake()
    {
        GameCenterManager.dispatcher.addEventListener("game_center_leader_board_score_list_loaded", OnScoreListLoaded);
    }

    public void ActivateGlobalList()
    {
        Reset();
        GameCenterManager.loadScore(mLeaderboardId, 1, 5, GCBoardTimeSpan.ALL_TIME, GCCollectionType.GLOBAL);
        mCurScope = GCCollectionType.GLOBAL;
    }

    public void ActivateFriendList()
    {
        Reset();
        GameCenterManager.loadScore(mLeaderboardId, 1, 5, GCBoardTimeSpan.ALL_TIME, GCCollectionType.FRIENDS);
        mCurScope = GCCollectionType.FRIENDS;
    }

    //================================================
    public void Activate()
    {
        gameObject.SetActive(true);

        float time = GameManager.Instance.GameTime;
        // Leaderboard ids are one-based, so level index 0 reports to "Level1".
        int selected = GameManager.GUIMgr.MenuUI.GUISelectedLevel.CurSelectLevelIndex+1;
        mLeaderboardId = "Level" + selected;
        if (time < 4.0f)
        {
        }
        else
        {
            // Times under four seconds are not reported. Otherwise the score is the time in tenths
            // of a second followed by the cat id digit: 12.37 s with cat id 4 gives 123, then
            // 1234.
            int scoreToReport = Mathf.FloorToInt(time*10);
            scoreToReport = scoreToReport * 10 + GameManager.Instance.PData.LevelCatId;
            GameCenterManager.reportScore(scoreToReport, mLeaderboardId);
        }
        
        OnClickGlobalBtn();
    }

    public void Deactivate()
    {
        gameObject.SetActive(false);
        for (int i = 1; i <= 5; i++)
        {
            Units[i].Deactivate();
        }

        mLoadedLeaderBoard = null;
    }

    private void Reset()
    {
        LoadingIdentifier.Activate();
        float time = GameManager.Instance.GameTime;
        Units[0].Activate(new NGLeaderboardData(0, "You", GameTools.TimeToString(time), GameManager.Instance.PData.LevelCatId.ToString()));
        for (int i = 1; i < 6; i++)
        {
            Units[i].Deactivate();
        }
        // When Game Center is not initialised, the loading indicator is hidden at once, leaving
        // only the player's own row.
        if(!GameCenterManager.IsInited)
        {
            LoadingIdentifier.Deactivate();
        }
    }

    void Update()
    {
        RefreshList();
    }

    private void RefreshList()
    {
        if(mLoadedLeaderBoard == null)
        {
            return;
        }
        for (int i = 1; i <= 5; i++)
        {
            GCScore score = mLoadedLeaderBoard.GetScore(i, GCBoardTimeSpan.ALL_TIME, mCurScope);
            if(score != null)
            {
                GameCenterPlayerTemplate temp = GameCenterManager.GetPlayerById(score.playerId);
                if (temp != null)
                {
                    // The "2" cat id is replaced by the digit packed in the score whenever the
                    // score string has at least three characters. Rows whose player alias is not
                    // found yet stay as they were until a later frame finds it.
                    Units[i].Activate(new NGLeaderboardData(i, temp.alias, score.score, "2"));
                }
            }
        }
    }

    private void OnScoreListLoaded()
    {
        // Load events that arrive while the leaderboard is closed are ignored, so
        // mLoadedLeaderBoard stays null and no rows are filled.
        if (!gameObject.activeSelf)
        {
            return;
        }

        mLoadedLeaderBoard = GameCenterManager.GetLeaderBoard(mLeaderboardId);
        if(mLoadedLeaderBoard == null)
        {
            Debug.LogError("something wrong with load leaderboard: OnScoreListLoaded");
            return;
        }

        LoadingIdentifier.Deactivate();
    }

    public void OnClickGlobalBtn()
    {
        TweenColor.Begin(GlobalBtn.gameObject, 0.1f, Color.white);
        TweenColor.Begin(FriendBtn.gameObject, 0.1f, Color.gray);
        ActivateGlobalList();
    }

    public void OnClickFriendBtn()
    {
        TweenColor.Begin(GlobalBtn.gameObject, 0.1f, Color.gray);
        TweenColor.Begin(FriendBtn.gameObject, 0.1f, Color.white);
        ActivateFriendList();
    }
}
