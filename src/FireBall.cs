/*
 * Pooled falling fireball moved by hand in FixedUpdate, not by physics forces. It deactivates
 * after 2 s, or on entering a Breakable-tagged collider, which it activates if that collider has a
 * Breakable component.
 */
using UnityEngine;

public class FireBall : MonoBehaviour {

	public Xft.XffectComponent Effect;
	public float	Speed = 14.0f;
	public float	Acc = 14.0f;
	
	protected float mCurSpeed = 0.0f;
	protected float mElapsedTime = 0.0f;
	protected Rigidbody mRigid;

	public Rigidbody Rigid
    {
        get
        {
            if (mRigid == null)
                mRigid = GetComponent<Rigidbody>();
            return mRigid;
        }
    }

	public void Activate( Vector3 pos )
	{
		gameObject.SetActive( true );
		Effect.Active();
		transform.position = pos;
		mElapsedTime = 0.0f;
		mCurSpeed = Speed;
	}
	
	public void Deactivate()
	{
		gameObject.SetActive( false );
		Effect.DeActive();
		mElapsedTime = 0.0f;
		mCurSpeed = Speed;
	}

	public void Init()
	{
		Effect.Initialize();
	}
	
	void FixedUpdate () {
		Vector3 pos = transform.position;
		// Speed grows by Acc per second; with the defaults it falls at 14 units/s at first and 28
		// units/s after one second.
		pos.y -= mCurSpeed * Time.deltaTime;
		mCurSpeed += Time.deltaTime * Acc;
		transform.position = pos;	

		mElapsedTime += Time.deltaTime;
		if( mElapsedTime>2.0f )
		{
			Deactivate();
		}
	}

	void OnTriggerEnter( Collider other )
	{
		if( other.tag != "Breakable" )
			return;

		Breakable brk = other.GetComponent< Breakable >();
		if( brk!=null )
			brk.OnActivate();

		Deactivate();
	}
}
