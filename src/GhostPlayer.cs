/*
 * Shows one of three ghost effects at a given position, after switching all three off so that only
 * one plays.
 */
using UnityEngine;

public class GhostPlayer : MonoBehaviour {
	public Xft.XffectComponent Ghost1;
	public Xft.XffectComponent Ghost2;
	public Xft.XffectComponent Ghost3;
	
	public void Activate(int id, Vector3 pos)	{
		gameObject.SetActive(true);
		
		Ghost1.DeActive();
		Ghost2.DeActive();
		Ghost3.DeActive();
		
		// Ids 1 and 2 pick their own ghost; any other id, including 0 or a negative, plays the
		// third.
		if (id == 1)	{
			Ghost1.Active();
		}
		else if (id == 2)	{
			Ghost2.Active();
		}
		else	{
			Ghost3.Active();
		}
		
		transform.position = pos;
	}
	
	public void Deactivate()	{
		gameObject.SetActive(false);
	}
}
