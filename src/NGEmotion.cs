/*
 * Shows an animated emotion above the player, placed on screen through the UI camera. Each
 * LateUpdate it does nothing while the player is stunned. While the player is thrilling on the
 * ground, it plays a short "thrill" animation at most once per CONST.THRILL_EMOTION_INTERVAL and
 * follows the player. Otherwise a running thrill plays to its end and any other emotion is hidden.
 */
using UnityEngine;

public class NGEmotion : MonoBehaviour 
{
    public UISpriteAnimation EmotionGUI;
    
    // Caching
    protected Camera mUICam;
    /// <summary>
    /// The Time.time of the last thrill start. It starts at 0, so the first thrill waits until
    /// Time.time passes the interval.
    /// </summary>
    protected float mLastThrillTime;

    public Camera UICam
    {
        get
        {
            if (mUICam == null)
            {
                mUICam = NGUITools.FindCameraForLayer(gameObject.layer);
            }
            return mUICam;
        }
    }
    
    public void Activate(PlayerEntity player, string emotion, bool isLoop)
    {      
        // An active, still-playing thrill is not interrupted by another emotion.
        if(gameObject.activeSelf && EmotionGUI.namePrefix == "thrill" && EmotionGUI.isPlaying) return;
        
        gameObject.SetActive(true);
        EmotionGUI.namePrefix = emotion;
        EmotionGUI.loop = isLoop;
        EmotionGUI.Reset();
    }
    
    public void DeActivate()
    {
        gameObject.SetActive(false);
    }
    
    void UpdateStun()
    {  
        // Switches to a looping "star" animation when nothing is showing or a thrill is showing.
        // Any other visible emotion is left as it is.
        if(!EmotionGUI.gameObject.activeSelf || EmotionGUI.namePrefix == "thrill")
        {
            EmotionGUI.gameObject.SetActive(true);
            EmotionGUI.namePrefix = "star";
            EmotionGUI.loop = true;
            EmotionGUI.framesPerSecond = 14;
            EmotionGUI.Reset();
        }
    }
    
    void UpdateThrill(PlayerEntity player)
    {
        float thrillAlterTime = Time.time - mLastThrillTime;
        
        // A new thrill starts only when nothing is showing and the interval has passed. For
        // example, with an interval of 3 s, a thrill at 10 s blocks the next one until after 13 s.
        if(!EmotionGUI.gameObject.activeSelf && thrillAlterTime > CONST.THRILL_EMOTION_INTERVAL)
        {
            EmotionGUI.gameObject.SetActive(true);
            EmotionGUI.namePrefix = "thrill";
            EmotionGUI.loop = false;
            EmotionGUI.framesPerSecond = 14;
            EmotionGUI.Reset();
            
            mLastThrillTime = Time.time;
        }
        
        // Thrill does not loop, so the animation is hidden as soon as it finishes.
        if(!EmotionGUI.isPlaying)
        {
            EmotionGUI.gameObject.SetActive(false);
        }   
    }
    
    void LateUpdate()
    {
        PlayerEntity player = GameManager.Instance.Player;

        // While stunned, the animation is neither moved nor hidden.
        if(player.State == EState.Stun ) return;
        
        if(player.CheckHelperState(PlayerEntity.EHlperState.Thrilling) && player.CheckHelperState(PlayerEntity.EHlperState.IsOnGround))
        {
            UpdateThrill(player);
            // The player's top screen position is converted into the UI camera's world space so
            // the sprite sits above the player's head.
            EmotionGUI.transform.position = UICam.ScreenToWorldPoint(player.GetScreenPosTop());
        }
        else
        {
            if(EmotionGUI.gameObject.activeSelf)
                EmotionGUI.transform.position = UICam.ScreenToWorldPoint(player.GetScreenPosTop());
            if(EmotionGUI.namePrefix == "thrill")
            {
                if(!EmotionGUI.isPlaying)
                {
                    EmotionGUI.gameObject.SetActive(false);
                }
            }
            else
            {
                // Any non-thrill animation is hidden right away once the player leaves the
                // thrilling, on-ground state.
                EmotionGUI.gameObject.SetActive(false);
            }
        }
    }
}
