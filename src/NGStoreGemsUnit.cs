/*
 * Shows or hides one gem-pack entry in the store, optionally setting its price label, and holds
 * the product id used to buy it.
 */
using UnityEngine;

public class NGStoreGemsUnit : MonoBehaviour {
    
    public UILabel Currency;
    public string ProductId = "6Gems";

    public void Activate(string currency)
    {
        gameObject.SetActive(true);
        Currency.text = currency;
    }

    public void Activate()
    {
        gameObject.SetActive(true);
    }

    public void Deactivate()
    {
        gameObject.SetActive(false);
    }
}
