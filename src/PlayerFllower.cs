using UnityEngine;

/// <summary>
/// Keeps this object on the player's position every frame; the player must exist before its first
/// Update.
/// </summary>
public class PlayerFllower : MonoBehaviour {
    public GameObject Light;
    public GameObject Shadow;
	
	// Update is called once per frame
	void Update () {
        PlayerEntity player = GameManager.Instance.Player;

        transform.position = player.transform.position;
	}
}
