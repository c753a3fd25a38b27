/*
 * One level slot in a chapter grid. It works out its level id from its chapter and its own object
 * name, labels itself as a normal or training level, and shows one of three states (locked, open
 * with no record, or a record time) from the player data's LevelRecords, where a negative value
 * means the level was never passed. Select and UnSelect only toggle the tick and fade the frame.
 */
using UnityEngine;

public class NGChapterLevel : MonoBehaviour 
{
    public enum EType
    {
        NoRecord,
        Record,
        Locked
    }
    
    [HideInInspector]
    public EType MyType;
    
    public NGChapter Owner;
    public GameObject Locked;
    public GameObject NoRecords;
    public GameObject Record;
    public GameObject Tick;
    public UISprite Frame;
    public UISprite Bkg;
    public UILabel RecordText;
    public UILabel Level;
    
    public int GetMyLevelID()
    {
        // Reads the id of the chapter that is currently selected, not a stored one, so this slot's
        // id follows the chapter selection.
        int chapterID = Owner.Owner.LastSelection.MyId;
        
        int myID = 0;
        // Slots must be named "0" to "3". Any other name counts as 3.
        if(gameObject.name == "0")
            myID = 0;
        else if(gameObject.name == "1")
            myID = 1;
        else if(gameObject.name == "2")
            myID = 2;
        else
            myID = 3;
        
        // Four slots per chapter. For example, chapter 2 with the slot named "1" gives 2 * 4 + 1 =
        // 9.
        int levelID = chapterID * 4 + myID;
        return levelID;
    }
    
    public void Activate()
    {
        Tick.SetActive(false);
        Locked.SetActive(false);
        NoRecords.SetActive(false);
        Record.SetActive(false);
        
        Frame.alpha = 0f;
        
        int id = GetMyLevelID();
        // Ids 0 to 11 show as "level 1" to "level 12". Ids 12 and up show as training levels, so
        // id 13 gives "training 2".
        if(id < 12)
        {
            Level.text = StringTable.GetString("ui_level") + " " + (id+1).ToString();
        }
        else
        {
            Level.text = StringTable.GetString("ui_training") + " " + (id-12+1).ToString();
        }
        
        // This only logs. The LevelRecords lookup below still runs with the same id.
        if(id < 0 || id > 15)
        {
            Debug.LogError("something wrong with level index count!!, please check it!!");
        }
        
        float thisLevelRecord = GameManager.Instance.PData.LevelRecords[id];
        // Level 0 has no predecessor, so it uses 1, which counts as "previous passed". That keeps
        // the first level open.
        float prevLevelRecord = id == 0 ? 1 : GameManager.Instance.PData.LevelRecords[id-1];
        
        // While the unlock flag is off, ids 8 to 11 are locked no matter what records exist.
        if(!GameManager.Instance.PData.IslevelUnlocked && id >= 8 && id <= 11) // closed catworld levels
        {
            Locked.SetActive(true);
            MyType = EType.Locked;
        }
        else if(GameManager.Instance.PData.IslevelUnlocked) // unlocked catworld levels
        {
            if(thisLevelRecord < 0) // no record
            {
                NoRecords.SetActive(true);
                MyType = EType.NoRecord;
            }
            else if(thisLevelRecord >= 0) // got a pass record
            {
                Record.SetActive(true);
                MyType = EType.Record;
                RecordText.text = GameTools.TimeToString(thisLevelRecord);
            }
        }
        else if(id == 12) // the first level of training
        {
            if(thisLevelRecord < 0) // no record
            {
                NoRecords.SetActive(true);
                MyType = EType.NoRecord;
            }
            else 
            {
                Record.SetActive(true);
                MyType = EType.Record;
                RecordText.text = GameTools.TimeToString(thisLevelRecord);
            }
        }
        else // a series of levels which are closed originally
        {
            // A level opens once the level before it has a record (>= 0). For example, record[4] =
            // 35.2 with record[5] = -1 makes level 5 open with no record.
            if(thisLevelRecord < 0 && prevLevelRecord >= 0) // pass previous levels, unlock this level but no record
            {
                NoRecords.SetActive(true);
                MyType = EType.NoRecord;
            }
            else if(thisLevelRecord >= 0) // record can be found
            {
                Record.SetActive(true);
                MyType = EType.Record;
                RecordText.text = GameTools.TimeToString(thisLevelRecord);
            }
            else
            {
                Locked.SetActive(true);
                MyType = EType.Locked;
            }
        }
    }
    
    public void Select()
    {
        Tick.SetActive(true);
        TweenAlpha.Begin(Frame.gameObject, 0.1f, 1f);
    }
    
    public void UnSelect()
    {
        Tick.SetActive(false);
        TweenAlpha.Begin(Frame.gameObject, 0.1f, 0f);
    }
}
