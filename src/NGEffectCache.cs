/*
 * On start, initializes the Xffect component on each direct child that has one.
 */
using UnityEngine;
using Xft;

public class NGEffectCache : MonoBehaviour 
{  
    void Start()
    {
        foreach(Transform tr in transform)
        {
            XffectComponent xft = tr.GetComponent<XffectComponent>();
            if(xft != null)
            {
                xft.Initialize();
            }
        }
    }
}
