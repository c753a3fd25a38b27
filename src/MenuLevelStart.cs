/*
 * Picks the menu music on start: when level progress is above 5, BGM2 plays with 80 percent
 * chance, otherwise BGM plays.
 */
using UnityEngine;

public class MenuLevelStart : MonoBehaviour 
{
    //--------------------
    //Globals
    //--------------------
    private void Start()
    {
        if (GameManager.Instance.PData.FindCurLevelProgress() > 5  && GameTools.CheckProbability(0.8f) )
        {
                AudioController.PlayMusic("BGM2");
        }
        else
        {
            AudioController.PlayMusic("BGM");
        }
    }
}
