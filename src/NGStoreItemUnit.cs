/*
 * Switches a store item between showing its buy button and its bought marker; each call turns one
 * on and the other off.
 */
using UnityEngine;

public class NGStoreItemUnit : MonoBehaviour {

    public GameObject BuyBtn;
    public GameObject Bought;
    public void Enable()
    {
        BuyBtn.SetActive(true);
        Bought.SetActive(false);
    }
    public void Disable()
    {
        BuyBtn.SetActive(false);
        Bought.SetActive(true);
    }

}
