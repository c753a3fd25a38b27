/*
 * Pooled projectile that moves itself with Rigidbody.MovePosition and deactivates after Life
 * seconds or on impact. Straight keeps its launch direction, Follow re-aims at the player every
 * frame, and Bouncy reflects off surfaces a limited number of times. A player hit pushes the
 * player, lowers HP and queues an asking event at zero HP.
 */
using UnityEngine;

public class CannonBall : MonoBehaviour {
	
	public enum EType
	{
		Straight,
		Follow,
		Bouncy,
	};

	public EType Type = EType.Straight;
	public float Life = 10.0f;
	public float Speed = 30f;
	public float ImpactStrength = 10f;
	public int BounceCount = 2;
		
	protected float mElapsedTime = 0.0f;
	protected Rigidbody mRigidbody = null;
	protected Vector3 mForward = Vector3.zero;
	protected Vector3 mCurDir = Vector3.zero;

	protected int mCurBouncedCount = 0;

	public float ElapsedTime 
	{
		get { return mElapsedTime; }
		set { mElapsedTime = value; }
	}
	
	
	public Rigidbody Rigid 
	{
		get { 
			if( mRigidbody == null )
				mRigidbody = GetComponent< Rigidbody >();
			return mRigidbody;
		}
	}
	
	public void Init()
	{
		if( gameObject.name == "ball5" )
		{}
		else if( gameObject.name == "ball6" )
		{}
	}
	
	// Use this for initialization
	void Start () {
		mElapsedTime = 0.0f;
	}

	public void Activate( Vector3 forward )
	{
		// Resets per-shot state so a reused ball starts its lifetime and bounce count from zero.
		mElapsedTime = 0.0f;
		mForward = forward;
		mCurDir = forward;
		mCurBouncedCount = 0;
	}
	
	public void Deactivate()
	{
		mElapsedTime = 0.0f;
		gameObject.SetActive( false );
	}
	
	// Update is called once per frame
	void Update () {
		mElapsedTime += Time.deltaTime;
		if( mElapsedTime>Life )
		{
			Deactivate ();
			return;
		}
		
		if( Type == EType.Straight )
		{
			mCurDir = mForward;
		}
		else if( Type == EType.Follow )
		{
			PlayerEntity player = GameManager.Instance.Player;
			mCurDir = player.transform.position - transform.position;
		}
		
		// Normalizing keeps the speed at Speed units per second, whatever the distance to the
		// player in Follow mode.
		mCurDir.Normalize();
		Rigid.MovePosition( Rigid.position + mCurDir * Time.deltaTime * Speed );
	}

	void OnCollisionEnter( Collision collision )
	{
		PlayerEntity player = collision.collider.GetComponent< PlayerEntity >();
		if( player!=null && player.gameObject.activeSelf )
		{
			// Applies an instant velocity change of ImpactStrength along the negated first contact
			// normal, then runs effects, sound and HP loss in both the player data and the HP GUI.
			player.AddForce( EForce.Force, -collision.contacts[0].normal*ImpactStrength, ForceMode.VelocityChange );
			Deactivate();

			AudioController.Play( "s_explode" );

			Xft.XffectComponent effect = GameManager.Instance.EffectCache.GetEffect( "cannon_explode" );
			effect.transform.position = transform.position;
			effect.Active();

			XffectEvent xffectEvt = new XffectEvent( "revival", player.transform, 0.0f, 0.7f );
			xffectEvt.FadeTime = 0.4f;
			GameManager.EventMgr.AddEvent( xffectEvt );

			GameManager.Instance.PData.ReduceHp();
			GameManager.GUIMgr.GUIHpMgr.ReduceHp();
			if( GameManager.Instance.PData.LevelHp == 0 )
			{
				AskingEvent be = new AskingEvent();
				GameManager.EventMgr.AddEvent( be );
			}
			return;
		}
		else if( collision.collider.tag == "Cannon" )
		{
			// Contact with a cannon is ignored, leaving the ball in flight.
			return;
		}
		else if( collision.collider.tag == "Breakable" )
		{
			Breakable breaker = collision.collider.gameObject.GetComponent< Breakable >();
			if( breaker==null )
			{
				Debug.LogError( "find a breakable tag obj without breakable component!" );
			}
			else
			{
				breaker.Activate();
			}
		}
		// A Breakable hit falls through to here, so after breaking it the ball still bounces or
		// deactivates.
		if( Type == EType.Bouncy )
		{
			// The post-increment compares the old count: with BounceCount 2, the first two hits
			// reflect and the third deactivates.
			if( mCurBouncedCount++ == BounceCount )
			{
				Deactivate();
			}
			else
			{
				Vector3 normal = collision.contacts[0].normal;
				Vector3 nextDir = Vector3.Reflect( mCurDir, normal );
				mCurDir = nextDir;
			}
		}
		else
		{
			Deactivate ();
		}
	}
}
