/*
 * Per-entity tuning components and a lookup of them by Id, built once in Awake. BaseEntity.Init
 * fetches one and calls ApplyToEntity to copy mass, angular cap and sleep thresholds onto the
 * entity's Rigidbody.
 */
using UnityEngine;
using System.Collections.Generic;

public class EntityDataPref : MonoBehaviour
{
    public string Id;
    public float SpeedUp = 10;
    public float Mass = 1.0f;
    public float SlowdownDrag = 2; // when press down button
    public float MaxAngular = 25; // largest speed 
    public float SleepAngular = 2;// will be considered as stop when slower than this value
    public float SleepVelocity = 2;
    public float InAirDrag = 4;        // speed up, when in the air

    public float AccVelocityThreshold = 13.4f;
    public float AccVelocityFactor = 1.14f;

    /// <summary>
    /// Only these four values reach the Rigidbody; SpeedUp, SlowdownDrag and MaxAngular are also
    /// read directly by the controllers.
    /// </summary>
    public void ApplyToEntity(BaseEntity ent)
    {
        ent.Rigid.mass = Mass;
        ent.Rigid.maxAngularVelocity = MaxAngular;
        ent.Rigid.sleepAngularVelocity = SleepAngular;
        ent.Rigid.sleepVelocity = SleepVelocity;
    }
}
public class EntityDatabase : MonoBehaviour {
    public EntityDataPref[] EntityPrefabs;

    protected Dictionary<string, EntityDataPref> mEntDic;
	// Use this for initialization
	void Awake () {
        mEntDic = new Dictionary<string, EntityDataPref>();
        for (int i = 0; i < EntityPrefabs.Length;++i )
        {
            EntityDataPref edp = EntityPrefabs[i];
            if(edp == null)
            {
                Debug.LogWarning("find null ent in ent database!");
            }
            else if(mEntDic.ContainsKey(edp.Id))
            {
                // On a duplicate id the first entry is kept and later ones are skipped.
                Debug.LogError("find duplicate ent id in ent database: " + edp.Id);

            }
            else
            {
                mEntDic[edp.Id] = edp;
            }
        }
	}


    public EntityDataPref GetEntity(string id)
    {
        // Valid only after Awake; an unknown id throws KeyNotFoundException.
        return mEntDic[id];
    }
}
