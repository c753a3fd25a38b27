using UnityEngine;

public class FallingGround : MonoBehaviour {
	
	protected bool mIsTriggered = false;
	protected float mElapsedTime = 0.0f;
	protected Vector3 mOriRotation;
	
	public AnimationCurve ShakeCurve = new AnimationCurve(
		new Keyframe(0, 0.5f),
		//mid
		new Keyframe(0.33f, 1f),
		new Keyframe(0.66f, 0f),
		//end
		new Keyframe(1f, 0.5f));
	
	public float mShakeTime= 0.8f;
	//the shake wont happen if set to 0
	public Vector3 mShakeAmount = new Vector3( 20f, 0f, 0f);
	
	// Use this for initialization
	void Start () {
		mIsTriggered = false;
		mElapsedTime = 0.0f;
		mOriRotation = transform.rotation.eulerAngles;
	}
	
	// Update is called once per frame
	void Update () {
		if( !mIsTriggered )
			return;
		
		mElapsedTime += Time.deltaTime;
		if( mElapsedTime<mShakeTime )
		{
			float per = mElapsedTime/mShakeTime;
			// Curve runs 0 to 1, shifted to -0.5..0.5 so the tilt swings both ways around the
			// start rotation.
			float curve = ShakeCurve.Evaluate( per ) - 0.5f;
			Vector3 angle = mOriRotation + mShakeAmount*curve;
			transform.rotation = Quaternion.Euler(angle);
		}
		else
		{
			float falltime = mElapsedTime - mShakeTime;
			if( falltime >= 2.0f )
			{
				gameObject.SetActive( false );
				return;
			}
			// Adds the full fall distance each frame, so the drop speeds up faster than real
			// gravity; after 2s it disappears.
			float h = Physics.gravity.y * falltime * falltime * 0.5f;
			transform.position += Vector3.up * h;
		}
	}

	void OnCollisionEnter( Collision collision )
	{
		if( !GameTools.CheckPlayerCollision( collision ) )
			return;
		mIsTriggered = true;
	}
	
	void OnRevert()
	{
		// Sent by RevertableObj.Revert, which has already put the position and rotation back.
		gameObject.SetActive( true );
		mIsTriggered = false;
		mElapsedTime = 0.0f;
	}
}
