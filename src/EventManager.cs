/*
 * Runs queued events once per Update, and removes each event that reports IsDone after calling its
 * OnExit.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventManager
{
	protected List<BBaseEvent> mEventList = new List<BBaseEvent>();
	protected List<BBaseEvent> mTobeRemoved = new List<BBaseEvent>();
	
	public void AddEvent(BBaseEvent e)
	{
		mEventList.Add(e);
	}
	
	public void Update()
	{
		mTobeRemoved.Clear();
		
		for(int i = 0; i < mEventList.Count; ++i)
		{
			// Events whose StartTime has not passed are not updated, but they are still checked
			// for IsDone.
			if(Time.time > mEventList[i].StartTime)
			{
				mEventList[i].Update();
			}
			
			if(mEventList[i].IsDone)
			{
				mTobeRemoved.Add(mEventList[i]); // remove finished events
			}
		}
		
		// Removal is deferred so the list is not changed while it is walked. Events added during
		// the loop are appended and run in the same pass, because Count is read each iteration.
		for(int i = 0; i < mTobeRemoved.Count; ++i)
		{
			mTobeRemoved[i].OnExit();
			mEventList.Remove(mTobeRemoved[i]);
		}
	}
}
