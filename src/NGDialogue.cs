/*
 * A modal dialogue. It shows a message, one of three button sets and optional gems, a crying
 * image, the player's own gems and a tick. It fades and scales in and out over 0.3 s. Activate
 * sets everything up and stores the OK and cancel callbacks. Update then runs the fade in real
 * time, so it works while the game is paused. OnOK and OnNo start the close, record the answer in
 * Ret, then call the matching callback. When the fade-out finishes, the object is disabled.
 */
using UnityEngine;

public class NGDialogue : MonoBehaviour
{  
    public delegate void DOK();
    public delegate void DCancel();
    
    public enum EReturn
    {
        None,
        No,
        Ok
    }
    
    public enum EStep
    {
        None,
        Activating,
        Deactivating
    }
    
    public enum EType
    {
        Normal,
        Info,
        Menu
    }
    
    public UISprite DarkBkg;
    public GameObject Container;
    public EReturn Ret;
    public UILabel Label;
    public GameObject NormalBtn;
    public GameObject InfoBtn;
    public GameObject MenuBtn;
    public GameObject Gem;
    public UILabel GemLabel;
    public GameObject InfoPosGems;
    public GameObject InfoPosNoGems;
    public GameObject Cry;
    public NGGems MyGems;
    public NGTickRevival Tick;
    
    protected DOK mOKCb;
    protected DCancel mCancelCb;
    protected EType mType;
    protected EStep mStep;
    protected UIPanel mPanel;
    
    protected float mElapsedTime;
    
    /// <summary>
    /// Update shifts these every frame. deltaTime falls back to their difference when time is
    /// nearly stopped.
    /// </summary>
    protected float prevRealTime;
    protected float thisRealTime;
    
    public float deltaTime
    {
        get
        {   
            // Above a time scale of 0.1, dividing by the scale gives unscaled time. For example,
            // 0.01 at a scale of 0.5 gives 0.02. At or below 0.1 it uses the real-time gap between
            // frames instead.
            if(Time.timeScale > 0.1f)
            {            
                return Time.deltaTime / Time.timeScale;
            }
            else
            {
                return Time.realtimeSinceStartup - prevRealTime;
            }
        }
    }
    
    public UIPanel Panel
    {
        get
        {
            if(mPanel == null)
            {
                mPanel = GetComponent<UIPanel>();
            }
            return mPanel;
        }
    }
    
    void UpdateActivating()
    {
        mElapsedTime += deltaTime;
        // t goes past 1 after 0.3 s. Lerp clamps t, so alpha holds at 1 until the step ends.
        float t = mElapsedTime / 0.3f;
        Panel.alpha = Mathf.Lerp(0f, 1f, t);
        if(t > 1f)
        {
            mStep = EStep.None;
            mElapsedTime = 0f;
        } 
    }
    
    void UpdateDeactivating()
    {
        mElapsedTime += deltaTime;
        float t = mElapsedTime / 0.3f;
        Panel.alpha = Mathf.Lerp(1f, 0f, t);
        // The object is disabled only after the fade-out ends. mElapsedTime is not cleared here
        // because Activate resets it.
        if(t > 1f)
        {
            mStep = EStep.None;
            gameObject.SetActive(false);
        }
    }
        
    public void Deactivate()
    {
        mStep = EStep.Deactivating;
        mElapsedTime = 0f;
        Container.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
        
        // The scale tween ignores the time scale so it stays in step with the real-time alpha
        // fade.
        iTween.ScaleTo(Container, iTween.Hash(
            "scale", new Vector3(1f, 0f, 1f),
            "time", 0.3f,
            "ignoretimescale", true,
            "easetype", iTween.EaseType.easeOutQuint
        ));
    }
    
    public void Activate(string info, DOK cbok = null, DCancel cbcancel = null, EType type = EType.Normal, int gemsCount = -1, bool showCry = false, bool showMyGems = false, bool showTick = false)
    {
        // Both timestamps are set to now, so the first fallback deltaTime after opening is about
        // one frame, not the time since the last use.
        prevRealTime = thisRealTime = Time.realtimeSinceStartup;
        mType = type;
        gameObject.SetActive(true);
        
        if(showMyGems)
        {
            MyGems.Activate();
        }
        else
        {
            MyGems.Deactivate();
        }
        
        if(showCry)
        {
            Cry.SetActive(true);
        }
        else
        {
            Cry.SetActive(false);
        }
        
        if(showTick)
        {
            Tick.Activate();
        }
        else
        {
            Tick.Deactivate();
        }
        
        NormalBtn.SetActive(false);
        InfoBtn.SetActive(false);
        MenuBtn.SetActive(false);
        
        if(type == EType.Normal)
        {
            NormalBtn.SetActive(true);
        }
        else if(type == EType.Info)
        {
            InfoBtn.SetActive(true);
        }
        else
        {
            MenuBtn.SetActive(true);
        }
        
        // Zero and the default -1 both hide the gem zone. A positive count, for example 5, shows
        // "x5" and moves the text to the gem layout position.
        if(gemsCount > 0)
        {
            // Setup the gem zone
            Gem.SetActive(true);
            GemLabel.text = "x" + gemsCount.ToString();
            
            Label.transform.localPosition = InfoPosGems.transform.localPosition;
        }
        else
        {
            // Go normally.
            Gem.SetActive(false);
            Label.transform.localPosition = InfoPosNoGems.transform.localPosition;
        }
        
        Label.text = info;
        Ret = EReturn.None;
        mOKCb = cbok;
        mCancelCb = cbcancel;
        
        // Alpha and vertical scale both start at zero, so the dialogue grows and fades in from
        // nothing.
        Panel.alpha = 0f;
        mStep = EStep.Activating;
        mElapsedTime = 0f;
        Container.gameObject.transform.localScale = new Vector3(1f, 0f, 1f);
        iTween.ScaleTo(Container, iTween.Hash(
            "scale", new Vector3(1f, 1f, 1f),
            "time", 0.3f,
            "ignoretimescale", true,
            "easetype", iTween.EaseType.easeInQuint
        ));
        
    }
    
    void Update()
    {
        // Timestamps are updated before the step runs, so deltaTime sees this frame's real-time
        // gap.
        prevRealTime = thisRealTime;
        thisRealTime = Time.realtimeSinceStartup;
        
        if(mStep == EStep.None)
        {
            // do nothing
        }
        else if(mStep == EStep.Activating)
        {
            UpdateActivating();
        }
        else
        {
            UpdateDeactivating();
        }
    }
    
    // Event Handler
    public void OnOK()
    {
        // The close starts before the callback runs, so a callback that opens a new dialogue with
        // Activate overrides the fade-out.
        Deactivate();
        Ret = EReturn.Ok;
        if(mOKCb != null)
        {
            mOKCb();
        }
        AudioController.Play("ui_tap");
    }
    
    public void OnNo()
    {
        Deactivate();
        Ret = EReturn.No;
        if(mCancelCb != null)
        {
            mCancelCb(); 
        }
        AudioController.Play("ui_close");
    }
}
