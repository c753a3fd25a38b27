/*
 * Drives a blinking cycle that fades an object's material alpha in and out and toggles whether it
 * and the objects in OtherObjs are solid and visible. Start caches the other objects' colliders
 * and renderers. Update waits two seconds, then any positive Delay once, then runs a state
 * machine. It goes Normal, then Flash1 (flickering fade out, then hidden), then Sleep, then Flash2
 * (flickering fade in), and back to Normal. All timers share mElapsedTime, which each stage resets
 * to zero when it hands over.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlashObj : MonoBehaviour {
	
	public float	NormalTime = 1.0f;
	public float	FlashTime = 0.5f;
	public int		FlashCount = 6;
	public float	SleepTime = 1.0f;
	/// <summary>
	/// One-shot wait after activation; any value at or below zero skips it, and it is set to -1
	/// once used.
	/// </summary>
	public float 	Delay = -1;

	/// <summary>
	/// Its alpha is changed in place during flashes and pushed to the material's "_Color" each
	/// frame.
	/// </summary>
	public Color StartColor = Color.white;
	public List<GameObject> OtherObjs = new List<GameObject>();
	public bool InfluenceCollider = true;

	public enum EState {
		Normal,
		Flash1,
		Flash2,
		Sleep
	}
	protected EState mState;
	protected Material mMat;
	protected Collider mCollide;
	protected float mElapsedTime;
	
	protected MeshRenderer mMeshRenderer;
	protected Collider[] mOtherColliders;
	protected MeshRenderer[] mOtherMeshRenderers;
	
	/// <summary>
	/// Stays false for the first two seconds after Start, while mElapsedTime counts that wait.
	/// </summary>
	protected bool mIsActivated;
	
	public MeshRenderer MR {
		get {
			if (mMeshRenderer == null)
				mMeshRenderer = GetComponent<MeshRenderer> ();
			return mMeshRenderer;
		}
		
	}
	
	public Collider Collide {
		get {
			if (mCollide == null)
				mCollide = GetComponent<Collider>();
			return mCollide;
		}
	}
	
	public Material Mat {
		get {
			if (mMat == null)
				mMat = GetComponent<MeshRenderer>().material;
			return mMat;
		}
	}
	
	#region Sub methods
	
	/// <summary>
	/// True makes this and the other objects solid and rendered, false makes them triggers and
	/// invisible; the loop expects the arrays built in Start to match OtherObjs.Count.
	/// </summary>
	private void SetCollider(bool flag) {
		if(!InfluenceCollider)
			return;
		
		Collide.isTrigger = !flag;
		MR.enabled = flag;

		for (int i = 0; i < OtherObjs.Count; ++i) {
			if (mOtherColliders[i] != null)
				mOtherColliders[i].isTrigger = !flag;
			if (mOtherMeshRenderers[i] != null)
				mOtherMeshRenderers[i].enabled = flag;
		}
	}
	
	#endregion
	#region MonoBehaviour methods
	
	void Start () {
		mState = EState.Normal;
		Mat.SetColor("_Color", StartColor);

		// Slots stay null for objects lacking the component, and SetCollider skips those nulls.
		mOtherColliders = new Collider[OtherObjs.Count];
		mOtherMeshRenderers = new MeshRenderer[OtherObjs.Count];
		for (int i = 0; i < OtherObjs.Count; ++i)
		{
			var col = OtherObjs[i].GetComponent<Collider>();
			if(col == null)
			{
				Debug.LogWarning("can't find collider in:" + OtherObjs[i].name);
			}
			else
			{
				mOtherColliders[i] = col;
			}
			var mr = OtherObjs[i].GetComponent<MeshRenderer>();
			if(mr == null)
			{
				Debug.LogWarning("can't find mesh renderer in:" + OtherObjs[i].name);
			}
			else
			{
				mOtherMeshRenderers[i] = mr;
			}
		}
		mIsActivated = false;
	}
	
	void Update () {

		if(!mIsActivated)
		{
			mElapsedTime += Time.deltaTime;
			if(mElapsedTime < 2.0f)
				return;
			mElapsedTime = 0;
			mIsActivated = true;
		}
		
		// Reuses mElapsedTime, which is zero here because activation just reset it.
		if(Delay > 0)
		{
			mElapsedTime += Time.deltaTime;
			if(mElapsedTime < Delay)
				return;
			Delay = -1;
			mElapsedTime = 0;
		}

		switch (mState) {
			case EState.Normal:
				UpdateNormal();
				break;
			case EState.Flash1:
				UpdateFlash1();
				break;
			case EState.Flash2:
				UpdateFlash2();
				break;
			case EState.Sleep:
				UpdateSleep();
				break;
			default:
				break;
		}
	}
	
	#endregion
	#region Update sub methods
	
	private void UpdateNormal() {
		mElapsedTime += Time.deltaTime;
		if (mElapsedTime >= NormalTime) {
			mElapsedTime = 0;
			mState = EState.Flash1;
		}
	}
	
	private void UpdateFlash1() {
		mElapsedTime += Time.deltaTime;
		// 一次閃爍花費時間
		var singleFlashTime = FlashTime / FlashCount;
		// With FlashTime 0.5 and FlashCount 6 each flicker lasts about 0.083 s, so rate counts
		// flickers elapsed.
		var rate = mElapsedTime / singleFlashTime;
		if (rate > 1) {
			int up = Mathf.CeilToInt(rate);		// MEMO:  繰り上げ
			int down = Mathf.FloorToInt(rate);		// MEMO:	FloorToIntはfloatの下を取る。
			// Folds rate into a 0-1-0 triangle wave: 1.2 gives 0.8, while 2.2 gives 0.2; Lerp then
			// maps it to alpha.
			if (up % 2 == 0) {
				rate = up - rate;
			} else {
				rate -= down;							// MEMO:   小数に置き換える
			}
		}
		StartColor.a = Mathf.Lerp(1, 0, rate);
		Mat.SetColor("_Color", StartColor);
		// Forces alpha fully off on exit because the triangle wave may stop mid-fade.
		if (mElapsedTime >= FlashTime) {
			StartColor.a = 0;
			Mat.SetColor("_Color", StartColor);
			SetCollider(false);
			mState = EState.Sleep;
			mElapsedTime = 0;
		}
	}
	
	/// <summary>
	/// Mirrors Flash1 with alpha rising from 0, and it ends fully opaque.
	/// </summary>
	private void UpdateFlash2() {
		mElapsedTime += Time.deltaTime;
		var singleFlashTime = FlashTime / FlashCount;
		var rate = mElapsedTime / singleFlashTime;
		if (rate > 1) {
			int up = Mathf.CeilToInt(rate);		// MEMO:  繰り上げ
			int down = Mathf.FloorToInt(rate);		// MEMO:  切捨て
			if (up % 2 == 0) {
				rate = up - rate;
			} else {
				rate -= down;
			}
		}
		StartColor.a = Mathf.Lerp(0, 1, rate);
		Mat.SetColor("_Color", StartColor);
		if (mElapsedTime >= FlashTime) {
			StartColor.a = 1;
			Mat.SetColor("_Color", StartColor);
			mState = EState.Normal;
			mElapsedTime = 0;
		}
	}
	
	/// <summary>
	/// SetCollider(true) runs before Flash2, so the object is solid during its fade in.
	/// </summary>
	private void UpdateSleep() {
		mElapsedTime += Time.deltaTime;
		if (mElapsedTime >= SleepTime) {
			mElapsedTime = 0;
			mState = EState.Flash2;
			SetCollider(true);
		}
	}
	
	#endregion
}
