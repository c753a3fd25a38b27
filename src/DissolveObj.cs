/*
 * Platform that loops Normal, Flash, Dissolve, Sleep, Appear, timing each state with mElapsedTime,
 * which resets at every transition. It flashes its colour alpha, raises the shader's _Threshold to
 * dissolve, and turns its own collider and OtherColliders into triggers while gone. It then
 * restores the colliders and reverses the dissolve. All writes go to the shared material, so every
 * renderer using it changes too.
 */
using UnityEngine;

public class DissolveObj : MonoBehaviour {
			
	public Collider[] OtherColliders;

	public enum EState
	{
		Normal,
		Flash,
		Dissolve,
		Sleep,
		Appear,
	};

	protected EState mState = EState.Normal;

	protected Material mMat = null;
	protected Collider mCollide = null;

	protected float mElapsedTime = 0.0f;

	public float NormalTime = 1.0f;
	public float FlashTime = 1.0f;
	public int	 FlashCount = 5;
	public float SleepTime = 1.0f;
	public float DissolveTime = 0.4f;
	public Color StartColor = Color.white;

	public Collider Collide
	{
		get{
			if( mCollide==null )
				mCollide = GetComponent< Collider >();
			return mCollide;
		}
	}

	public Material Mat
	{
		get
		{
			if( mMat==null )
				mMat = GetComponent< MeshRenderer >().sharedMaterial;
			return mMat;
		}
	}

	void SetCollider( bool flag )
	{
		Collide.isTrigger = !flag;
		for( int i=0; i<OtherColliders.Length; i++ )
		{
			OtherColliders[i].isTrigger = !flag;
		}
	}

	// Use this for initialization
	void Start () {
		mState = EState.Normal;
		
		Mat.SetColor( "_Color", StartColor );
		Mat.SetFloat( "_Threshold", 0.0f );
	}
	
	// Update is called once per frame
	void Update () {
		
		switch( mState )
		{
		case EState.Normal:
			UpdateNormal();
			break;
		case EState.Flash:
			UpdateFlash();
			break;
		case EState.Dissolve:
			UpdateDissolve();
			break;
		case EState.Sleep:
			UpdateSleep();
			break;
		case EState.Appear:
			UpdateAppear();
			break;
		default:
			break;
		}
	}
	
	void UpdateNormal()
	{
		mElapsedTime += Time.deltaTime;
		if( mElapsedTime>= NormalTime )
		{
			mElapsedTime = 0.0f;
			mState = EState.Flash;
		}
	}
	
	void UpdateFlash()
	{
		mElapsedTime += Time.deltaTime;
		
		// Turns rate into a triangle wave between 0 and 1 with period 2*per. For example,
		// FlashTime 1 and FlashCount 5 give per 0.2; elapsed 0.35 gives rate 1.75, up 2 (even), so
		// rate becomes 0.25 on the way down.
		float per = FlashTime / FlashCount;
		float rate = mElapsedTime/per;
		if( rate>1.0f )
		{
			int up = Mathf.CeilToInt( rate );
			int down = Mathf.FloorToInt( rate);
			if( up%2==0 )
			{
				rate = up - rate;
			}
			else
			{
				rate -= down;
			}
		}
		// StartColor is changed in place, so its alpha carries into the next state.
		StartColor.a = Mathf.Lerp( 1.0f, 0.6f, rate );
		Mat.SetColor( "_Color", StartColor );
		
		if( mElapsedTime>=FlashTime )
		{
			mState = EState.Dissolve;
			mElapsedTime = 0.0f;
		}
	}

	void UpdateDissolve()
	{
		mElapsedTime += Time.deltaTime;
		float value = mElapsedTime/DissolveTime;
		Mat.SetFloat( "_Threshold", value );
		
		if( value >= 1.0f )
		{
			mElapsedTime = 0.0f;
			mState = EState.Sleep;
			// Colliders become triggers only once fully dissolved, and turn solid again as Appear
			// begins.
			SetCollider( false );
		}
	}

	void UpdateSleep()
	{
		mElapsedTime += Time.deltaTime;
		if( mElapsedTime>= SleepTime )
		{
			mElapsedTime = 0.0f;
			mState = EState.Appear;
			SetCollider( true );
		}
	}
	
	void UpdateAppear()
	{
		mElapsedTime += Time.deltaTime;
		float value = mElapsedTime/DissolveTime;
		Mat.SetFloat( "_Threshold", 1.0f-value );
		StartColor.a = Mathf.Lerp( 0.6f, 1.0f, value );
		Mat.SetColor( "_Color", StartColor );
		if( value >= 1.0f )
		{
			mElapsedTime = 0.0f;
			mState = EState.Normal;
		}
	}
}
