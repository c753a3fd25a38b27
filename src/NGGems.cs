/*
 * Shows the gem count from saved player data and opens the store when the buy button is pressed.
 */
using UnityEngine;

public class NGGems : MonoBehaviour {

	public UILabel Count;

	public void Activate()
	{
		gameObject.SetActive(true);
		Refresh();
	}

	public void Deactivate()
	{
		gameObject.SetActive(false);
	}

	public void Refresh()
	{
		int gems = GameManager.Instance.PData.GemsCount;
		Count.text = gems.ToString();
	}

	public void OnBuyGems()
	{
		AudioController.Play("ui_tap2");
		GameManager.GUIMgr.MenuUI.GUIStore.Activate();	
	}
}
