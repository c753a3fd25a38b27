/*
 * Player ball: after the base buff handling, MyUpdate runs state logic for Moving and Bouncing,
 * then checks every frame for a deadly fall. Contact callbacks keep an IsOnGround flag in a bit
 * set and scale the rolling sound with speed. Fast hits on Stun-tagged objects trigger a stun that
 * costs a hit point. Init resets physics, sound, flags and per-level materials.
 */
using UnityEngine;

public class PlayerEntity : BaseEntity {
    public enum EHlperState
    { 
        Thrilling = 0,
        IsOnGround = 1,
        InWater = 2,
        InRevival = 3,
    }
    /// <summary>
    /// Bit set indexed by EHlperState: IsOnGround is bit 1, so setting it on 0 gives 2, and adding
    /// Thrilling gives 3.
    /// </summary>
    protected int mHelperState;
    public PhysicMaterial[] PMats;
    protected Material mMat;
    public Material[] SphereMats = new Material[2];

    public Material Mat
    {
        get
        {
            if (mMat == null)
            {
                mMat = GetComponent<MeshRenderer>().material;
            }
            return mMat;
        }
    }

    protected float mElapsedTime;
    public void SetHelperState(EHlperState state, bool flag)
    {
        if (flag)
        {
            mHelperState |= (1 << ((int)state));
        }
        else
        {
            mHelperState &= (~(1 << ((int)state)));
        }
    }

    public bool CheckHelperState(EHlperState state)
    {
        return ((mHelperState & (1 << ((int)state))) != 0);
    }

    public void Deactivate()
    {
        gameObject.SetActive(false);
        GameManager.Instance.PFollower.Shadow.SetActive(false);
        AudioController.SetCategoryVolume("Roll", 0);
        // Revert only flags buffs as done; they leave the list on a later UpdateBuff.
        Revert();
    }

    public override void Init()
    {
        base.Init();

        gameObject.SetActive(true);
        // base.Init has just emptied the buff list, so this add is never rejected as a duplicate.
        AddBuff(BaseBuff.EType.DownSpeedUp);
        mHelperState = 0;
        if (!AudioController.IsPlaying("roll"))
        {
            AudioController.Play("roll");
        }
        AudioController.SetCategoryVolume("Roll", 0);
        // mapping one by one
        int p = GameManager.Instance.PData.LevelCatId - 1;
        Collider col = GetComponent<Collider>();
        // LevelCatId 1 selects PMats[0], so PMats needs one entry per cat id.
        col.material = PMats[p];
        Rigid.Sleep();
        Rigid.velocity = Vector3.zero;
        Rigid.angularVelocity = Vector3.zero;
        GameManager.Instance.PFollower.Shadow.SetActive(true);

        // Cat 2 uses SphereMats[0]; every other cat uses SphereMats[1].
        if (GameManager.Instance.PData.LevelCatId == 2)
        {
            GetComponent<MeshRenderer>().sharedMaterial = SphereMats[0];
        }
        else
        {
            GetComponent<MeshRenderer>().sharedMaterial = SphereMats[1];
        }
    }

    bool CheckThrill()
    {
        // thrilling when rotating fast with almost no linear velocity
        if (Rigid.angularVelocity.sqrMagnitude > 400)
        {
            // Spinning faster than 20 radians per second (squared 400) while moving under 1 unit
            // per second counts as thrilling.
            if (Rigid.velocity.sqrMagnitude < 1)
            {
                return true;
            }
        }

        // eliminate the low speed moving
        if (Rigid.velocity.sqrMagnitude < CONST.THRILL_CHECK_VEL_MIN * CONST.THRILL_CHECK_VEL_MIN || Rigid.velocity.sqrMagnitude > CONST.THRILL_CHECK_VEL_MAX * CONST.THRILL_CHECK_VEL_MAX)
        {
            return false;
        }

        RaycastHit rh;
        // 1 << 13 selects physics layer 13 only, so every probe below ignores other layers.
        LayerMask mask = 1 << 13;

        Vector3 forwardStep = Rigid.velocity.normalized * CONST.THRILL_CHECK_DIST;
        // Crossing velocity with up gives a horizontal vector perpendicular to the motion; its two
        // signs give the side probes.
        Vector3 lforwardStep = Vector3.Cross(Rigid.velocity, Vector3.up);
        Vector3 from = transform.position + forwardStep;
        // A direction counts as open when nothing is hit within 2 units along it and nothing lies
        // within THRILL_CHECK_HEIGHT below the point THRILL_CHECK_DIST out. The first open
        // direction, checked forward, then one side, then the other, returns true.
        if (!Physics.Raycast(transform.position, Rigid.velocity.normalized, out rh, 2, mask) && !Physics.Raycast(from, Vector3.down, out rh, CONST.THRILL_CHECK_HEIGHT, mask))
        {
            return true;
        }
        
        from = transform.position + lforwardStep.normalized * CONST.THRILL_CHECK_DIST;
        if (!Physics.Raycast(transform.position, lforwardStep.normalized, out rh, 2, mask) && !Physics.Raycast(from, Vector3.down, out rh, CONST.THRILL_CHECK_HEIGHT, mask))
        {
            return true;
        }
        from = transform.position - lforwardStep.normalized * CONST.THRILL_CHECK_DIST;
        if (!Physics.Raycast(transform.position, -lforwardStep.normalized, out rh, 2, mask) && !Physics.Raycast(from, Vector3.down, out rh, CONST.THRILL_CHECK_HEIGHT, mask))
        {
            return true;
        }
        return false;
    }

    void UpdateMoving()
    {
        
        // In the air, Thrilling keeps whatever value it had at the last grounded check.
        if (CheckHelperState(EHlperState.IsOnGround))
        {
            if (CheckThrill())
            {
                SetHelperState(EHlperState.Thrilling, true);
            }
            else
            {
                SetHelperState(EHlperState.Thrilling, false);
            }
        }
    }

    void UpdateBouncing()
    {
        // stop bouncing when touch down
        if (CheckHelperState(EHlperState.IsOnGround))
        {
            // Landing ends the bounce and removes any drag set during it.
            mState = EState.Moving;
            Rigid.drag = 0;
            Rigid.angularDrag = 0;
        }
    }

    void UpdateNoControl()
    {

    }

    void CheckDead()
    {
        // The timer runs only while airborne and falling faster than 4 units per second. After
        // DEAD_DECIDE_TIME of that, a HurtEvent is queued and the player returns to Moving with no
        // drag.
        if (!CheckHelperState(EHlperState.IsOnGround) && Rigid.velocity.y < -4)
        {
            mElapsedTime += Time.deltaTime;
            // give another chance for door speed maneuever
            if (mElapsedTime > CONST.DEAD_DECIDE_TIME)
            {
                HurtEvent he = new HurtEvent();
                GameManager.EventMgr.AddEvent(he);
                mElapsedTime = 0;
                Rigid.drag = 0;
                Rigid.angularDrag = 0;
                mState = EState.Moving;
            }
        }
        else if (Rigid.velocity.y < -100)
        {
            // shortcut
            SetHelperState(EHlperState.IsOnGround, false);
            // A very fast fall clears a stale IsOnGround flag, so the airborne branch can take
            // over on the next call.
            mElapsedTime = 0;
        
        }
        else
        {
            mElapsedTime = 0;
        }

    }

    void DoStun(Vector3 hitPos)
    {
        
        Xft.XffectComponent xc = GameManager.EffectMgr.GetEffect("stun");
        xc.transform.position = hitPos;
        xc.Active();
        AudioController.Play("s_collide");
        AudioController.Play("s_stun");
        XffectEvent xe = new XffectEvent("stun_surround_star", transform, 0, 1.4f); 
        xe.FadeTime = 1.0f;
        GameManager.EventMgr.AddEvent(xe);
        GameManager.Instance.PData.ReduceHp();
        GameManager.GUIMgr.GUIHpMgr.ReduceHp();
        // Only an exact zero queues the AskingEvent.
        if (GameManager.Instance.PData.LevelHp == 0)
        {
            AskingEvent ae = new AskingEvent();
            GameManager.EventMgr.AddEvent(ae);
            // fail
        }
    }

    public override void MyUpdate()
    {
        base.MyUpdate();
        switch (mState)
        {
            case EState.Moving:
            UpdateMoving();
            break;

            case EState.Bouncing:
            UpdateBouncing();
            break;

            case EState.NoControl:
            UpdateNoControl();
            break;

            default:
            break;
        }

        CheckDead();

    }

    void OnCollisionEnter(Collision collisionInfo)
    {
        
        GameObject obj = collisionInfo.gameObject;
        if (obj.tag == "Stun")
        {
            float sqlen = collisionInfo.relativeVelocity.sqrMagnitude;
            if (sqlen > CONST.STUN_VEL_THRESHOLD * CONST.STUN_VEL_THRESHOLD) // dash
            {
                DoStun(collisionInfo.contacts[0].point);
            }

        }
        float f = collisionInfo.relativeVelocity.sqrMagnitude;
        // Above sqrMagnitude 500, about 22.4 units per second, this sound plays for any object, so
        // a fast stun plays it along with the stun sounds.
        if (f > 500)
        {
            AudioController.Play("s_hit_normal");   
        }

    }

    void OnCollisionExit(Collision collisionInfo)
    {
        // Leaving any collider clears the flag even while others still touch; OnCollisionStay sets
        // it again on the next physics step.
        SetHelperState(EHlperState.IsOnGround, false);
    }

    void OnCollisionStay(Collision collisionInfo)
    {
        GameObject obj = collisionInfo.gameObject;
        // Contacts on layer 14 never count as ground.
        if (obj.layer != 14) // anti pass the ray
        {
            SetHelperState(EHlperState.IsOnGround, true);
        }

        // Volume is speed over 10, so 5 units per second gives 0.5; the roll is muted while
        // bouncing.
        float f = Rigid.velocity.magnitude / 10.0f;
        if (mState == EState.Bouncing)
        {
            AudioController.SetCategoryVolume("Roll", 0);
        }
        else
        {
            AudioController.SetCategoryVolume("Roll", f);
        }
       
    }
}
