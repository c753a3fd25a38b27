/*
 * On trigger entry, gives the player an instant velocity change of Magnitude along this plane's up
 * axis and queues a dust event for them.
 */
using UnityEngine;

public class DashPlane : MonoBehaviour {

	public float Magnitude = 400.0f;

	void OnTriggerEnter( Collider other )
	{
		PlayerEntity player = other.gameObject.GetComponent< PlayerEntity >();
		if( player==null )
			return;

		player.AddForce( EForce.Force, transform.up*Magnitude, ForceMode.VelocityChange );

		DustEvent e = new DustEvent( player );
		GameManager.EventMgr.AddEvent( e );
	}
}
