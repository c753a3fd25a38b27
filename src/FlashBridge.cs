/*
 * Bridge shown by OnActivate: the object mesh fades its _TintColor alpha in, and the shell's
 * texture scrolls across once before the shell is hidden. OnRevert hides both and resets the fade
 * and scroll, and Start calls it so the bridge begins hidden.
 */
using UnityEngine;

public class FlashBridge : MonoBehaviour {
	
	public GameObject Obj;
	public GameObject Shell;

	protected Material mObjMat;
	protected Material mShellMat;
	protected bool mIsActivated = false;
	protected float mCurAlpha = 0.0f;
	protected Vector2 mCurOffset = Vector2.zero;

	public Material ObjMat
	{
		get
		{
			if( mObjMat==null )
				mObjMat = Obj.GetComponent< MeshRenderer > ().material;
			return mObjMat;
		}
	}

	public Material ShellMat
	{
		get
		{
			if( mShellMat==null )
				mShellMat = Shell.GetComponent< MeshRenderer > ().material;
			return mShellMat;
		}
	}

	void Start()
	{
		OnRevert();

		mObjMat = Obj.GetComponent< MeshRenderer > ().material;
		mShellMat = Shell.GetComponent< MeshRenderer > ().material;
	}

	public void OnRevert()
	{
		mIsActivated = false;
		mCurOffset = Vector2.zero;
		mCurOffset.y = -1.0f;
		mCurAlpha = 0.0f;
		Obj.SetActive( false );
		Shell.SetActive( false );
	}

	public void OnActivate()
	{
		mIsActivated = true;
		Obj.SetActive( true );
		Shell.SetActive( true );
		AudioController.Play( "s_flashbridge" );
	}

	// Update is called once per frame
	void Update () {
		if( !mIsActivated )
			return;

		// Alpha reaches 1 after 0.25 s; later frames leave the tint unchanged.
		mCurAlpha += Time.deltaTime * 4.0f;
		Color c = Color.white;
		c.a = mCurAlpha;
		if( mCurAlpha <= 1.0f )
			ObjMat.SetColor( "_TintColor", c );

		// The offset starts at -1 and climbs 10 per second, so the shell turns off about 0.3 s
		// after activation.
		if( mCurOffset.y > 2.0f )
		{
			// disable shell when move off
			Shell.SetActive( false );
			return;
		}
		ShellMat.SetTextureOffset( "_MainTex", mCurOffset ); 
		mCurOffset.y += 10.0f * Time.deltaTime;
	}
}
