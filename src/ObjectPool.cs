/*
 * Keeps pooled game objects grouped by name. Awake registers every child of this object under its
 * name and initialises any FireBall or CannonBall on it. GetObject hands out the first inactive
 * object with that name; when all of them are active, it clones the child found by that name and
 * adds the clone to the group. Callers activate the returned object themselves, and an object
 * becomes available again once it is deactivated.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectPool : MonoBehaviour 
{
    //-----------------
    //Globals
    //-------------------

    protected bool mInited;

    //------------------
    //Multi Dictionary
    //모든 게임 오브젝트들 db
    Dictionary<string, List<GameObject>> ObjectDic = new Dictionary<string, List<GameObject>>();

    private void Awake()
    {
        mInited = false;
        Init();
    }

    public bool IsInited()
    {
        return mInited;
    }

    //현재 objects pool에 있는 game object들을 초기화하고, 비활성화 시킨다.
    public void Init()
    {
        foreach (Transform child in this.transform)
        {
            GameObject go = child.gameObject;

            if (go != null)
            {
                // Children that share a name go into one list, so duplicates add capacity for that
                // name.
                if (!ObjectDic.ContainsKey(child.name))
                {
                    ObjectDic[child.name] = new List<GameObject>();
                }

                ObjectDic[child.name].Add(go);

                FireBall fball = go.GetComponent<FireBall>();
                if (fball != null) 
                {
                    fball.Init();
                }

                CannonBall cball = go.GetComponent<CannonBall>();
                if(cball != null) 
                {
                    cball.Init();
                }
            }
        }

        mInited = true;
    }

    //name의 게임 오브젝트를 하나 복제해서 object pool에 넣는다. 
    public GameObject AddObject(string name)
    {
        Transform tr = transform.Find(name);

        if(tr == null) 
        {
            Debug.Log("object:" + name + "doesn't exist!");
            return null;
        }                


        Transform spawned = Instantiate(tr, Vector3.zero, Quaternion.identity) as Transform;
        spawned.parent = this.transform;

        spawned.gameObject.SetActive(false);

        // Instantiate gives the clone a changed name, so the original name is restored to keep
        // later Find and dictionary lookups matching.
        spawned.gameObject.name = tr.gameObject.name;

        // This expects the name to be a key already; GetObject calls it only after checking that.
        ObjectDic[name].Add(spawned.gameObject);

        return spawned.gameObject;
    }

    public bool ContainsObject(string name)
    {
        return ObjectDic.ContainsKey(name);
    }

    //name과 순번을 이용해 오브젝트를 리턴한다.
    public GameObject GetObject(string name)
    {
        if (!ObjectDic.ContainsKey(name))
        {
            Debug.LogError("there is no game object:" + name + " in object pool!");
            return null;
        }
        List<GameObject> objs = ObjectDic[name];

        if (objs == null)
        {
            return null;
        }

        // A linear scan, so its cost grows with the pool size; an object deactivated by anything
        // becomes available again here.
        foreach (GameObject go in objs)
        {
            if (go.activeSelf == false)
            {
                return go;
            }
        }

        // No "not active self object" found, add new one and return it.
        return AddObject(name);
    }
}
