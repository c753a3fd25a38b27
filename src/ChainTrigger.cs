/*
 * Chain of blocks that become visible. Touching a Type 0 block activates its Next block, or itself
 * when Next is null. Any other type activates itself on contact. Activation plays a sound, fades
 * the mesh in and spawns a shell effect; OnRevert hides every block except those of Type 1.
 */
using UnityEngine;

public class ChainTrigger : MonoBehaviour {
	
	public ChainTrigger Next = null;
	public int Type = 0;
	public string ShellEft = "shell2";
	/// <summary>
	/// Static, so one note sequence is shared by every chain block and continues across chains.
	/// </summary>
	public static int curIndex = 0;

	protected MeshRenderer mMeshRenderer;
	protected Material mObjMat;
	protected bool mIsActivated = false;
	protected float mCurAlpha = 0.0f;
	protected Collider mCollider;

	public bool IsActivated
	{
		get{ return mIsActivated; }
	}

	public Collider Collide
	{
		get{
			if( mCollider == null )
				mCollider = GetComponent< Collider >();
			return mCollider;
		}
	}
	public MeshRenderer MR
	{
		get
		{
			if( mMeshRenderer==null )
				mMeshRenderer = GetComponent< MeshRenderer >();
			return mMeshRenderer;
		}
	}
	public Material ObjMat
	{
		get
		{
			if( mObjMat==null )
				mObjMat = GetComponent< MeshRenderer > ().material;
			return mObjMat;
		}
	}

	public void Show( bool flag )
	{
		MR.enabled = flag;

		// first chain will never get triggered
		if( Type == 0 )
		{
			// A hidden Type 0 block is a trigger the player passes through; a shown one is solid.
			Collide.isTrigger = !flag;
		}
	}

	public void OnRevert()
	{
		// trigger chain will remain
		if( Type == 1 )
			return;

		mIsActivated = false;
		mCurAlpha = 0.0f;
		Show( false );
	}

	public void OnActivate()
	{
		if( mIsActivated )
			return;
		if( Type == 0 )
		{
			AudioController.Play( "s_flash" );
		}
		else
		{
			// Cycles notes C1 to C7; for example, curIndex 9 gives "C3".
			string note = "C"+((curIndex%7)+1);
			AudioController.Play( note );
			curIndex++;
		}

		mCurAlpha = 0.0f;
		mIsActivated = true;
		Show( true );

		Xft.XffectComponent effect = GameManager.Instance.EffectCache.GetEffect( ShellEft );
		effect.transform.position = transform.position;
		effect.Active();
	}
	// Update is called once per frame
	void Update ()
	{
		if( !mIsActivated )
			return;

		// Alpha rises by 4 per second, so the fade-in ends after 0.25 s and the colour is then
		// left unchanged.
		mCurAlpha += Time.deltaTime * 4.0f;
		Color c = Color.white;
		c.a = mCurAlpha;
		if( mCurAlpha <= 1.0f )
			ObjMat.SetColor( "_Color", c );
	}
	
	// Use this for initialization
	void Start () {
		mIsActivated = false;
		mCurAlpha = 0.0f;
		Show( false );
	}

	void OnCollisionEnter( Collision collision )
	{
		if( !GameTools.CheckPlayerCollision( collision ) )
			return;

		// first unit
		if( Type == 0 )
		{
			if( Next!=null && !Next.IsActivated )
			{
				Next.OnActivate();
			}
			if( Next == null && !IsActivated )
			{
				OnActivate();
			}
		}
		else
		{
			OnActivate();
		}
	}
}
