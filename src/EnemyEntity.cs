/*
 * Loads the enemy's tuning through Init in Start and plays a collision sound when it hits an
 * object tagged Player.
 */
using UnityEngine;

public class EnemyEntity : BaseEntity {
    

	// Use this for initialization
	void Start () {
        Init();
	}
    void OnCollisionEnter(Collision collisionInfo)
    {
        GameObject other = collisionInfo.gameObject;
        if(other.tag == "Player"){
            AudioController.Play("s_collide");
        }
    }
}
