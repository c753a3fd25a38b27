/*
 * Score board part that shows either the new record banner with an effect, or the stored best
 * time. Activate picks one of the two. While the effect plays, Update moves it to EffectPos every
 * frame so it follows the anchor, for example during the board's scale tween.
 */
using UnityEngine;

public class NGRecordComp : MonoBehaviour {

    public UILabel RecordLabel;
    public GameObject BestRecord;
    public GameObject NewRecord;

    public Xft.XffectComponent Effect;
    public Transform EffectPos;

    public void Deactivate()
    {
        //--dectiavte effect as well
        Effect.DeActive();
    }

    public void Activate(bool isNewRecord)
    {
        if (isNewRecord)
        {
            NewRecord.gameObject.SetActive(true);
            BestRecord.SetActive(false);
            //--new effect
            Effect.transform.position = EffectPos.position;
            Effect.Active();
        }
        else
        {
            NewRecord.gameObject.SetActive(false);
            BestRecord.SetActive(true);

            // In the best time branch the effect's whole GameObject is turned off instead of
            // calling DeActive.
            Effect.gameObject.SetActive(false);

            float bestTime = GameManager.ReplayMgr.BestReplay.UsedTime;

            // The best time comes from the replay manager, formatted by GameTools.TimeToString
            // with "s" added.
            RecordLabel.text = GameTools.TimeToString(bestTime) + "s";
             

        }
    }

    void Update()
    {
        if (Effect.IsPlaying)
        {
            Effect.transform.position = EffectPos.position;
        }
    }



}
