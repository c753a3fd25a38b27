/*
 * Runs a free-gems popup that grants one-time gem rewards for visiting external pages and can
 * switch to a friend-code subview. Activate hides reward buttons already claimed, resets the fade
 * state and starts a scale-in tween. Update then fades Dark in over 0.3 seconds while the step is
 * Activating. Reward handlers share persistent player data through GameManager and save it before
 * refreshing the gem display.
 */
using UnityEngine;

public class NGFreeGems : MonoBehaviour 
{
	public enum EStep{
		None = 0, Activating
	};
	public GameObject Container;
	public NGFriendCode FriendCode;
	
	public UISprite Dark;
	public NGGems Gems;
	public UILabel Title;
	public GameObject FreeFB;
	public GameObject FreeYoutube;

	protected EStep mStep;
    protected UIPanel mPanel;
	
	protected float mElapsedTime;
    
	protected const float ActivatingTime = 0.3f;

    /// <summary>
    /// Looks up the UIPanel on first use and caches it.
    /// </summary>
    public UIPanel Panel { get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; } }
    
	void UpdateActivating() {
		mElapsedTime += Time.deltaTime;
		// At 0.15 seconds percent is 0.5, giving alpha 0.4; Mathf.Lerp clamps percent, so alpha
		// stays at 0.8 after the time has passed.
		float percent = mElapsedTime / ActivatingTime;
		
		Dark.alpha = Mathf.Lerp(0.0f, 0.8f, percent);
		
		if (percent > 1.0f) {
			mStep = EStep.None;
			mElapsedTime = 0f;
		}
	}
	
	public void Deactivate() {
		gameObject.SetActive(false);
	}
	public void Activate() {

		// The flags come from saved data, so claimed rewards stay hidden each time the popup
		// opens.
		if (GameManager.Instance.PData.UseFreeFB)
		{
			FreeFB.SetActive(false);
		}
		else
		{
			FreeFB.SetActive(true);
		}
		
		if (GameManager.Instance.PData.UseFreeYoutube)
		{
			FreeYoutube.SetActive(false);
		}
		else
		{
			FreeYoutube.SetActive(true);
		}
		gameObject.SetActive(true);

        Panel.alpha = 1.0f;
        
		Dark.alpha = 0f;
		mStep = EStep.Activating;
		mElapsedTime = 0f;
		Container.SetActive(true);
		FriendCode.Deactivate();		
		Gems.Activate();

		// animation
		gameObject.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
		iTween.ScaleTo (gameObject, 
		                iTween.Hash (
                                    "scale", new Vector3(1f,1f,1f), 
												  "time", 0.2f, 
												  "easetype", iTween.EaseType.easeOutBack
		                            )
		                );
	}
	void Update () 
	{
		switch(mStep) {
		case EStep.None: break;
		case EStep.Activating: UpdateActivating(); break;
		}
	}
	
	public void OnGoToFB(){
	
		Application.OpenURL (CONST.FB_URL);
	
		// The link opens on every press, but the gem is granted only while the flag is unset.
		if (GameManager.Instance.PData.UseFreeFB)
		{
			return;
		}
		
		GameManager.Instance.PData.UseFreeFB = true;
		GameManager.Instance.PData.GemsCount += 1;
		GameManager.Instance.PData.Save();
		FreeFB.gameObject.SetActive(false);
		
		GameManager.GUIMgr.RefreshGemCount();
		
			
	}
	
	
	public void OnGoToYoutube(){
		
		Application.OpenURL ("http://youtu.be/exampleVideo");
		
		// The interstitial is requested on every press, before the reward check.
		GameManager.Instance.AdMob.ShowInterstitial();
		
		if (GameManager.Instance.PData.UseFreeYoutube)
		{
			return;
		}
		GameManager.Instance.PData.UseFreeYoutube = true;
		GameManager.Instance.PData.GemsCount += 1;
		GameManager.Instance.PData.Save();
		FreeYoutube.gameObject.SetActive(false);
		
		GameManager.GUIMgr.RefreshGemCount();
		
	}
	
	public void OnClose()
	{
		Deactivate();
		AudioController.Play("ui_close");
	}

	public void OnFriendCode()
	{
		// Swaps the main container for the friend-code subview; OnBackFriendCode reverses the
		// swap.
		Container.SetActive(false);
		FriendCode.Activate();
		AudioController.Play("ui_tap2");
	}

	public void OnBackFriendCode()
	{
		Container.SetActive(true);
		FriendCode.Deactivate();
		AudioController.Play("ui_close");

	}
}
