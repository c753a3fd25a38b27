/*
 * Shared base for rolling entities: it lazily finds its Rigidbody and a camera for its layer,
 * loads tuning data for the current level's cat id, and keeps a buff list with one buff per type.
 * RemoveBuff and Revert only flag buffs as done; UpdateBuff, run from MyUpdate, later calls OnExit
 * on them and drops them.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseEntity : MonoBehaviour {

	protected Rigidbody mRigidbody;
    protected Camera mCamera;

    protected EntityDataPref mDataPref;

    protected EState mState;
    /// <summary>
    /// Holds at most one buff per type, because both AddBuff overloads reject a type already
    /// present.
    /// </summary>
    protected List<BaseBuff> mBuffList = new List<BaseBuff>();
    /// <summary>
    /// Reused each UpdateBuff so that finished buffs are removed after the loop rather than while
    /// iterating mBuffList.
    /// </summary>
    protected List<BaseBuff> mTobeDeleted = new List<BaseBuff>();

    public EState State
    {
        get { return mState; }
        set { mState = value; }
    }

    public EntityDataPref DataPref
    {
        get { return mDataPref; }
    }

    public Rigidbody Rigid 
    {
        get
        {
            if (mRigidbody == null)
            {
                mRigidbody = GetComponent<Rigidbody>();
            }
            return mRigidbody; 
        }
    }

    /// <summary>
    /// A found camera is cached; if none is found it logs, returns null and searches again on the
    /// next access.
    /// </summary>
    public Camera MyCamera
    {
        get
        {
            if (mCamera == null)
            {
                mCamera = NGUITools.FindCameraForLayer(gameObject.layer);
                if (mCamera == null)
                {
                    Debug.LogError("can't find camera for layer:" + name + ":" + gameObject.layer);
                }
            }
            return mCamera; 
        }
    } // entity always should attach next to a camera

    /// <summary>
    /// A buff marked IsDone but not yet removed by UpdateBuff still counts, so re-adding a type in
    /// the same frame it was removed is rejected.
    /// </summary>
    public bool ContainsBuff(BaseBuff.EType type)
    {
        for (int i = 0; i < mBuffList.Count; ++i )
        {
            if (mBuffList[i].Type == type)
            {
                return true;
            }
        }
        return false;
    }

    public void AddBuff(BaseBuff.EType type)
    {
        if (ContainsBuff(type))
        {
            Debug.LogWarning("can't add duplicated buff!");
            return;
        }

        if (type == BaseBuff.EType.DownSpeedUp)
        {
            DownSpeedUpBuff db = new DownSpeedUpBuff(this, -1);
            mBuffList.Add(db);
        }
        
    }

    public void AddBuff(BaseBuff buff)
    {
        if (ContainsBuff(buff.Type))
        {
            Debug.LogWarning("can't add duplicated buff!");
            return; // cannot have duplicated buffs
        }
        mBuffList.Add(buff);
    }

    /// <summary>
    /// Only marks matching buffs done; OnExit and removal happen on the next UpdateBuff.
    /// </summary>
    public void RemoveBuff(BaseBuff.EType type)
    {
        if (!ContainsBuff(type))
        {
            Debug.LogWarning("can't find buff to remove:" + type);
            return;
        }

        for (int i = 0; i<mBuffList.Count;++i)
        {
            if (mBuffList[i].Type == type)
            {
                mBuffList[i].IsDone = true;
            }
        }
        
    }

    /// <summary>
    /// Ends every buff except DownSpeedUp, which survives a revert.
    /// </summary>
    public virtual void Revert()
    {
        for (int i = 0; i < mBuffList.Count; ++i)
        {
            if (mBuffList[i].Type == BaseBuff.EType.DownSpeedUp)
            {
                continue;
            }
            mBuffList[i].IsDone = true;

        }
    }

    /// <summary>
    /// Each buff gets Update before its IsDone is checked, so a buff flagged by RemoveBuff still
    /// runs one more Update before its OnExit.
    /// </summary>
    public void UpdateBuff()
    {
        mTobeDeleted.Clear();
        for (int i = 0; i < mBuffList.Count; ++i)
        {
            mBuffList[i].Update();
            if (mBuffList[i].IsDone)
            {
                mTobeDeleted.Add(mBuffList[i]);
            }
        }

        for (int i = 0; i < mTobeDeleted.Count; ++i)
        {
            mTobeDeleted[i].OnExit();
            mBuffList.Remove(mTobeDeleted[i]);
        }
    }

    public virtual void MyUpdate()
    {
        UpdateBuff();
    }

    public virtual void Init()
    {
        // For LevelCatId 2 the id is "cat2"; the dictionary lookup throws if the database has no
        // such id.
        string catId = "cat" + GameManager.Instance.PData.LevelCatId;
        mDataPref = GameDatabase.EntityDB.GetEntity(catId);
        mDataPref.ApplyToEntity(this);
        mBuffList.Clear();
        
    }

    public void AddForce(EForce act, Vector3 force, ForceMode fmode = ForceMode.Force)
    {
        if (act == EForce.Force)
        {
            Rigid.AddForce(force, fmode);
        }
        else if (act == EForce.Torque)
        {
            Rigid.AddTorque(force, fmode);
        }
    }

    public Vector3 GetScreenPosTop()
    {
        Vector3 p = transform.position + Vector3.up * 0.8f;
        Vector3 res = MyCamera.WorldToScreenPoint(p);
        // Depth is zeroed so the result is a flat screen point; the top point is 0.8 world units
        // above the pivot.
        res.z = 0;
        return res;
    }

    public Vector3 GetScreenPosCenter()
    {
        Vector3 p = transform.position;
        Vector3 res = MyCamera.WorldToScreenPoint(p);
        res.z = 0;
        return res;
    }
}
