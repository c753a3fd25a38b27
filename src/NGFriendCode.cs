/*
 * Shows the player's own friend code, accepts another player's code for a three-gem reward, and
 * shares the player's code in a message to social networks. Activate hides the submit button once
 * a code has been used, and a valid submission sets that flag and saves it.
 */
using UnityEngine;

public class NGFriendCode : MonoBehaviour
{
	public UILabel MyCode;
	public UIInput InputedCode;
	public GameObject SubmitBtn;

	public void Activate()
	{
		gameObject.SetActive(true);
		MyCode.text = GameManager.Instance.PData.Fcode;

		if (GameManager.Instance.PData.UseFriendCode)
			SubmitBtn.gameObject.SetActive(false);	
	}

	public void Deactivate()
	{
		gameObject.SetActive(false);
	}

	public void OnSubmit()
	{
		string tempCode = InputedCode.value;
		// A valid code adds 3 gems, marks the reward used, saves, and shows an info dialog. An
		// invalid code only shows an error dialog and leaves the button, so the player can retry.
		if (GameManager.Instance.FCode.IsValidCode(tempCode))
		{
			AudioController.Play("ui_buy");
			GameManager.Instance.PData.GemsCount += 3;
			GameManager.Instance.PData.UseFriendCode = true;
			GameManager.Instance.PData.Save();
			GameManager.GUIMgr.RefreshGemCount();
			SubmitBtn.SetActive(false);

			GameManager.GUIMgr.GUIDlg.Activate(StringTable.GetString ("info_valid_gems"),
				                                   null,null,NGDialogue.EType.Info, 3, false, false, false);
		}
		else
		{
			AudioController.Play("ui_close");
			GameManager.GUIMgr.GUIDlg.Activate(StringTable.GetString ("info_invalid_code"),
			                                   null,null,NGDialogue.EType.Info, -1, true, false, false);
		}
	}

	public void OnShareFB()
	{
		// The player's code is put in brackets at the start of the message, followed by fixed
		// promotional text.
		string message = "["+GameManager.Instance.PData.Fcode+ "] This is my friend code in <Rolling Kitty>! Use it to get 3 free gems!" +
			" Google Play Link: https://play.google.com/store/apps/details?id=com.altavio.bb";
		BBSocialManager.Instance.ShareFB(message, false);
	}

	public void OnShareTwitter()
	{
		string message = "["+GameManager.Instance.PData.Fcode+ "] This is my friend code in <Rolling Kitty>! Use it to get 3 free gems!" +
			" Google Play Link: https://play.google.com/store/apps/details?id=com.altavio.bb";
		BBSocialManager.Instance.ShareTwitter(message, false);
	}
}
