/*
 * Changes scene behind a fade. Step one waits for the fade-in and then starts the load, after
 * which ads, UI, the effect cache and unused assets are handled. Step two waits 1.4 s, and step
 * three waits for loading to end before fading out.
 */
using UnityEngine;

public class LoadLevelEvent : BBaseEvent
{
	public enum EStep
	{
		Step1 = 0,
		Step2,
		Step3,
	}
	
	protected EStep mStep;
	protected string mSceneName;
	protected float mWaitTime;
	
	public LoadLevelEvent(string sceneName) : base(EType.LoadLevel, 0, -1)
	{
		mSceneName = sceneName;
	}
	
	public override void OnEnter()
	{
		mStep = EStep.Step1;
		
		GameManager.GUIMgr.GUIFadePanel.FadeIn(0.6f);	
	}
	
	private void UpdateStep1()
	{
		// Waits until the fade panel's progress passes 1.1.
		if(GameManager.GUIMgr.GUIFadePanel.Progress > 1.1f)
		{
			mStep = EStep.Step2;
			GameManager.Instance.LoadScene(mSceneName);
			// Only the Menu scene switches the game to the main menu state; any other scene saves
			// player data and shows the game UI.
			if(mSceneName == "Menu")
			{
				GameManager.Instance.ChangeToState(GameManager.EGameState.ManinMenu);
				GameManager.Instance.AdMob.RequestInterstitial(true);
			}
			else
			{
				GameManager.Instance.PData.Save();
				GameManager.Instance.AdMob.RequestInterstitial(false);
				GameManager.GUIMgr.GameUI.ShowGameUI();
			}
			
			GameManager.Instance.EffectCache.Reset();
			
			// Runs after the load is started and the effect cache is reset, so released assets can
			// be unloaded and collected.
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
		}
	}
	
	private void UpdateStep2()
	{
		mWaitTime += Time.deltaTime;
		// mWaitTime starts at 0 as a field default and is never reset.
		if(mWaitTime > 1.4f)
		{
			mStep = EStep.Step3;
		}
	}
	
	private void UpdateStep3()
	{
		// Fades back only when GameManager no longer reports loading.
		if(!GameManager.Instance.IsLoading)
		{
			GameManager.GUIMgr.GUIFadePanel.FadeOut();
			mIsDone = true;
		}
	}
	
	public override void Update ()
	{
		base.Update();
		
		if(mStep == EStep.Step1)
		{
			UpdateStep1();
		}
		else if(mStep == EStep.Step2)
		{
			UpdateStep2();
		}
		else
		{
			UpdateStep3();
		}
	}
}
