/*
 * Plays a screen transition. Activate slides two blocks in from off-screen toward the centre and
 * starts a running cat effect at the GUI's bottom-right anchor. Update then steps through Shut,
 * Pause and Open, each timed by mElapsedTime. After SHUT_TIME the blocks rest for PAUSE_TIME, then
 * slide back out while the cat effect stops smoothly, and the object deactivates itself one
 * SHUT_TIME later. With the default constants a full run lasts about 1.5 seconds.
 */
using UnityEngine;

public class NGTransition : MonoBehaviour 
{
    public static float SHUT_TIME = 0.5f;
    public static float PAUSE_TIME = 0.5f;


    public enum EState
    {
        Shut,       //两边Block门关闭
        Pause,      //暂停一下
        Open,       //两边Block门打开
    }

    /// <summary>
    /// Each tween accessor fetches its component on first use and keeps it, so UpBlock and
    /// DownBlock must be assigned before any accessor is read.
    /// </summary>
    public TweenAlpha UpTweenAlpha
    {
        get
        {
            if (mUpTweenAlpha == null)
            {
                mUpTweenAlpha = UpBlock.GetComponent<TweenAlpha>();
            }

            return mUpTweenAlpha;
        }
    }

    public TweenAlpha DownTweenAlpha
    {
        get
        {
            if (mDownTweenAlpha == null)
            {
                mDownTweenAlpha = DownBlock.GetComponent<TweenAlpha>();
            }

            return mDownTweenAlpha;
        }
    }

    public TweenPosition UpTweenPos
    {
        get
        {
            if (mUpTweenPos == null )
            {
                mUpTweenPos = UpBlock.gameObject.GetComponent<TweenPosition>();
            }

            return mUpTweenPos;
        }
    }

    public TweenPosition DownTweenPos
    {
        get 
        {
            if (mDownTweenPos == null)
            {
                mDownTweenPos = DownBlock.gameObject.GetComponent<TweenPosition>();
            }

            return mDownTweenPos;
        }
    }


    public UITweener.Method Method = UITweener.Method.EaseIn;       //Blocks的tween方式

    //---------------
    //Global Varieables
    //---------------
    public UISprite UpBlock;
    public UISprite DownBlock;


    //--------------
    //InnerVariebles
    //--------------
    protected EState mState = EState.Shut;       //开门状态
    
    protected TweenPosition mUpTweenPos;
    protected TweenPosition mDownTweenPos;

    protected TweenAlpha mUpTweenAlpha;
    protected TweenAlpha mDownTweenAlpha;

    protected float mElapsedTime = 0;          //已经过去的时间

    protected Xft.XffectComponent mCatEffect = null;

    //--------------
    //Inner Methods
    //--------------
    private void ActivateShut()
    {
        // The blocks are placed 360 units above and below before SetStartToCurrentValue, so the
        // recorded start values match these positions; each block then tweens to 10 units past the
        // centre line.
        UpBlock.transform.localPosition = new Vector3(0, 360, 0);
        DownBlock.transform.localPosition = new Vector3(0, -360, 0);

        UpTweenPos.SetStartToCurrentValue();
        DownTweenPos.SetStartToCurrentValue();

        UpTweenPos.method = Method;
        DownTweenPos.method = Method;

        TweenPosition.Begin(UpBlock.gameObject, SHUT_TIME, new Vector3(0, -10, 0));
        TweenPosition.Begin(DownBlock.gameObject, SHUT_TIME, new Vector3(0, 10, 0));
    }

    private void ActivateOpen()
    {
        UpTweenPos.SetStartToCurrentValue();
        DownTweenPos.SetStartToCurrentValue();

        UpTweenPos.method = Method;
        DownTweenPos.method = Method;

        // Opening also uses SHUT_TIME, so it takes as long as closing.
        TweenPosition.Begin(UpBlock.gameObject, SHUT_TIME, new Vector3(0, 360, 0));
        TweenPosition.Begin(DownBlock.gameObject, SHUT_TIME, new Vector3(0, -360, 0));
    }

    //一次完整变换开始
    public void Activate()
    {
        gameObject.SetActive(true);
        ActivateShut();

        // The effect comes from GameManager's cache and is kept so UpdatePause can stop it.
        mCatEffect = GameManager.Instance.EffectCache.GetEffect("cat_run");
        mCatEffect.transform.position = GameManager.GUIMgr.AnchorRightBottom.position;
        mCatEffect.Active();

        // Resetting the state and timer restarts the sequence even if an earlier transition was
        // partway through.
        mState = EState.Shut;
        mElapsedTime = 0;
    }

    private void UpdateShut()
    {
        mElapsedTime += Time.deltaTime;

        // Each phase resets the timer when it ends: with SHUT_TIME 0.5 at 60 frames per second,
        // about 30 frames pass before Pause.
        if (mElapsedTime >= SHUT_TIME)
        {
            mElapsedTime = 0;
            mState = EState.Pause;

        }
    }

    private void UpdatePause()
    {
        mElapsedTime += Time.deltaTime;

        if (mElapsedTime >= PAUSE_TIME)
        {
            mElapsedTime = 0;
            mState = EState.Open;

            ActivateOpen();

            mCatEffect.StopSmoothly(0.2f);
        }
    }

    private void UpdateOpen()
    {
        mElapsedTime += Time.deltaTime;

        if (mElapsedTime >= SHUT_TIME)
        {
            mElapsedTime = 0;

            // Deactivating stops Update calls; mState stays Open until the next Activate sets it
            // back to Shut.
            gameObject.SetActive(false);
        }
    }

    void Update()
    {
        switch (mState)
        {
            case EState.Open:
                UpdateOpen();
                break;
            case EState.Shut:
                UpdateShut();
                break;
            case EState.Pause:
                UpdatePause();
                break;
            default:
                break;
        }
    }
}
