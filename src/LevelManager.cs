/*
 * Coordinates one level. On Start it hands itself to GameManager.BeginStage, which calls back into
 * Init to place the player at the start checkpoint. Checkpoints report themselves through
 * CheckPointActivated. Each reset path snaps the camera to this level's settings, reverts every
 * revertable object, and returns the position given by a checkpoint's ReturnToMe.
 */
using UnityEngine;
using Xft;

//用于管理整个关卡的最外层类
public class LevelManager : MonoBehaviour 
{
    //---------------
    //Globals
    //--------------

    public bool IsDarkness;
    public Gradient gradient;

    //--------------------
    //FBX
    //---------------------
    public GameObject LevelFbx;

    public GameObject StaticObjs;
    public GameObject DynamicObjs;
    public GameObject Triggers;
    public GameObject Effects;

    public PhysicMaterial[] PMaterials;

    public CheckPoint[] CheckPoints;

    public RevertableObj[] RevertableObjs;

    public XffectCache EffectCache;

    public int StartCheckPoint;             //开始的CheckPoint

    public float TimeLimit = -1;            //如果为-1，则没有时间限制

    //Camera 相关
    public float CameraAngle = 90;             //当前镜头的各种设定
    public float CameraZ = 6;
    public float CameraY = 12;

    //---------------
    //Inners
    //---------------
    protected CheckPoint mLastCheckPoint = null;            //最后检测到的CP

    public XffectComponent SkyEffect;


    //Unity的初始化
    private void Start()
    {
        // BeginStage records this level as current and calls Init from inside it, after the player
        // and cat are initialised.
        GameManager.Instance.BeginStage(this);

        // The follower's light is set explicitly either way, so a state left from an earlier level
        // is overwritten.
        if (IsDarkness)
        {
            GameManager.Instance.PFollower.Light.SetActive(true);
        }
        else
        {
            GameManager.Instance.PFollower.Light.SetActive(false);
        }
    }

    //Level Manager自己的接口
    public void CheckPointActivated(CheckPoint cp)
    {
        // mLastCheckPoint is seeded by Init and then replaced on each activation; the reset
        // methods dereference it, so Init must have run first.
        mLastCheckPoint = cp;
    }

    //瞬时切换摄像头
    public void RevertCameraImmediately()
    {
        // Snaps the camera to this level's offsets and recentres it on the player's current
        // position.
        CameraController.Instance.SetCameraImmediately(CameraZ, CameraY, CameraAngle);
        CameraController.Instance.ResetPos(GameManager.Instance.Player.transform.position);
    }

    //逐渐复位到这个设定
    public void RevertCamera()
    {
        // Only goal values are set here; the camera controller moves toward them over later
        // frames.
        CameraController.Instance.GoalOffsetZ = CameraZ;
        CameraController.Instance.GoalOffsetY = CameraY;
        CameraController.Instance.GoalRotation = CameraAngle;

    }

    //检查pos是否有效
    private bool CheckValidGroundPos(Vector3 pos, out Vector3 retPos)
    {
        //检查所有的地面,创建碰撞范围
        RaycastHit hit;
        int collisionMask = 0x1 << 13;          //use Ground layer

        retPos = Vector3.zero;

        //Y方向往下的测试
        if (!Physics.Raycast(pos + Vector3.up * 9999, Vector3.down, out hit, 999999f, collisionMask))
        {
            //小于0 证明没有碰撞
            return false;
        }

        //检测是否被删除了
        MeshRenderer mr = hit.collider.gameObject.GetComponent<MeshRenderer>();
        if (mr == null || !mr.enabled)
        {
            return false;
        }

        //有碰撞,碰撞点
        retPos = hit.point;

        return true;
    }

    //寻找可复位的地点
    private bool FindNearGroundPos(out Vector3 gpos)
    {
        gpos = Vector3.zero;

        PlayerEntity player = GameManager.Instance.Player;

        //先向前寻找(Z Minus)
        Vector3 dir = new Vector3(0, 0, 1);
    
        float angle = 0;
        for (int i = 0; i < 20; i++)
        {
            //每次在圆周上找24个方向
            for (angle = 0; angle < 360; angle += 15)
            {
                Quaternion quat = Quaternion.Euler(0, angle, 0);
                // Each direction is measured from forward.
                dir = quat * new Vector3(0, 0, 1);
                dir.Normalize();

                //尝试的位置
                Vector3 testPos = player.transform.position + dir * i * Random.Range(1.4f, 3.0f);

                //检查地形是否有效
                Vector3 gPos = Vector3.zero;
                if (CheckValidGroundPos(testPos, out gPos))
                {
                    gpos = gPos;
                    return true;
                }
            }
        }

        Debug.LogWarning("can't find a near position, return to checkpoint");

        return false;
    }

    //返回到下一个检测点
    public Vector3 ReturnToNextCheckPoint()
    {
        // Here the camera is snapped before ReturnToMe runs, whereas Init calls them in the
        // opposite order.
        RevertCameraImmediately();

        //将所有RevertableObjs复位
        for (int i = 0; i < RevertableObjs.Length; i++)
        {
            // Null entries are skipped, so the inspector array may contain empty slots.
            if (RevertableObjs[i] == null)
            {
                continue;
            }
            RevertableObjs[i].Revert();
        }

        int nextIndex = mLastCheckPoint.Index + 1;
        // Clamping keeps the index inside CheckPoints: with 5 checkpoints, an Index of 4 gives 5,
        // which is clamped to 4.
        nextIndex = Mathf.Clamp(nextIndex, 0, CheckPoints.Length - 1);

        // The position comes from the checkpoint's ReturnToMe; mLastCheckPoint is not changed
        // here.
        return CheckPoints[nextIndex].ReturnToMe();
    }

    public Vector3 ReturnToLastCheckPoint()
    {
        RevertCameraImmediately();

        //将所有RevertableObjs复位
        for (int i = 0; i < RevertableObjs.Length; i++)
        {
            if (RevertableObjs[i] == null)
            {
                continue;
            }
            RevertableObjs[i].Revert();
        }
        return mLastCheckPoint.ReturnToMe();
    }

    /// <summary>
    /// Goal中的稻草按钮调用，返回到最后检测到的CP
    /// </summary>
    /// <returns></returns>
    public Vector3 OnResetBtn()
    {
        // Follows the same steps as ReturnToLastCheckPoint; GameManager.OnReset calls it and
        // ignores the returned position.
        RevertCameraImmediately();

        //将所有RevertableObjs复位
        for (int i = 0; i < RevertableObjs.Length;i++ )
        {
            if (RevertableObjs[i] == null)
            {
                continue;
            }
            RevertableObjs[i].Revert();
        }

        return mLastCheckPoint.ReturnToMe();
    }

    //第一次游戏的初始化
    public void Init()
    {
        //从starterPoint开始游戏
        CheckPoints[StartCheckPoint].ReturnToMe();
        RevertCameraImmediately();
        CheckPoints[StartCheckPoint].ActivateFirst();

        // Seeding the start checkpoint lets a reset that happens before any checkpoint is reached
        // return to the start.
        mLastCheckPoint = CheckPoints[StartCheckPoint];

        AudioController.PlayMusic("BGM");
    }
}
