/// <summary>
/// Every member is const, so values are compiled into each use site; changing one needs a rebuild
/// of every script reading it.
/// </summary>
public static class CONST
{
	public const int VERSION = 100;
	public const string APP_URL = "https://play.google.com/store/apps/details?id=APP_ID_PLACEHOLDER";
	public const string RATE_URL_NEW = "itms-apps://itunes.apple.com/app/idAPP_ID_PLACEHOLDER";
	public const string RATE_URL_OLD = "itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=idAPP_ID_PLACEHOLDER";
	public const string FB_URL = "https://www.facebook.com/examplegamepage";
	public const string YOUTUBE_URL = "http://youtu.be/VIDEO_ID_PLACEHOLDER";
	public const string WEIBO_URL = "http://weibo.com/examplestudiopage";

	public const float INPUT_THRESHOLD = 0.2f;
	
	/// <summary>
	/// Unity layer indices; only 0 to 31 are valid.
	/// </summary>
	public const float LAYER_GROUND = 13;
	public const float LAYER_BOUNCYCLOUD = 14;
	/// <summary>
	/// Must equal a tag defined in Unity's Tag Manager, spelled and cased exactly.
	/// </summary>
	public const string PLAYER_TAG = "Player";
	
	public const float DEAD_DECIDE_TIME = 1.1f;			// death animation time before dialog shows
	
	public const float MAX_ANIM_SPEED = 6;				// rolling animation speed clamp
	/// <summary>
	/// At 60 fps this gives 6/60 = 0.1 per frame, against 14/60 ≈ 0.23 while rolling.
	/// </summary>
	public const float TURN_SPEED_NORMAL = 6;			// speed(to be multiplied by delta time) to face direction when no input
	public const float TURN_SPEED_CONTROLLED = 14;		// speed(to be multiplied by delta time) to face direction when rolling
	public const float MAX_STANDUP_ANGLE = 30;			// if towards movement direction player will tend to stand up
	public const float ROLL_SPEED = 40;					// rolling force
	public const float ROLLBACK_SPEED = 6;				// rolling back speed (when life low)
	public const float ROLLBACK_BUFFERTIME = 1;			// grace period of when player will be forced back at ground level after losing control
	/// <summary>
	/// Keeps 60% of momentum on impact, e.g. speed 10 drops to 6; at fast speed 0.5 leaves 5.
	/// </summary>
	public const float ROLL_STUN_INHERIT_FACTOR = 0.6f;	// how much momentum to keep when hitting obstacles
	public const float ROLL_FAST_INHERIT_FACTOR = 0.5f;	// how much momentum to keep when hitting obstacles (at high speed)
	public const float FASTROLL_THRESHOLD = -9;			// speed at which the fast roll sound plays
	public const float STANDUP_THRESHOLD = 15;			// at what angle towards the movement direction the player will stand straight
	public const float LAYDOWN_THRESHOLD = 12;			// at what angle towards the movement direction the player will lie down
	public const float TURN_SPEED = 10;					// direction change speed
	public const float ROLL_FACTOR = 0.15f;				// how quickly the speed of the player will change to that of the input stick
	/// <summary>
	/// 3 revolutions per second equals 1080 degrees or about 18.85 radians per second.
	/// </summary>
	public const float MAX_CIRCLE_PERSEC = 3;			// max revolutions in a second

	// idle animation check
	public const float IDLE_CHECK_TIME = 2;
	public const float IDLE_ANG_THRESHOLD = 2;

	// dragging camera decay
	public const float FORCE_INPUT_DECAY = 0.5f;
	// stun effect
	public const float STUN_VEL_THRESHOLD = 40;
	// in chamber of wonder destination reach, the player will no control this long
	public const float STUN_TIME_UNIT = 4;

	// thrill detection
	public const float THRILL_CHECK_DIST = 1;
	public const float THRILL_CHECK_HEIGHT = 14;	// height above feet to detect ground
	public const float THRILL_CHECK_VEL_MIN = 1;
	public const float THRILL_CHECK_VEL_MAX = 5;
	public const float THRILL_SLOPE_CHECK_THRESHOLD_ANGULAR = 20;
	public const float THRILL_SLOPE_CHECK_THRESHOLD_VEL = 1;
	public const float THRILL_EMOTION_INTERVAL = 0.6f;
}
