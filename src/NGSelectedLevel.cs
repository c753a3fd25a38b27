/*
 * Holds the zero-based index of the selected level for the menu and score board. Activate derives
 * it from saved progress and clamps it, then Refresh writes the level label and picks a picture.
 * OnNext on the score board can also change the index.
 */
using UnityEngine;

public class NGSelectedLevel : MonoBehaviour 
{
    public int CurSelectLevelIndex;
    public UILabel Label;
    public UISprite LevelSprite;

    public void Activate()
    {
        CurSelectLevelIndex = GameManager.Instance.PData.FindCurLevelProgress() + 1; //--our progress start from minus ...
        if(GameManager.Instance.PData.IslevelUnlocked)
        {
            // With levels unlocked the index is kept within 0 to 11, levels 1 to 12; otherwise
            // within 0 to 7, levels 1 to 8. Activate never selects a training level.
            CurSelectLevelIndex = Mathf.Clamp(CurSelectLevelIndex, 0, 11);
        }
        else 
        {
            CurSelectLevelIndex = Mathf.Clamp(CurSelectLevelIndex, 0, 7);
        }

        Refresh();
    }
    public void Refresh()
    {
        // Numbers above 12 are shown as training levels: index 14 gives level 15 and the text
        // "training 3".
        int lv = CurSelectLevelIndex + 1;
        if (lv <= 12)
        {
            Label.text = StringTable.GetString("ui_level") + " " + lv.ToString();//--level
        }
        else
        {
            Label.text = StringTable.GetString("ui_training") + " " + (lv - 12).ToString();//--training
        }

        // Several levels share one sprite; any number not listed below, such as 9 or 10, falls
        // through to the last one.
        if (lv == 1 || lv == 2 || lv == 13)
        {
            LevelSprite.spriteName = "leve2";
        }
        else if (lv == 3 || lv == 4 || lv == 14)
        {
            LevelSprite.spriteName = "leve3";
        }
        else if (lv == 5 || lv == 8 || lv == 12 || lv == 16)
        {
            LevelSprite.spriteName = "leve5";
        }
        else if (lv == 6 || lv == 15)
        {
            LevelSprite.spriteName = "leve6";
        }
        else if (lv == 7 || lv == 11)
        {
            LevelSprite.spriteName = "leve7";
        }
        else
        {
            LevelSprite.spriteName = "leve9";
        }
    }

}
