/*
 * Reacts when the player enters this trigger. It either asks the current level to revert the
 * camera, or sets the camera controller's goal rotation and Y/Z offsets, where a negative target
 * means "keep the current goal".
 */
using UnityEngine;

public class CameraChange : MonoBehaviour {

	public bool IsRevert = false;	
	public float TargetAngle = -1.0f;
	public float TargetOffsetZ = -1.0f;
	public float TargetOffsetY = -1.0f;

	void OnTriggerEnter( Collider other )
	{
		PlayerEntity player = other.gameObject.GetComponent<PlayerEntity>();
		if( player==null )
			return;

		if( IsRevert )
		{
			GameManager.Instance.CurLevel.RevertCamera();
			return;
		}

		// The first entry overwrites each negative field with the controller's current goal, so
		// later entries reapply that captured value.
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
