/*
 * Counts down from four on a label using real time, then hides itself when the count reaches zero;
 * Activate restarts the count.
 */
using UnityEngine;

public class NGTickRevival : MonoBehaviour {
	protected UILabel Tm;
	protected float mElapsedTime;

	#region UnityAPI

	private void Awake()	{
		Tm = GetComponent<UILabel>();
	}

	#endregion

	public void Activate()	{
		gameObject.SetActive(true);
		mElapsedTime = 0f;
	}

	public void Deactivate()	{
		gameObject.SetActive(false);
	}

	private void Update()	{
		mElapsedTime += RealTime.deltaTime;

		float tickLeft = 4f - mElapsedTime;
		tickLeft = Mathf.Clamp(tickLeft, 0f, 4f);
		// Rounding up keeps 4 on screen until a full second has passed; with 0.3 seconds left the
		// label still shows 1.
		int ticki = Mathf.CeilToInt(tickLeft);
		Tm.text = ticki.ToString();

		if (ticki == 0)	{
			Deactivate();
		}
	}
}
