/*
 * Runs the item tab of the store, where gems the player already holds are spent on one-off
 * unlocks. Activate disables every item button, then enables only those whose PlayerData flag is
 * still false, so owned items stay disabled. Each Buy method compares the gem balance with a fixed
 * price. If the balance is short, it plays a notify sound, shows a not-enough-gems dialogue and
 * returns. Otherwise it deducts the price, sets the flag, saves, refreshes the gem counter and
 * disables its own button.
 */
using UnityEngine;

public class NGStoreItemContainer : MonoBehaviour {

    public NGStoreItemUnit Cat1;
    public NGStoreItemUnit Cat3;
    public NGStoreItemUnit FullHp;
    public NGStoreItemUnit UnlockAllStages;
    public NGStoreItemUnit RemoveAds;

    public void Deactivate()
    {
        gameObject.SetActive(false);
    }

    public void Activate()
    {
        gameObject.SetActive(true);

        // Disabling all five first clears any state left from an earlier opening before the flags
        // decide which buttons to re-enable.
        Cat1.Disable();
        Cat3.Disable();
        FullHp.Disable();
        UnlockAllStages.Disable();
        RemoveAds.Disable();

        // Example: with Cat1Available true and every other flag false, Cat1 stays disabled and the
        // other four buttons are enabled.
        PlayerData pData = GameManager.Instance.PData;
        if(!pData.Cat1Available) Cat1.Enable();
        if(!pData.Cat3Available) Cat3.Enable();
        if(!pData.IsHpFull) FullHp.Enable();
        if(!pData.IslevelUnlocked) UnlockAllStages.Enable();
        if(!pData.IsADRemoved) RemoveAds.Enable();
    }

    public void BuyCat1()
    {
        int iGems = GameManager.Instance.PData.GemsCount;
        // The price is 12 gems. A balance of exactly 12 passes and leaves 0 after the deduction,
        // so a non-negative count is not pushed below zero.
        if(iGems < 12)
        {
            AudioController.Play("ui_notify");
            // The same price, 12, is passed to the dialogue along with the message.
            GameManager.GUIMgr.GUIDlg.Activate(
                StringTable.GetString("info_not_enough_gems"),
                null,
                null,
                NGDialogue.EType.Info,
                12,
                false,
                true,
                false);
            return;
        }

        AudioController.Play("ui_buy");

        // Gems and the unlock flag change together and are saved before any UI refresh, so the
        // stored state is already written if a later UI step fails.
        GameManager.Instance.PData.GemsCount -= 12;
        GameManager.Instance.PData.Cat1Available = true;
        GameManager.Instance.PData.Save();

        GameManager.GUIMgr.RefreshGemCount();
        // The cat selector is reactivated after the save, so it runs with Cat1Available already
        // true.
        GameManager.GUIMgr.MenuUI.GUICatSelector.Activate();
        // Disabling the button matches what Activate would show for an owned item, without
        // reopening the container.
        Cat1.Disable();
    }

    public void BuyCat3()
    {
        int iGems = GameManager.Instance.PData.GemsCount;
        if(iGems < 12)
        {
            AudioController.Play("ui_notify");
            GameManager.GUIMgr.GUIDlg.Activate(
                StringTable.GetString("info_not_enough_gems"),
                null,
                null,
                NGDialogue.EType.Info,
                12,
                false,
                true,
                false);
            return;
        }

        AudioController.Play("ui_buy");

        GameManager.Instance.PData.GemsCount -= 12;
        GameManager.Instance.PData.Cat3Available = true;
        GameManager.Instance.PData.Save();

        GameManager.GUIMgr.RefreshGemCount();
        GameManager.GUIMgr.MenuUI.GUICatSelector.Activate();
        Cat3.Disable();
    }

    public void BuyFullHp()
    {
        int iGems = GameManager.Instance.PData.GemsCount;
        // Full HP costs 6 gems. Unlike the cat purchases, only the gem counter is refreshed
        // afterwards.
        if(iGems < 6)
        {
            AudioController.Play("ui_notify");
            GameManager.GUIMgr.GUIDlg.Activate(
                StringTable.GetString("info_not_enough_gems"),
                null,
                null,
                NGDialogue.EType.Info,
                6,
                false,
                true,
                false);
            return;
        }

        AudioController.Play("ui_buy");

        GameManager.Instance.PData.GemsCount -= 6;
        GameManager.Instance.PData.IsHpFull = true;
        GameManager.Instance.PData.Save();

        GameManager.GUIMgr.RefreshGemCount();
        FullHp.Disable();
    }

    public void BuyFullStage()
    {
        int iGems = GameManager.Instance.PData.GemsCount;
        if(iGems < 12)
        {
            AudioController.Play("ui_notify");
            GameManager.GUIMgr.GUIDlg.Activate(
                StringTable.GetString("info_not_enough_gems"),
                null,
                null,
                NGDialogue.EType.Info,
                12,
                false,
                true,
                false);
            return;
        }

        AudioController.Play("ui_buy");

        GameManager.Instance.PData.GemsCount -= 12;
        // Unlocking all stages costs 12 and sets IslevelUnlocked, which Activate checks to keep
        // this button disabled on the next opening.
        GameManager.Instance.PData.IslevelUnlocked = true;
        GameManager.Instance.PData.Save();

        GameManager.GUIMgr.RefreshGemCount();
        UnlockAllStages.Disable();
    }

    public void RemoveADs()
    {
        int iGems = GameManager.Instance.PData.GemsCount;
        // Ad removal costs 6. Once IsADRemoved is saved as true, Activate no longer enables this
        // button.
        if(iGems < 6)
        {
            AudioController.Play("ui_notify");
            GameManager.GUIMgr.GUIDlg.Activate(
                StringTable.GetString("info_not_enough_gems"),
                null,
                null,
                NGDialogue.EType.Info,
                6,
                false,
                true,
                false);
            return;
        }

        AudioController.Play("ui_buy");

        GameManager.Instance.PData.GemsCount -= 6;
        GameManager.Instance.PData.IsADRemoved = true;
        GameManager.Instance.PData.Save();

        GameManager.GUIMgr.RefreshGemCount();
        RemoveAds.Disable();
    }

}
