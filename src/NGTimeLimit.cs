/*
 * Shows the level's remaining time as a slider fraction, and when time runs out it posts one
 * time-limit failure event to the game's event manager and hides itself.
 */
using UnityEngine;

public class NGTimeLimit : MonoBehaviour {
	protected UISlider mSlider;
	protected float	mLimitTime = -1f;
	// Use this for initialization
	void Start () {

		mSlider = GetComponent<UISlider>();
	}

	public void Activate()	{
		mLimitTime = GameManager.Instance.CurLevel.TimeLimit;
		// A level with no positive limit keeps the bar hidden, so Update does not run and never
		// divides by this value.
		if (mLimitTime <= 0f)	{
			gameObject.SetActive(false);
			return;
		}
		
		gameObject.SetActive(true);
	}
	
	public void Deactivate()	{
		gameObject.SetActive(false);
	}	
	
	// Update is called once per frame
	void Update () {
		float curTime = GameManager.Instance.GameTime;
		float timeLeft = mLimitTime - curTime;
		// With a limit of 60 and 45 seconds of game time, the bar sits at 0.25.
		float sliderVal = timeLeft / mLimitTime;
		if (sliderVal <= 0f)
		{	
			TimeLimitFailEvent tlfEvent = new TimeLimitFailEvent();
			GameManager.EventMgr.AddEvent(tlfEvent);
			Deactivate();
			return;
		}
		
		mSlider.value = sliderVal;
	}
}
