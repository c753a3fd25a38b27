// Stand-in for the iOS native plug-in's Game Center: plain and local, one signed-in player, answers on the next frame. Own code, not the plug-in's.
using System.Collections.Generic;
using UnityEngine;

public enum GCBoardTimeSpan
{
    ALL_TIME,
}

public enum GCCollectionType
{
    GLOBAL,
    FRIENDS,
}

public class GameCenterPlayerTemplate
{
    public string playerId { get; private set; }
    public string alias { get; private set; }

    public GameCenterPlayerTemplate(string playerId, string alias)
    {
        this.playerId = playerId;
        this.alias = alias;
    }
}

public class GCScore
{
    public int rank { get; private set; }
    public string playerId { get; private set; }
    public string score { get; private set; }

    public GCScore(int rank, string playerId, string score)
    {
        this.rank = rank;
        this.playerId = playerId;
        this.score = score;
    }
}

/// <summary>A board holding the local player's best (lowest) score: rank 1 in both scopes.</summary>
public class GCLeaderBoard
{
    public string id { get; private set; }
    private GCScore mBest;
    private int mBestValue;

    public GCLeaderBoard(string id)
    {
        this.id = id;
    }

    internal void Report(string playerId, int score)
    {
        if (mBest == null || score < mBestValue)
        {
            mBestValue = score;
            mBest = new GCScore(1, playerId, score.ToString());
        }
    }

    public GCScore GetScore(int rank, GCBoardTimeSpan timeSpan, GCCollectionType collection)
    {
        return rank == 1 ? mBest : null;
    }
}

public static class GameCenterManager
{
    private static readonly Dictionary<string, GCLeaderBoard> sBoards = new Dictionary<string, GCLeaderBoard>();
    private static GameCenterPlayerTemplate sPlayer;

    public static EventDispatcherBase dispatcher { get; private set; } = new EventDispatcherBase();
    public static bool IsInited { get; private set; }

    /// <summary>Signs in the local player on the next frame.</summary>
    public static void init()
    {
        Host.NextFrame(() =>
        {
            sPlayer = new GameCenterPlayerTemplate("G:1", "Player");
            IsInited = true;
            dispatcher.dispatch("game_center_player_authenticated");
        });
    }

    public static void reportScore(int score, string leaderboardId)
    {
        Host.NextFrame(() =>
        {
            if (IsInited && leaderboardId != null)
            {
                Board(leaderboardId).Report(sPlayer.playerId, score);
            }
        });
    }

    public static void loadScore(string leaderboardId, int from, int to, GCBoardTimeSpan timeSpan, GCCollectionType collection)
    {
        Host.NextFrame(() =>
        {
            if (IsInited && leaderboardId != null)
            {
                Board(leaderboardId);
                dispatcher.dispatch("game_center_leader_board_score_list_loaded");
            }
        });
    }

    public static GCLeaderBoard GetLeaderBoard(string id)
    {
        GCLeaderBoard board;
        return id != null && sBoards.TryGetValue(id, out board) ? board : null;
    }

    public static GameCenterPlayerTemplate GetPlayerById(string playerID)
    {
        return sPlayer != null && sPlayer.playerId == playerID ? sPlayer : null;
    }

    private static GCLeaderBoard Board(string id)
    {
        if (!sBoards.ContainsKey(id))
        {
            sBoards[id] = new GCLeaderBoard(id);
        }
        return sBoards[id];
    }

    /// <summary>
    /// Clears the boards and listeners. The sign-in stays, as the phone's account outlasts the app:
    /// the game's IOSGameCenter calls init once per process (its own static flag).
    /// </summary>
    internal static void HostReset()
    {
        sBoards.Clear();
        dispatcher = new EventDispatcherBase();
    }
}
