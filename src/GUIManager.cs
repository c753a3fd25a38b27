/*
 * Holds the references to every GUI piece, outlives scene loads, and switches between the menu UI
 * and the game UI. Other code reaches it through GameManager.GUIMgr. Movement input is read
 * through whichever of the four input controllers UseInputController last picked, so
 * GetTorqueInput and GetForceInput need that call, or an inspector assignment to
 * GUIInputController, first. ActivateGameUI makes the pick from the controller type and size saved
 * in the player data.
 */
using UnityEngine;

// This class maintains all the gui objects
public class GUIManager : MonoBehaviour 
{
    public NGGameUI GameUI;
    public NGMenuUI MenuUI;
    public NGInputController GUIInputController;
    public NGInputController GUIInputController_T_S;
    public NGInputController GUIInputController_T_L;
    public NGInputController GUIInputController_S_S;
    public NGInputController GUIInputController_S_L;
    public NGTransition GUITransition;
    public NGGo GUIGo;
    public NGScoreBoard GUIScoreBoard;
    public NGLeaderboard GUILeaderboard;
    public NGHpMgr GUIHpMgr;
    public NGDialogue GUIDlg;
    public NGFadePanel GUIFadePanel;
    public Transform AnchorRightBottom;
    public UILabel DebugInfo;
    public GameObject TransactionBkg;
    public NGGems[] Gems;
    
    // Caching
    protected Camera mUICam;

    public enum EInputType
    {
        Traditional,
        Simplified
    }

    public enum EInputSize
    {
        Small,
        Middle,
        Large
    }
    
    public Camera UICam
    {
        get
        {
            // The search for the camera that renders this object's layer runs only while nothing
            // is cached.
            if (mUICam == null)
            {
                mUICam = NGUITools.FindCameraForLayer(gameObject.layer);
            }
            return mUICam;
        }
    }
    
    /// <summary>
    /// Forwards to the controller currently in use; switching controllers changes where the input
    /// comes from.
    /// </summary>
    public Vector3 GetTorqueInput()
    {
        return GUIInputController.GetTorqueInput();
    }
    
    public Vector3 GetForceInput()
    {
        return GUIInputController.GetForceInput();
    }
    
    public void RefreshGemCount()
    {
        foreach(NGGems gem in Gems)
        {
            gem.Refresh();
        }
    }
    
    void Awake()
    {
        // Keeps the manager alive across scene loads, so the same GUI serves both the menu and the
        // levels.
        DontDestroyOnLoad(this);
    }

    public void UseInputController(EInputType type, EInputSize size)
    {
        // Every controller is hidden first, so exactly one is left visible when the method ends.
        GUIInputController_T_S.gameObject.SetActive(false);
        GUIInputController_T_L.gameObject.SetActive(false);
        GUIInputController_S_S.gameObject.SetActive(false);
        GUIInputController_S_L.gameObject.SetActive(false);
        
        if (type == EInputType.Traditional)
        {
            // Any size other than Small, including Middle, picks the large layout.
            if (size == EInputSize.Small)
                GUIInputController = GUIInputController_T_S;
            else
                GUIInputController = GUIInputController_T_L;
        }
        else
        {
            if (size == EInputSize.Small)
                GUIInputController = GUIInputController_S_S;
            else
                GUIInputController = GUIInputController_S_L;
        }
        GUIInputController.gameObject.SetActive(true);
    }
    
    public void ActivateMenuUI()
    {
        GameUI.Deactivate();
        MenuUI.Activate();
    }
    
    public void ActivateGameUI()
    {
        // The stored ints are cast straight to the enums: type 0 is Traditional and 1 is
        // Simplified, and size 0 is Small.
        UseInputController((GUIManager.EInputType)GameManager.Instance.PData.ControllerType, (GUIManager.EInputSize)GameManager.Instance.PData.ControllerSize);
        GameUI.Activate();
        MenuUI.Deactivate();
    }
}
