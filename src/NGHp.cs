/*
 * Drives one HP icon. Disable keeps the slot visible with its front sprite hidden; Activate shakes
 * its scale and fades the front in; Deactivate shakes its position, fades the front out and spawns
 * a "ui_heal_flare" effect at the icon.
 */
using UnityEngine;

public class NGHp : MonoBehaviour
{
    public UISprite Front;
    public UISprite Back;

	//==================================================
    public void Disable()
    {
        this.gameObject.SetActive(true);
        Front.gameObject.SetActive(false);
    }

    public void Activate()
    {
        this.gameObject.SetActive(true);
        Front.gameObject.SetActive(true);

        // ignoretimescale keeps the shake running even while Time.timeScale is zero.
        iTween.ShakeScale(gameObject, iTween.Hash("amount", new Vector3(1f, 0.8f, 1f), "time", 0.3f, "ignoretimescale", true));

        Front.alpha = 0;
        TweenAlpha.Begin(Front.gameObject, 0.3f, 1f);
    }

    public void Deactivate()
    {
        iTween.ShakePosition(gameObject, iTween.Hash("amount", new Vector3(.005f, .08f, 0f), "time", 0.3f, "ignoretimescale", true));

        Front.alpha = 1f;
        TweenAlpha.Begin(Front.gameObject, 0.3f, 0);

        Xft.XffectComponent flare = GameManager.Instance.EffectCache.GetEffect("ui_heal_flare");
        flare.transform.position = transform.position;
        flare.Active();
    }
}
