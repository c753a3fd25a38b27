/*
 * Holds the player's saved progress and settings and writes them to or reads them from one binary
 * file in the persistent data folder. Save and Load must handle the fields in exactly the same
 * order and types, because the file stores no field names, so a new field has to be added to both
 * at the same place. In memory the gem count is an ObscuredInt; on disk it is XORed with a fixed
 * constant. Init sets a callback for that type's cheat detection. Hit points follow a cap of 4
 * with IsHpFull, otherwise 3.
 */
using UnityEngine;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;

public class PlayerData : MonoBehaviour {
    public static string SAVE_PATH = "mapcoord.data";
    public int LevelHp;
    public int LevelCatId;
    /// <summary>
    /// Save and Load handle exactly 16 slots, and FindCurLevelProgress treats a negative record as
    /// a level without progress.
    /// </summary>
    public float[] LevelRecords = new float[16];
    public ObscuredInt GemsCount = 0; 
    public bool IslevelUnlocked;
    public bool IsHpFull;
    public bool Cat1Available;
    public bool Cat3Available;
    public bool IsADRemoved;
    public int ControllerSize = 1;
    public bool SoundOn = true;
    public int PlayedCount;
    public bool ShowedRating;
    public bool ShowedRating2;
    public bool Reviewed;
    public bool ShowedTraining;
    public bool ShowedControllerTip;
    public int ControllerType;
    public bool UseFreeFB;
    public bool UseFreeYoutube;
    public bool UseFriendCode;
    public string Fcode = "123456";

    public void RestoreHp() {
        if (IsHpFull) {
            LevelHp = 4;
        } else {
            LevelHp = 3;
        }
    }

    /// <summary>
    /// Returns true only when hit points land exactly on zero; another call after that goes below
    /// zero and returns false.
    /// </summary>
    public bool ReduceHp() {
        LevelHp--;
        if (LevelHp == 0) {
            return true;
        }
        return false;
    }

    public void AddHp() {
        // Increments, then clamps to the cap, so at 4 with IsHpFull, or 3 without it, the call
        // changes nothing.
        LevelHp ++;

        if (IsHpFull) {
            LevelHp = Mathf.Clamp(LevelHp, 0, 4);
        } else {
            LevelHp = Mathf.Clamp(LevelHp, 0, 3);
        }
    }

    public void Init() {
        RestoreHp();

        // Any cheat the ObscuredInt library detects then calls OnCheatingDetected, which pauses
        // the game.
        ObscuredInt.onCheatingDetected = OnCheatingDetected;
    }

    public void RefreshCurRecord(float record) {
        // The record goes into the slot of the level currently selected in the menu, so the
        // selection must still point at the level just played.
        int idx = GameManager.GUIMgr.MenuUI.GUISelectedLevel.CurSelectLevelIndex;
        LevelRecords[idx] = record;
    }

    public int FindCurLevelProgress() {
        if (LevelRecords[0] < 0) {
            return -1;
        }

        // Finds a positive record followed by a negative one, for example records 12.5, 20.1, -1
        // return 1. It returns -1 when the first slot is negative and a random index from 5 to 10
        // when no such pair exists.
        for (int i = 0; i < 11; ++i) {
            if (LevelRecords[i] > 0 && LevelRecords[i+1] < 0) {
                return i;
            }
        }

        return UnityEngine.Random.Range(5, 11);
    }

    public bool Save() {
        string path = Application.persistentDataPath + "/" + SAVE_PATH;
        FileStream fs = null;
        try {
            // FileMode.Create replaces any existing save file.
            fs = new FileStream(path, FileMode.Create);
        } catch (System.Exception e) {
            Debug.LogError("open file error:" + path + " msg:" + e.Message);
            return false;
        }

        using (BinaryWriter bw = new BinaryWriter(fs)) {
            bw.Write(CONST.VERSION);
            bw.Write(LevelCatId);
            for (int i = 0; i < 16; ++i) {
                bw.Write(LevelRecords[i]);
            }
            int xorGems = GemsCount;
            // The same XOR in Load undoes this, restoring the stored count.
            bw.Write(xorGems ^ 253253); 
            bw.Write(IslevelUnlocked);
            bw.Write(IsHpFull);
            bw.Write(Cat1Available);
            bw.Write(Cat3Available);
            bw.Write(IsADRemoved);
            bw.Write(ControllerSize);
            bw.Write(ControllerType);
            bw.Write(PlayedCount);
            bw.Write(ShowedRating);
            bw.Write(ShowedRating2);
            bw.Write(Reviewed);
            bw.Write(ShowedTraining);
            bw.Write(ShowedControllerTip);
            bw.Write(UseFreeFB);
            bw.Write(UseFreeYoutube);
            bw.Write(UseFriendCode);
            bw.Write(Fcode);
        }

        fs.Close();
        return true;
    }

    public bool Load() {
        // The debug value stays only if no save file exists; a successful load below overwrites
        // it.
        if (GameManager.Instance.IsDebug) {
            GemsCount = 999;
        }

        string path = Application.persistentDataPath + "/" + SAVE_PATH;
        FileStream fs = null;
        try {
            fs = new FileStream(path, FileMode.Open);
        } catch (System.Exception e) {
            Debug.Log("stored file has not been created:" + path + " exception:" + e.ToString());
            return false;
        }
        Debug.Log("loading saved file: " + path);
        using (BinaryReader br = new BinaryReader(fs)) {
            int ver = br.ReadInt32();
            LevelCatId = br.ReadInt32();
            for (int i = 0; i < 16; ++i) {
                LevelRecords[i] = br.ReadSingle();
            }
            int xorGems = br.ReadInt32();
            GemsCount = xorGems ^ 253253;

            // A negative count after the XOR is only logged; loading continues with that value.
            if (GemsCount < 0) {
                Debug.LogError("gotcha cheater!");
            }

            IslevelUnlocked = br .ReadBoolean();
            IsHpFull = br.ReadBoolean();
            Cat1Available = br.ReadBoolean();
            Cat3Available = br.ReadBoolean();
            IsADRemoved = br.ReadBoolean();
            ControllerSize = br.ReadInt32();
            ControllerType = br.ReadInt32();
            PlayedCount = br.ReadInt32();
            ShowedRating = br.ReadBoolean();
            ShowedRating2 = br.ReadBoolean();
            Reviewed = br.ReadBoolean();
            ShowedTraining = br.ReadBoolean();
            ShowedControllerTip = br.ReadBoolean();
            UseFreeFB = br.ReadBoolean();
            UseFreeYoutube = br.ReadBoolean();
            UseFriendCode = br.ReadBoolean();
            Fcode = br.ReadString();
        }

        fs.Close();
        return true;
    }

    public void OnCheatingDetected() {
        Debug.LogError("cheater detected!!");
        // A timeScale of zero stops time-based motion, and the game state is set to Pause as well.
        Time.timeScale = 0;
        GameManager.Instance.mState = GameManager.EGameState.Pause;
    }
}
