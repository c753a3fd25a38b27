/*
 * Public handlers open an app store page through Application.OpenURL or hide this component's own
 * GameObject.
 */
using UnityEngine;

public class NGNotavailable : MonoBehaviour {
    public void ClickAppStore() {
        Application.OpenURL("https://itunes.apple.com/app/idYOUR_APP_STORE_ID");
    }
    public void ClickGooglePlay() {
        Application.OpenURL("https://play.google.com/store/apps/details?id=YOUR_PACKAGE_ID");
    }
    public void OnCancel() {
        // Deactivates rather than destroys, so the object can be shown again.
        gameObject.SetActive(false);
    }
}
