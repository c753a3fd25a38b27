/*
 * Fills one leaderboard row from a data entry, labeling rank 0 as "You" and picking the avatar
 * sprite by cat id.
 */
using UnityEngine;

public class NGLeaderboardUnit : MonoBehaviour {

    public UILabel Title;
    public UISprite Cat;
    public UILabel UsedTime;

    public void Activate(NGLeaderboardData data )
    {
        gameObject.SetActive(true);

        if (data.Rank == 0)
        {
            Title.text = "You";
        }
        else
        {
            Title.text = data.Name;
        }
        // A CatId of 2 gives the sprite name avatar2.
        Cat.spriteName = "avatar"+data.CatId;
        UsedTime.text = data.UsedTime;
    }

    public void Deactivate()
    {
        gameObject.SetActive(false);
    }
}
