using UnityEngine;

/// <summary>
/// Base for timed events; EventManager calls Update every frame once StartTime has passed.
/// </summary>
public class BBaseEvent
{
	public enum EType
	{
		Xffect = 0, //Xffect-based, such as rolling dust, ripple
		Stun, //stun event
		Revival, //revival event, for example, scene transition, 
		Finish,
		Heal, //show heal effect

		Hurt,
		Asking, //ask player whether cost one gem to continue
		LoadLevel, //load level
        
        TimeFail, //time up!
	}
	
	
	protected EType mType;
	/// <summary>
	/// With a non-negative duration the event ends itself; for negative ones the subclass must set
	/// mIsDone.
	/// </summary>
	protected float mDuration; //negative value means infinate
	protected float mStartTime;
	protected float mElapsedTime;
	protected bool mIsDone;
	
	protected bool mIsFirst = true;
	
	public BBaseEvent(EType type, float startTime, float duration)
	{
		mType = type;
		mDuration = duration;	
		mStartTime = startTime;
		mIsFirst = true;
		
		mIsDone = false;
		mElapsedTime = 0.0f;
	}
	
	public float StartTime
	{
		get {return mStartTime;}
	}
	
	public bool IsDone
	{
		get {return mIsDone;}
		set {mIsDone = value;}
	}
	
	//*** virtual function, called when is first enter this event
	public virtual void OnEnter()
	{
		
	}
	
	//*** can be overloaded but you should always call the base Update() in the beginning
	public virtual void Update()
	{
		// OnEnter runs lazily on the first Update, not when the event is added.
		if(mIsFirst)
		{
			OnEnter();
			mIsFirst = false;
		}
		mElapsedTime += Time.deltaTime;
		if(mDuration >= 0 && mElapsedTime > mDuration)
		{
			mIsDone = true;
		}
	}
	
	public virtual void OnExit()
	{
		
	}
}
