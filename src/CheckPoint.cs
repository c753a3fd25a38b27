/*
 * Respawn flag that activates once when the player enters it. It swaps the flag texture, stops the
 * flag line effect and reports itself to the current level. ReturnToMe later puts the player on
 * the ground below it, and comparing by Index lets checkpoints be sorted.
 */
using UnityEngine;
using System;

public class CheckPoint : MonoBehaviour, IComparable< CheckPoint >
{
	public GameObject Flag;
	public Xft.XffectComponent XftFlagLine;
	[HideInInspector]
	public int Index = 0;
	
	protected bool mIsActivated = false;
	protected Texture2D mTexFlag1;
	protected Texture2D mTexFlag2;

	protected Material mMat;

	public bool IsActivated{
		get{ return mIsActivated; }
		set{ mIsActivated = value; }
	}
	
	public int CompareTo(CheckPoint otherObj)
	{
		return Index.CompareTo( otherObj.Index );
	}
	
	public Material Mat
	{
		get
		{
			// Uses .material, so the texture swaps affect only this flag's renderer.
			if( mMat==null )
				mMat = Flag.GetComponent< MeshRenderer >().material;
			return mMat;
		}
	}
	
	void Awake()
	{
		mTexFlag1 = Resources.Load( "flag", typeof( Texture2D ) ) as Texture2D;
		mTexFlag2 = Resources.Load( "flag2", typeof( Texture2D ) ) as Texture2D;

		Mat.mainTexture = mTexFlag1;
	}

	/// <summary>
	/// Marks the starting checkpoint without effects, sound or notifying the level.
	/// </summary>
	public void ActivateFirst()
	{
		mIsActivated = true;
		XftFlagLine.DeActive ();
		Mat.mainTexture = mTexFlag2;
	}

	public void Activate()
	{
		mIsActivated = true;

		XftFlagLine.StopSmoothly(0.6f);

		Xft.XffectComponent star = GameManager.Instance.EffectCache.GetEffect( "flag_stars" );
		star.transform.position = this.Flag.transform.position;
		star.Active();

		GameManager.Instance.CurLevel.CheckPointActivated( this );

		Mat.mainTexture = mTexFlag2;

		AudioController.Play( "s_checkpoint" );
	}

	public Vector3 ReturnToMe()
	{
		RaycastHit hit;
		int layer = (1 << 13);
		// Casts straight down from 999 units above, against layer 13 only (mask 1<<13).
		if( !Physics.Raycast( transform.position + Vector3.up*999f, Vector3.down, out hit, float.PositiveInfinity, layer ) )
		{
			Debug.LogError( "something wrong with check point pos." );
			// On a miss the player is not moved; the caller only gets a point 10 units above the
			// checkpoint.
			return transform.position + Vector3.up * 10.0f;
		}
		else
		{
			PlayerEntity player = GameManager.Instance.Player;
			// Puts the player 0.5 above the ground hit, wakes its Rigidbody and reverts it, then
			// returns that point.
			Vector3 pos = hit.point + Vector3.up * 0.5f;
			player.transform.position = pos;
			player.Rigid.WakeUp();
			player.Revert();
			return pos;
		}
	}

	void OnTriggerEnter( Collider other )
	{
		PlayerEntity player = other.GetComponent< PlayerEntity >();
		if( player == null )
			return;

		if( mIsActivated )
			return;

		Activate ();
	}
}
