/*
 * Drives the store panel. Opening it fades in a dark backdrop, scales the panel up and shows
 * either the gems tab or the items tab, which NGStoreItemContainer handles. InitStore registers
 * every gem unit's product id and the billing listeners once, then asks the Android purchase
 * manager to load the store until initialisation succeeds. When billing setup succeeds, product
 * details are requested, and only their successful retrieval marks the store inited and shows the
 * gem units. A purchase runs from OnBuyGems through OnProductPurchased to a consume request;
 * OnProductConsumed then credits gems by SKU, saves and hides the Processing overlay.
 */
using UnityEngine;

public class NGStorePanel : MonoBehaviour {

    public UISprite Dark;
    public UISprite GemsBtn;
    public UISprite ItemsBtn;

    public GameObject GemsContainer;
    public NGStoreItemContainer ItemsContainer;
    public NGLoadingIdentifier Loading;
    public GameObject Processing;

    public Color CActivate;
    public Color CDeactivate;

    public enum ESelection : int
    {
        Gems = 0,
        Items,
    }

    public enum EStep : int
    {
        None = 0,
        Activating,
    }

    protected EStep mStep;
    protected ESelection mCurSelection;

    /// <summary>
    /// Seconds since the backdrop fade began; it is reset to 0 when the panel opens and when the
    /// fade ends.
    /// </summary>
    protected float mElapsedTime = 0;

    /// <summary>
    /// Set only after product details are retrieved successfully. Until then the gems tab shows
    /// Loading instead of the units.
    /// </summary>
    protected bool _isInited = false;

    /// <summary>
    /// Stops InitStore from registering products and listeners again when the panel is reopened.
    /// </summary>
    protected bool ListnersAdded = false;

    /// <summary>
    /// Each entry supplies a product id to InitStore and is shown or hidden as a whole by the gems
    /// tab.
    /// </summary>
    public NGStoreGemsUnit[] StoreUnits = new NGStoreGemsUnit[5];

    /************************************************************************/
    /*  Initial Setting                                                     */       
    /************************************************************************/
    void Awake()
    {
        Loading.gameObject.SetActive(false);
    }

    void UpdateActivating()
    {
        mElapsedTime += Time.deltaTime;
        // The fade lasts 0.3 seconds. At 0.15 s the ratio is 0.5 and alpha is 0.4. Mathf.Lerp
        // clamps the ratio, so alpha holds at 0.8 past the end.
        float fRatio = mElapsedTime / 0.3f;
        Dark.alpha = Mathf.Lerp(0, 0.8f, fRatio);

        if(fRatio > 1f)
        {
            mStep = EStep.None;
            mElapsedTime = 0;
        }
    }

    /************************************************************************/
    /*  Store Kit Seting                                                    */
    /************************************************************************/
    public bool isInited {
        get {
            return _isInited;  
        }

    }
    public void InitStore()
    {
        if(!ListnersAdded)
        {
        for (int i = 0; i < StoreUnits.Length; i++)
        {
            string id = StoreUnits[i].ProductId;

            SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct(id);
        }

        SA_Singleton<AndroidInAppPurchaseManager>.instance.addEventListener("on_product_purchased", new DataEventHandlerFunction(OnProductPurchased));
        SA_Singleton<AndroidInAppPurchaseManager>.instance.addEventListener("on_product_consumed", new DataEventHandlerFunction(OnProductConsumed));
        SA_Singleton<AndroidInAppPurchaseManager>.instance.addEventListener("on_billing_setup_finished", new DataEventHandlerFunction(OnBillingConnected));

        ListnersAdded = true;
        }

        // _isInited stays false after a failed setup or retrieval, so each later InitStore call
        // retries loadStore.
        if (!_isInited)
        {
            SA_Singleton<AndroidInAppPurchaseManager>.instance.loadStore();
        }
    }

    protected void OnProductPurchased(CEvent e)
    {
        BillingResult result = e.data as BillingResult;

        // A successful purchase is not credited here. It is consumed first, and gems are added
        // only when the consume result arrives.
        if (result.isSuccess)
        {
            OnProcessingPurchasedProduct(result.purchase);
        }
        else
        {
            // On failure, the Processing overlay shown by OnBuyGems is hidden and the response
            // code and message appear in a native message.
            Processing.SetActive(false);
            AndroidMessage.Create("Product Purchase Failed", result.response.ToString() + " " + result.message);
        }

        Debug.Log("Purchased Responce: " + result.response.ToString() + " " + result.message);
    }

    protected void OnProductConsumed(CEvent e)
    {
        BillingResult result = e.data as BillingResult;

        if (result.isSuccess)
        {
            OnProcessingConsumeProduct(result.purchase);
        }
        else
        {
            Processing.SetActive(false);
            AndroidMessage.Create("Product Cousume Failed", result.response.ToString() + " " + result.message);
        }
        Debug.Log("Cousume Responce: " + result.response.ToString() + " " + result.message);
    }

    protected void OnBillingConnected(CEvent e)
    {
        BillingResult result = e.data as BillingResult;

        // This handler is unsubscribed first, and the retrieval listener is added only when setup
        // succeeded.
        SA_Singleton<AndroidInAppPurchaseManager>.instance.removeEventListener("on_billing_setup_finished", new DataEventHandlerFunction(OnBillingConnected));

        if (result.isSuccess)
        {
            SA_Singleton<AndroidInAppPurchaseManager>.instance.addEventListener("on_retrieve_produc_finished", new DataEventHandlerFunction(OnRetrieveProductsFinished));
            SA_Singleton<AndroidInAppPurchaseManager>.instance.retrieveProducDetails();
        }

        Debug.Log("Connection Responce: " + result.response.ToString() + " " + result.message);
    }

    protected void OnRetrieveProductsFinished(CEvent e)
    {
        BillingResult result = e.data as BillingResult;

        SA_Singleton<AndroidInAppPurchaseManager>.instance.removeEventListener("on_retrieve_produc_finished", new DataEventHandlerFunction(OnRetrieveProductsFinished));

        if (result.isSuccess)
        {
            // Only this success path sets _isInited, which stops further loadStore calls and lets
            // ActivateGems show the units directly.
            _isInited = true;
            Loading.gameObject.SetActive(false);

            foreach (var unit in StoreUnits)
            {
                unit.Activate();
            }
        }
        else
        {
            Processing.SetActive(false);

            AndroidMessage.Create("Connection Responce", result.response.ToString() + " " + result.message);
        }
    }

    static void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase)
    {
        // Each successful purchase is consumed right away; the gems are credited in
        // OnProductConsumed.
        SA_Singleton<AndroidInAppPurchaseManager>.instance.consume(purchase.SKU);
    }

    protected void OnProcessingConsumeProduct(GooglePurchaseTemplate purchase)
    {
        int iGems = 0;

        // The SKU maps to its gem count; for example, gems32 adds 32. An unlisted SKU leaves iGems
        // at 0, so the balance is unchanged but the save and refresh still run.
        switch (purchase.SKU)
        {
            case "gems6":
                iGems = 6;
                break;
            case "gems12":
                iGems = 12;
                break;
            case "gems32":
                iGems = 32;
                break;
            case "gems132":
                iGems = 132;
                break;
            case "gems360":
                iGems = 360;
                break;
            default:
            break;
        }

        AudioController.Play("ui_notify");

        GameManager.Instance.PData.GemsCount += iGems;
        GameManager.Instance.PData.Save();

        GameManager.GUIMgr.RefreshGemCount();

        Processing.SetActive(false);
    }

    /************************************************************************/
    /* Active/Deactive                                                      */
    /************************************************************************/

    public void Activate()
    {
        gameObject.SetActive(true);

        // InitStore runs before OnClickGems, so loadStore has already been requested when the gems
        // tab chooses between Loading and the units.
        InitStore();  

        //Default UI
        OnClickGems();

        // Resetting alpha and elapsed time restarts the fade from transparent on every opening,
        // even one that interrupts a fade.
        Dark.alpha = 0;
        mStep = EStep.Activating;
        mElapsedTime = 0;

        // The panel starts at 40% scale and grows to full size over 0.2 seconds, while the
        // backdrop fade takes 0.3 seconds.
        gameObject.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
        iTween.ScaleTo(gameObject, iTween.Hash(
            "scale", new Vector3(1f, 1f, 1f),
            "time", 0.2f,
            "easetype", iTween.EaseType.easeOutBack
            )); 
    }

    void Update()
    {
        switch (mStep)
        {
            case EStep.None:
                break;
            case EStep.Activating:
                UpdateActivating();
                break;
            default:
                break;
        }
    }

    public void Deactivate()
    {
        gameObject.SetActive(false);
    }

    public void ActivateGems()
    {
        GemsContainer.SetActive(true);
        ItemsContainer.Deactivate();

        // While the store is not inited, the units are hidden and Loading is shown;
        // OnRetrieveProductsFinished later hides Loading and activates them.
        if (!_isInited)
        {
            Loading.gameObject.SetActive(true);
            
            foreach (var unit in StoreUnits)
            {
                unit.Deactivate();
            }
        }
        else
        {
            foreach (var unit in StoreUnits)
            {
                unit.Activate();
            }
        }

    }

    public void ActivateItems()
    {
        gameObject.SetActive(true);

        GemsContainer.SetActive(false);
        ItemsContainer.Activate();
    }

    /************************************************************************/
    /* Click Event                                                          */
    /************************************************************************/
    public void OnClose()
    {
        Deactivate();
        AudioController.Play("ui_close");
    }

    public void OnClickGems()
    {
        mCurSelection = ESelection.Gems;

        TweenColor.Begin(GemsBtn.gameObject, 0.1f, CActivate);
        TweenColor.Begin(ItemsBtn.gameObject, 0.1f, CDeactivate);
        
        ActivateGems();
    }

    public void OnClickItems()
    {
        gameObject.SetActive(true);

        mCurSelection = ESelection.Items;

        TweenColor.Begin(GemsBtn.gameObject, 0.1f, CDeactivate);
        TweenColor.Begin(ItemsBtn.gameObject, 0.1f, CActivate);

        ActivateItems();
    }

    /************************************************************************/
    /* Purchase Click Event                                                  */
    /************************************************************************/
    public void OnBuyGems()
    {
        // The touched object is the button, and its parent is expected to carry the
        // NGStoreGemsUnit whose ProductId is bought.
        GameObject btn = UICamera.currentTouch.current;
        GameObject unit = btn.transform.parent.gameObject;

        NGStoreGemsUnit storeUnit = unit.GetComponent<NGStoreGemsUnit>();
        if(storeUnit == null)
        {
            Debug.LogWarning("can't find NGGemsUnit component");
            return;
        }

        string itemID = storeUnit.ProductId;

        //Buy a product in the store
        SA_Singleton<AndroidInAppPurchaseManager>.instance.purchase(itemID);

        // Processing stays visible until a purchase failure, a consume failure or a consume
        // success hides it.
        Processing.SetActive(true);
    }
}
