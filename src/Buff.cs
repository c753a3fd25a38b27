/*
 * Timed effects on an entity's Rigidbody spin cap, some with particle effects. BaseBuff.Update
 * counts real seconds, calls OnEnter on its first call, and sets IsDone once the duration is
 * passed. Each subclass calls it first, then rewrites maxAngularVelocity from DataPref.MaxAngular
 * every frame, and restores the plain cap in OnExit. Every buff overwrites the same value, so when
 * several run together, the cap is whatever the last one updated in that frame set.
 */
using UnityEngine;



public class BaseBuff
{
    public enum EType
    {
        DownSpeedUp,
        SpeedUp,
        SlowDown,
        FireBall,
    }

    protected EType mType;

    public EType Type
    {
        get
        {
            return mType;
        }
    }

    protected float mDuration = 0;
    protected BaseEntity mEnt;
    protected float mElapsedTime = 0;
    protected bool mIsDone = false;
    public bool IsDone
    {
        get
        {
            return mIsDone;
        }
        set
        {
            mIsDone = value;
        }
    }

    protected bool mIsFirst = true;

    public BaseBuff(EType type, BaseEntity ent, float duration) 
    {
        mType = type;
        mDuration = duration;
        mEnt = ent;
        mIsFirst = true;
    }

    public virtual void OnEnter()
    {
        
    }

    public virtual void OnExit()
    {
       
    }

    public virtual void Update()
    {
        // Deferring OnEnter to here means a buff that is built but never updated never touches the
        // entity.
        if (mIsFirst)
        {
            mIsFirst = false;
            OnEnter(); 
        }

        mElapsedTime += Time.deltaTime;
        // A negative duration never expires. Otherwise the buff ends on the first frame strictly
        // past its duration, so a duration of 0 ends after one frame. Nothing in BaseBuff calls
        // OnExit.
        if (mDuration >= 0 && mElapsedTime > mDuration)
        {
            mIsDone = true;
        }
    }
}



/// <summary>
/// Raises the spin cap by AccVelocityFactor only while the entity is in the Moving state and faster
/// than AccVelocityThreshold. A threshold of 5 compares sqrMagnitude with 25, which avoids a square
/// root.
/// </summary>
public class DownSpeedUpBuff : BaseBuff
{
    public DownSpeedUpBuff(BaseEntity ent, float duration)
        :base(EType.DownSpeedUp, ent, duration)
    {
       
    }

    public override void Update()
    {
        base.Update();

        // Any state other than Moving restores the base cap on every frame.
        if (mEnt.State != EState.Moving)
        {
            mEnt.Rigid.maxAngularVelocity = mEnt.DataPref.MaxAngular;
            return; 
        }

        if (mEnt.Rigid.velocity.sqrMagnitude > mEnt.DataPref.AccVelocityThreshold * mEnt.DataPref.AccVelocityThreshold)
        {
            mEnt.Rigid.maxAngularVelocity = mEnt.DataPref.MaxAngular * mEnt.DataPref.AccVelocityFactor;
        }
        else
        {
            mEnt.Rigid.maxAngularVelocity = mEnt.DataPref.MaxAngular;
        }
    }

    /// <summary>
    /// Restores the base cap whether or not the boost was active at expiry.
    /// </summary>
    public override void OnExit()
    {
        mEnt.Rigid.maxAngularVelocity = mEnt.DataPref.MaxAngular;
    }
}


public class FireBallBuff : BaseBuff
{
    protected float mSpeedFactor = 0;
    protected Xft.XffectComponent mXffect;


    public FireBallBuff(BaseEntity ent, float duration, float speedFactor)
        : base(EType.FireBall, ent, duration) 
    {
        mSpeedFactor = speedFactor;

    }

    public override void OnEnter()
    {
        base.OnEnter();

        // With MaxAngular 7 and speedFactor 1.5, the cap becomes 10.5. Update reapplies it,
        // overriding other writers each frame.
        mEnt.Rigid.maxAngularVelocity = mEnt.DataPref.MaxAngular * mSpeedFactor;
        // mXffect is set only here, and BaseBuff.Update runs OnEnter before the subclass Update
        // body uses it.
        mXffect = GameManager.EffectMgr.GetEffect("fireball");
        mXffect.transform.position = mEnt.transform.position;
        mXffect.Active();
    }


    public override void Update()
    {
        base.Update();
        mEnt.Rigid.maxAngularVelocity = mEnt.DataPref.MaxAngular * mSpeedFactor;

        mXffect.transform.position = mEnt.transform.position;
        // The effect follows the entity and points along its velocity.
        mXffect.transform.rotation = Quaternion.LookRotation(mEnt.Rigid.velocity);
    }

    public override void OnExit()
    {
        base.OnExit();
        mEnt.Rigid.maxAngularVelocity = mEnt.DataPref.MaxAngular;
        mXffect.StopSmoothly(1f);
        
    
    }

}




// with smoke
public class SpeedUpBuff : BaseBuff
{
    protected float mSpeedFactor = 0;
    protected Xft.XffectComponent mXffect;

    public SpeedUpBuff(BaseEntity ent, float duration, float speedFactor)
        : base(EType.SpeedUp, ent, duration)
    {
        mSpeedFactor = speedFactor;
    }

    public override void OnEnter()
    {
        base.OnEnter();

        mEnt.Rigid.maxAngularVelocity = mEnt.DataPref.MaxAngular * mSpeedFactor;

        mXffect = GameManager.EffectMgr.GetEffect("dust");
        // The dust sits half a unit below the centre and half a unit ahead along the direction of
        // travel.
        mXffect.transform.position = mEnt.transform.position - Vector3.up * 0.5f + mEnt.Rigid.velocity.normalized * 0.5f;
        mXffect.Active();
    }


    public override void Update()
    {
        base.Update();
        mEnt.Rigid.maxAngularVelocity = mEnt.DataPref.MaxAngular * mSpeedFactor;

        mXffect.transform.position = mEnt.transform.position - Vector3.up * 0.5f + mEnt.Rigid.velocity.normalized * 0.5f;
        mXffect.transform.rotation = Quaternion.LookRotation(mEnt.Rigid.velocity);
    }

    public override void OnExit()
    {
        base.OnExit();
        mEnt.Rigid.maxAngularVelocity = mEnt.DataPref.MaxAngular;
        mXffect.StopEmit();
    }

}




public class SlowDownBuff : BaseBuff
{
    protected float mSlowFactor = 0;

    public SlowDownBuff(BaseEntity ent, float duration, float slowFactor) 
        : base(EType.SlowDown, ent, duration)
    {
        mSlowFactor = slowFactor;
    }

    public override void OnEnter()
    {
        base.OnEnter();

        // Divides instead of multiplying: a slowFactor of 2 halves the cap, from 7 to 3.5.
        mEnt.Rigid.maxAngularVelocity = mEnt.DataPref.MaxAngular / mSlowFactor;
    }

    public override void Update()
    {
        base.Update();
        mEnt.Rigid.maxAngularVelocity = mEnt.DataPref.MaxAngular / mSlowFactor;
    }


    public override void OnExit()
    {
        base.OnExit();
        mEnt.Rigid.maxAngularVelocity = mEnt.DataPref.MaxAngular;
    }
}
