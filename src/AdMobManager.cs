using UnityEngine;
using System;
using GoogleMobileAds;
using GoogleMobileAds.Api;

public class AdMobManager : MonoBehaviour
{
    protected InterstitialAd mInterstitial;
    protected bool mAutoShow;
    protected bool mIsOpened;

    void Awake()
    {
        mIsOpened = false;
    }

    public void RequestInterstitial(bool autoShow = false)
    {
        if (GameManager.Instance.PData.IsADRemoved || mIsOpened)
        {
            return;
        }

        string adUnitId =
#if UNITY_EDITOR
                "unused";
#elif UNITY_IOS
                "unused";
#else
                "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";
#endif
        
        Debug.Log("request AD...");       
        mAutoShow = autoShow;
        if (mInterstitial != null)
        {
            mInterstitial.Destroy();
        }
        mInterstitial = new InterstitialAd(adUnitId);

        // Called when an ad request has successfully loaded.
		mInterstitial.AdLoaded += HandleInterstitialLoaded;
		// Called when an ad request failed to load.
		mInterstitial.AdFailedToLoad += HandleInterstitialFailedToLoad;
		// Called when an ad is shown.
		mInterstitial.AdOpened += HandleInterstitialOpened;
		// Called when the ad is closing.
		mInterstitial.AdClosing += HandleInterstitialClosing;
		// Called when the ad is closed.
		mInterstitial.AdClosed += HandleInterstitialClosed;
        // Called when the ad click caused the user to leave the application.
        mInterstitial.AdLeftApplication += HandleInterstitialLeftApplication;
		
		mInterstitial.LoadAd(createAdRequest());
    }

    // Returns an ad request with custom ad targeting.
	private AdRequest createAdRequest()
	{
		return new AdRequest.Builder().AddKeyword("game").AddKeyword("kitty").AddKeyword("platform").Build();
	}

	// Shows the interstitial ad.
	public void ShowInterstitial()
	{
		if (mInterstitial != null && mInterstitial.IsLoaded())
		{
			mInterstitial.Show();
		}
		else
		{
			Debug.LogWarning("Interstitial is not ready yet.");
		}
	}

    #region AD event
    public void HandleInterstitialLoaded(object sender, EventArgs args)
    {
        if (GameManager.Instance.mState == GameManager.EGameState.Ready ||
            GameManager.Instance.mState == GameManager.EGameState.Game)
        {
            return;        
        }

        if (mAutoShow)
        {
            ShowInterstitial();
            mAutoShow = false;
        }

        MonoBehaviour.print("HandleInterstitialLoaded event received.");
           
    }

    public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print(
            "HandleInterstitialFailedToLoad event received with message: "
                             + args.Message);
    }

    public void HandleInterstitialOpened(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialOpened event received");
    }


    private void HandleInterstitialClosing(object sender, EventArgs args)
    {
        print("HandleInterstitialClosing event received");
    }

    public void HandleInterstitialClosed(object sender, EventArgs args)
    {
		MonoBehaviour.print("HandleInterstitialClosed event received");
    }

    public void HandleInterstitialLeftApplication(object sender, EventArgs args)
    {
        mIsOpened = true;
        MonoBehaviour.print("HandleInterstitialLeftApplication event received");
    }

    #endregion

}
