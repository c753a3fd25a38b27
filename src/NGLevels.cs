/*
 * Runs the level-select popup. Activate resets every chapter, selects the chapter and slot of the
 * currently selected level and scales the container in, while Update drives a short dim-in or
 * fade-out step. Levels are grouped four to a chapter, and mLastSelection tracks the one chapter
 * shown as selected, so tapping another chapter swaps the selection. Start calls Activate, so the
 * popup opens itself the first time it starts.
 */
using UnityEngine;

public class NGLevels : MonoBehaviour
{
    public enum EStep
    {
        None,
        Activating,
        Deactivating
    }

    public NGSelectedLevel SelectedLevel;
    public GameObject Container;
    public UISprite Dark;

    protected EStep mStep = EStep.None;
    protected UIPanel mPanel;
    protected float mElapsedTime = 0f;

    public NGChapterSelector[] Chapters;
    protected NGChapterSelector mLastSelection;

    //================================================
    public NGChapterSelector LastSelection
    {
        get
        {
            return mLastSelection;
        }
    }

    public UIPanel Panel
    {
        get
        {
            if (mPanel == null)
            {
                mPanel = GetComponent<UIPanel>();
            }

            return mPanel;
        }
    }

    private void UpdateActivating()
    {
        mElapsedTime += Time.deltaTime;
        // Fades the dark backdrop to 0.8 alpha over 0.3 seconds. Mathf.Lerp clamps, so the alpha
        // holds at 0.8 until progress passes 1 and the step ends.
        float progress = mElapsedTime/0.3f;

        Dark.alpha = Mathf.Lerp(0f, 0.8f, progress);
        if(progress > 1.0f)
        {
            mStep = EStep.None;
            mElapsedTime = 0f;
        }
    }

    private void UpdateDeactivating()
    {
        mElapsedTime += Time.deltaTime;
        // Fades the whole panel out over 0.1 seconds, then disables the object; Activate restores
        // the panel alpha to 1.
        float progress = mElapsedTime / 0.1f;

        Panel.alpha = Mathf.Lerp(1f, 0f, progress);
        if (progress > 1.0f)
        {
            mStep = EStep.None;
            gameObject.SetActive(false);
        }
    }


    public void Deactivate()
    {
        mStep = EStep.Deactivating;
        mElapsedTime = 0f;
    }

    public void Activate()
    {
        gameObject.SetActive(true);
        Panel.alpha = 1f;
        Dark.alpha = 0f;
        mStep = EStep.Activating;
        mElapsedTime = 0f;

        // 重置所有
        for (int i = 0; i < Chapters.Length; i++)
        {
            Chapters[i].UnSelect();
            Chapters[i].MyId = i;
        }

        // 选中当前关卡
        int selected = SelectedLevel.CurSelectLevelIndex;
        // With four levels per chapter, index 6 selects chapter 1, slot 2.
        int row = selected/4;
        int col = selected%4;
        mLastSelection = Chapters[row];
        Chapters[row].Select(col);
        
        // Animation
        Container.gameObject.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
        iTween.ScaleTo(Container, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.2f, "easetype", iTween.EaseType.easeOutBack));
    }

    private void Update()
    {
        if(mStep == EStep.None)
        {
            return;
        }

        if(mStep == EStep.Activating)
        {
            UpdateActivating();
        }
        else
        {
            UpdateDeactivating();
        }
    }

    private void Start()
    {
        Activate();
    }

    public void OnClose()
    {
        Deactivate();

        AudioController.Play("ui_close");
    }

    public void OnChapterSelect()
    {
        GameObject go = UICamera.currentTouch.current;
        NGChapterSelector next = null;
        string parentName = go.transform.parent.gameObject.name;
        // The chapter is chosen by the tapped object's parent name, and any name other than S1 to
        // S3 falls to the fourth chapter.
        if (parentName == "S1")
        {
            next = Chapters[0];
        }
        else if(parentName == "S2")
        {
            next = Chapters[1];
        }
        else if (parentName == "S3")
        {
            next = Chapters[2];
        }
        else
        {
            next = Chapters[3];
        }

        // 如果是上一个的话，就不解除上一个了
        if (mLastSelection != next)
        {
            mLastSelection.UnSelect();
            mLastSelection = next;
            next.Select(-1);
        }

        AudioController.Play("ui_tap");
    }
}
