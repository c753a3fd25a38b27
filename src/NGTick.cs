/*
 * Every frame, splits the game time into whole seconds with a dot for T1 and the truncated tenths
 * digit for T2, so 7.86 shows as "7." and "8".
 */
using UnityEngine;

public class NGTick : MonoBehaviour 
{


    public UILabel T1;
    public UILabel T2;

    void Update()
    {
        float t = GameManager.Instance.GameTime;
        int sec = Mathf.FloorToInt(t);
        int scd = Mathf.FloorToInt((t - sec) * 10);

        T1.text = string.Empty + sec + ".";
        T2.text = string.Empty + scd;
    }

}
