/*
 * Registers Game Center listeners for leaderboard score loading and for player authentication,
 * then initialises the Game Center manager.
 */
using UnityEngine;

public class IOSGameCenter : MonoBehaviour 
{
    //--------------------
    //Global Varieables
    //--------------------
    protected int hiScore = 100;
    protected string leaderBoardId = "Level1";

    //--------------------
    //Inner varieables
    //--------------------
    protected static bool IsInited = false;

    //--------------------
    //Inner Methods
    //--------------------
    private void Awake()
    {
        // IsInited is static, so later instances of this component, or a re-awakened one after a
        // scene load, do not register the listeners again.
        if (!IsInited)
        {
            GameCenterManager.dispatcher.addEventListener("game_center_leader_board_score_loaded", OnLeaderBoardScoreLoaded);
            GameCenterManager.dispatcher.addEventListener("game_center_player_authenticated", OnAuth);
            GameCenterManager.dispatcher.addEventListener("game_center_player_authentification_failed", OnAuthFailed);
            GameCenterManager.init();//initializes game center manager

            IsInited = true;
        }
    }

    private void OnLeaderBoardScoreLoaded(CEvent e)
    {
    }

    private void OnAuth()
    {
    }

    private void OnAuthFailed()
    {
    }
}
