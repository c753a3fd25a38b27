/*
 * Spins a loading indicator in discrete steps rather than smoothly.
 */
using UnityEngine;

public class NGLoadingIdentifier : MonoBehaviour 
{
	protected float mElapsedTime;
	public float Interval = 0.1f;
	public float AngleSpeed = 30.0f;

	public void Activate()
	{
		gameObject.SetActive(true);
		mElapsedTime = 0.0f;
		transform.rotation = Quaternion.identity;
	}
	
	public void Deactivate(){
		gameObject.SetActive(false);
	}

	void Update () 
	{
		float angle = transform.rotation.eulerAngles.z;

		mElapsedTime += Time.deltaTime;
		// With the defaults, a 30 degree clockwise step fires every 0.1 seconds. Subtracting
		// Interval keeps the leftover time, though at most one step happens per frame.
		if (mElapsedTime > Interval) {
			angle -= AngleSpeed;
			mElapsedTime -= Interval;
		}

		transform.rotation = Quaternion.Euler(0f,0f,angle);
	}
}
