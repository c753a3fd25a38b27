/*
 * Exposes the scene's entity database through a static accessor, which reads the instance stored
 * in Awake and so works only after that Awake.
 */
using UnityEngine;

public class GameDatabase : MonoBehaviour 
{
    //--------------------
    //Global Varieables
    //--------------------
    public EntityDatabase mEntDB;           //实体数据库

    protected static GameDatabase mInstance;

    //--------------------
    //Inner Methods
    //--------------------
    private void Awake()
    {
        mInstance = this;
    }

    public static EntityDatabase EntityDB
    {
        get { return mInstance.mEntDB; }
    }
}
