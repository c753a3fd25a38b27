/*
 * Runs the game's top-level state machine and holds the scene's shared references, exposed
 * statically through the instance recorded in Awake. A level's LevelManager calls BeginStage,
 * which resets the timers, initialises the player, cat, replay ghost and level, and enters Ready.
 * Update then dispatches on the current state and moves Ready to Game after four seconds. While in
 * Game, each frame updates the player, records its track into the replay manager and plays the
 * best track back onto the ghost. Projectiles come from the object pool, and scene loads run as a
 * coroutine that sets IsLoading while they last.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Xft;
using CodeStage.AntiCheat.Detectors;

public class GameManager : MonoBehaviour {

    public PlayerData PData;
    /// <summary>
    /// Ready is the countdown before the player gets control; Menu and Pause only tick the event
    /// manager.
    /// </summary>
    public enum EGameState 
    {
        ManinMenu,
        Ready,
        Game,
        Pause,
    }

    //-------------------
    //Global Varieables
    //-------------------

    public EGameState mState  = EGameState.ManinMenu;

    public bool IsDebug = false;

    //-------------------
    //Inner Varieables
    //-------------------
    protected static GameManager mInstance;               //唯一实例

    /// <summary>
    /// mElapsedTime counts from BeginStage through both Ready and Game, so it includes the
    /// four-second countdown; mGameTime advances only in Game and is the clock used for replay
    /// recording and playback.
    /// </summary>
    protected float mElapsedTime = 0;               //过去的时间
    protected float mGameTime = 0;                   //过去的实际游戏时间
    /// <summary>
    /// When false, RecordTrack returns without passing anything to the replay manager.
    /// </summary>
    public bool DoRecordReplay = true;                //是否记录Replay

    //--------------------------
    //Gobal Varieable 方便查看
    public Camera GameCamera;                        //主摄像头的指针
    public PlayerFllower PFollower;                      //Player Follower
    public PlayerEntity Player;                         //玩家
    public GhostPlayer Ghost;


    public CatController Cat;

    public GUIManager mGUIMgr;                  //Gui Manager

    public XffectCache EffectCache;                  //特效管理

    public GameConfig Config;                //游戏参数

    public LevelManager CurLevel;            //当前关卡

    public ObjectPool ObjectsPool;              //游戏物体缓存

    public AdMobManager AdMob;

    [HideInInspector]
    public bool IsLoading = false;

    public FriendCode FCode;                      //此游戏的Fcode

    [HideInInspector]
    public bool CanHeal = false;

    //--------------------------------------
    //Inner Instances
    protected ReplayManager mReplayMgr = new ReplayManager();
    /// <summary>
    /// These static accessors read through mInstance, so they are valid only after this component's
    /// Awake has run.
    /// </summary>
    public static ReplayManager ReplayMgr
    {
        get { return mInstance.mReplayMgr; }
    }

    protected EventManager mEventMgr = new EventManager();
    public static EventManager EventMgr
    {
        get { return mInstance.mEventMgr; }
    }

    public static GUIManager GUIMgr
    {
        get { return mInstance.mGUIMgr; }
    }

    public static XffectCache EffectMgr
    {
        get { return mInstance.EffectCache; }
    }


    //--------------
    //Debug
    //-------------
    public UILabel DebugInfo;


    //______________________
    //________________
    //Accessor中
    //--------------------
    public static GameManager Instance
    {
        get { return mInstance; }
    }
    

    public float ElapsedTime
    {
        get { return mElapsedTime; }
    }

    public float GameTime
    {
        get { return mGameTime; }
        set { mGameTime = 0; }
    }

    /// <summary>
    /// GAme相关的初始化
    /// </summary>
    public void ChangeToState(EGameState state)
    {
        // Menu hides the camera, cat, player, ghost and follower and shows the menu UI; every
        // other state enables them and shows the game UI. The ghost is not activated here, because
        // BeginStage decides that from the replay data.
        mState = state;
        if (state == EGameState.ManinMenu )
        {
            GameCamera.enabled = false;

            Cat.gameObject.SetActive(false);
            Player.gameObject.SetActive(false);
            Ghost.Deactivate();
            PFollower.gameObject.SetActive(false);

            GUIMgr.ActivateMenuUI();
        }
        else
        {
            GameCamera.enabled = true;

            Cat.gameObject.SetActive(true);
            Player.gameObject.SetActive(true);
            PFollower.gameObject.SetActive(true);

            GUIMgr.ActivateGameUI();
        }
    }

    //----------------------------------
    //Unity Methods
    //------------
    private void Awake()
    {
        // This must come first: ChangeToState below reaches the GUI through the static GUIMgr
        // accessor, which reads mInstance.
        mInstance = this;

        // If saved player data cannot be loaded, a fresh record is seeded with the friend code's
        // GetOriginalCode value and saved at once.
        if (!PData.Load())
        {
            PData.Fcode = FCode.GetOriginalCode();
            PData.Save();
        }

        ChangeToState(EGameState.ManinMenu);
    }

    protected float mTimeA;
    protected int mFps;
    protected int mLastFPS;


    private void Start()
    {
        Application.targetFrameRate = 60;
        mTimeA = Time.timeSinceLevelLoad;

        // Keeps this manager, and the static instance it backs, alive across LoadScene calls.
        DontDestroyOnLoad(this);


        AudioController.PlayMusic("BGM");

        //防作弊
        SpeedHackDetector.StartDetection(OnSpeedHackDetected);

        PData.PlayedCount++;

        // PlayedCount is raised on every start, so an interstitial ad is requested from the second
        // start onward.
        if (PData.PlayedCount >= 2)
        {
            GameManager.Instance.AdMob.RequestInterstitial(true);
        }


    }

    public void OnSpeedHackDetected()
    {
        Debug.LogError("cheater detected!!");
        // Stopping time and switching to Pause leaves only the event manager updating each frame.
        Time.timeScale = 0;
        mState = EGameState.Pause;
    }

    public void BeginStage(LevelManager level)
    {
        CurLevel = level;
        // Entering Ready re-enables the camera, player, cat and follower before they are
        // initialised below.
        ChangeToState(EGameState.Ready);
        mElapsedTime = 0;
        mGameTime = 0;
        Player.Init();
        Cat.Init(Player);
        // A true result means a best replay was read, so the ghost starts at that replay's first
        // track position with its cat id.
        if (mReplayMgr.Init())
        {
            //成功读取了数据
            Ghost.Activate(mReplayMgr.BestReplay.UsedCatId, mReplayMgr.BestReplay.Track[0].pos);
        }
        else
        {
            //失败
            Ghost.Deactivate();
        }
        CurLevel.Init();
        // NoControl holds the player until UpdateReady switches it to Moving after the countdown.
        Player.State = EState.NoControl;


        GUIMgr.GUIGo.Activate();

        PData.Init();
    }

    IEnumerator _LoadScene(string levelName)
    {
        IsLoading = true;

        Debug.Log("begin loading level:" + levelName);
        //回归到下一关
        AsyncOperation asyncOp = Application.LoadLevelAsync(levelName);

        // Yielding the AsyncOperation resumes the coroutine only when loading finishes, so
        // IsLoading stays true for the whole load.
        yield return asyncOp;


        Debug.Log("end loading level:" + levelName);

        IsLoading = false;
    }

    public void LoadScene(string levelName)
    {
        StartCoroutine(_LoadScene(levelName));
    }

    /// <summary>
    /// Effects on layer 16 or with one of the listed names are always updated; any other effect is
    /// updated only within 24 units of the player. The squared distance avoids a square root: an
    /// effect 30 units away gives 900 &gt; 576 and is skipped.
    /// </summary>
    public bool ShouldUpdateEffect(Transform effect)
    {
        if (effect.gameObject.layer == 16)
        {
            return true;
        }

        if (effect.name == "xsky")
        {
            return true;
        }

        if (effect.name.Contains("finish_field"))
        {
            return true;
        }
        if (effect.name == "dust")
        {
            return true;
        }
        if (effect.name == "revival")
        {
            return true;
        }

        float dist = (effect.position - Player.transform.position).sqrMagnitude;
        if (dist > 24 * 24)
        {
            return false;
        }
        return true;
    }

    private void UpdateMenu()
    {
        mEventMgr.Update();
    }

    private void UpdateReady()
    {
        mEventMgr.Update();

        mElapsedTime += Time.deltaTime;
        // With deltaTime 0.016, about 250 frames pass before mElapsedTime exceeds 4 and control is
        // handed to the player.
        if (mElapsedTime > 4.0f)
        {
            Player.State = EState.Moving;
            mState = EGameState.Game;
        }
    }

    private void UpdatePause()
    {
        mEventMgr.Update();
    }

    private void UpdateGame()
    {
        // MyUpdate runs before the track is recorded, so this frame's sample reflects whatever it
        // changed.
        Player.MyUpdate();

        mEventMgr.Update();

        mElapsedTime += Time.deltaTime;
        mGameTime += Time.deltaTime;

        RecordTrack(Player.transform.position, Player.transform.rotation, GameTime);
        // The ghost is posed from the best replay at the same game time, so both runs share one
        // clock.
        ReplayMgr.BestReplay.ApplyToGhost(Ghost.gameObject, GameTime);

        if (Input.GetKeyDown(KeyCode.Space))
        {
            OnReset();
        }
    }

    void Update()
    {
        switch (mState)
        {
            case EGameState.ManinMenu:
                UpdateMenu();
                break;
            case EGameState.Ready:
                UpdateReady();
                break;
            case EGameState.Game:
                UpdateGame();
                break;
            case EGameState.Pause:
                UpdatePause();
                break;
            default:
                break;
        }

        // GetKey is true on every frame the key is held, so holding Escape quits.
        if (Input.GetKey(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    public void Pause()
    {
        // Pause only freezes time and mutes the Roll sound category and leaves mState unchanged;
        // Resume only sets timeScale back to 1.
        Time.timeScale = 0;               //时间停止

        AudioController.SetCategoryVolume("Roll", 0);
    }

    public void Resume()
    {
        Time.timeScale = 1;
    }

    public CannonBall InstantiateCannonBall(string name, Vector3 forward)
    {
        // The pool returns an inactive object of this name or clones a new one; it is activated
        // before its CannonBall is given the direction.
        GameObject go = ObjectsPool.GetObject(name);

        //激活
        go.SetActive(true);

        CannonBall ball = go.GetComponent<CannonBall>();
        ball.Activate(forward);

        return ball;
    }

    public FireBall InstantiateFireBall(string name, Vector3 pos)
    {
        GameObject go = ObjectsPool.GetObject(name);
        go.SetActive(true);

        FireBall ball = go.GetComponent<FireBall>();
        ball.Activate(pos);

        return ball;
    }

    //取得最佳数据
    public bool GetBestRecords(out List<Track> records)
    {
        // records is the replay's own Track list rather than a copy; when the best replay is
        // empty, it stays null and false is returned.
        records = null;

        if (mReplayMgr.BestReplay.IsEmpty)
        {
            return false;
        }

        records = mReplayMgr.BestReplay.Track;
        return true;
    }

    //记录轨迹
    public void RecordTrack(Vector3 pos, Quaternion rot, float time)
    {
        if (!DoRecordReplay)
        {
            return;
        }

        ReplayMgr.RecordTrack(pos, rot, time);
    }

    private void OnApplicationQuit()
    {
    }

    //reset按钮被按下
    public void OnReset()
    {
        // Sends the level back to its last checkpoint, then calls Sleep on the player's Rigid.
        CurLevel.OnResetBtn();
        Player.Rigid.Sleep();
    }

    public void OnHeal()
    {
        // CanHeal allows a single heal: it is cleared after adding hp to both the player data and
        // the hp GUI, so further calls do nothing until it is set again.
        if (!CanHeal)
        {
            return;
        }

        Instance.PData.AddHp();
        GUIMgr.GUIHpMgr.AddHp();

        CanHeal = false;
    }
}
