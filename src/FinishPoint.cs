/*
 * Finish trigger: each time the player enters, it queues a FinishEvent for this point and stops
 * its effect smoothly over one second.
 */
using UnityEngine;

public class FinishPoint : MonoBehaviour {
	
	public Xft.XffectComponent Effect;

	protected MeshCollider mCollider;

	public MeshCollider Collider
	{
		get
		{
			if( !mCollider )
				mCollider = GetComponent<MeshCollider>();
			return mCollider;
		}
	}

	void OnTriggerEnter( Collider other )
	{
		PlayerEntity player = other.GetComponent< PlayerEntity >();
		if( player == null )
			return;

		FinishEvent e = new FinishEvent( this );
		GameManager.EventMgr.AddEvent( e );

		Effect.StopSmoothly( 1.0f );
	}
}
