/*
 * Sets the camera controller's goal rotation and Y/Z offsets whenever the player enters this
 * trigger.
 */
using UnityEngine;

public class CameraRotate : MonoBehaviour {

	public float TargetAngle = -1.0f;
	public float TargetOffsetZ = -1.0f;
	public float TargetOffsetY = -1.0f;

    void OnTriggerEnter( Collider other )
	{
		PlayerEntity player = other.gameObject.GetComponent<PlayerEntity>();
		if( player==null )
			return;

		// A negative target takes the controller's current goal on first entry and keeps it in the
		// field, so later entries reapply that value even if the camera has since changed.
		if( TargetAngle<0.0f )
		{
			TargetAngle = CameraController.Instance.GoalRotation;
		}
		if( TargetOffsetY<0.0f )
		{
			TargetOffsetY = CameraController.Instance.GoalOffsetY;
		}
		if( TargetOffsetZ<0.0f )
		{
			TargetOffsetZ = CameraController.Instance.GoalOffsetZ;
		}

		CameraController.Instance.GoalRotation = TargetAngle;
		CameraController.Instance.GoalOffsetY = TargetOffsetY;
		CameraController.Instance.GoalOffsetZ = TargetOffsetZ;
	}
}
