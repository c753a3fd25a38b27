/*
 * Trails FollowEntity smoothly after snapping to it in Awake; with Follow off it stays put.
 */
using UnityEngine;

public class CameraTarget : MonoBehaviour 
{
    public Transform FollowEntity;
    public bool Follow = true;
    public float SmoothTime = 0.02f;
    public Vector3 ExtendsScale = Vector3.one;
	void Awake()
    {
        transform.position = FollowEntity.position;
    }
    void Update()
    {
        if (!Follow)
        {
            return;
        }
        // The SmoothDamp velocities restart at zero every frame, and height uses twice the smooth
        // time, so it lags more than horizontal motion.
        Vector3 zeroV = Vector3.zero;
        Vector3 p = Vector3.SmoothDamp(transform.position, FollowEntity.position, ref zeroV, SmoothTime);
        
        float yv = 0;
        float y = Mathf.SmoothDamp(transform.position.y, FollowEntity.position.y, ref yv, SmoothTime * 2);
        p.y = y;
        transform.position = p;
    }
}
