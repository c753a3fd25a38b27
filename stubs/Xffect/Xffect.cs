// Stand-in for the Xffect particle renderer (Xft.XffectComponent, XffectCache): plain, draws nothing. Own code, not Xffect's.
using UnityEngine;

namespace Xft
{
    public class XffectComponent : MonoBehaviour
    {
        private bool mPlaying;
        private float mStopIn = -1f;

        /// <summary>Where the particles would fly (SetGravityGoal / SetCollisionGoalPos).</summary>
        public Transform Goal { get; private set; }

        public bool IsPlaying
        {
            get { return mPlaying && gameObject.activeInHierarchy; }
        }

        public void Initialize()
        {
        }

        public void Active()
        {
            gameObject.SetActive(true);
            mPlaying = true;
            mStopIn = -1f;
        }

        public void DeActive()
        {
            mPlaying = false;
            mStopIn = -1f;
            gameObject.SetActive(false);
        }

        /// <summary>No new particles; the stand-in has none left, so it stops at once.</summary>
        public void StopEmit()
        {
            DeActive();
        }

        /// <summary>Keeps playing for fadeTime more seconds, then stops.</summary>
        public void StopSmoothly(float fadeTime)
        {
            if (gameObject.activeInHierarchy)
            {
                mStopIn = Mathf.Max(0f, fadeTime);
            }
        }

        public void SetGravityGoal(Transform goal, string eftName)
        {
            Goal = goal;
        }

        public void SetCollisionGoalPos(Transform pos, string eftName)
        {
            Goal = pos;
        }

        void Update()
        {
            if (mStopIn < 0f)
            {
                return;
            }
            mStopIn -= Time.deltaTime;
            if (mStopIn <= 0f)
            {
                DeActive();
            }
        }
    }
}

public class XffectCache : MonoBehaviour
{
    /// <summary>
    /// A child of that name that is not playing; a copy when all are busy; a blank one when none
    /// has the name (missing art).
    /// </summary>
    public Xft.XffectComponent GetEffect(string name)
    {
        Xft.XffectComponent busy = null;
        foreach (Transform child in transform)
        {
            Xft.XffectComponent effect = child.GetComponent<Xft.XffectComponent>();
            if (child.name != name || effect == null)
            {
                continue;
            }
            if (!effect.IsPlaying)
            {
                return effect;
            }
            busy = effect;
        }

        GameObject go;
        if (busy != null)
        {
            go = (GameObject)Instantiate(busy.gameObject);
        }
        else
        {
            go = new GameObject(name);
            go.AddComponent<Xft.XffectComponent>();
        }
        go.name = name;
        go.transform.parent = transform;
        go.SetActive(false);
        return go.GetComponent<Xft.XffectComponent>();
    }

    /// <summary>Stops every effect of the cache.</summary>
    public void Reset()
    {
        foreach (Transform child in transform)
        {
            Xft.XffectComponent effect = child.GetComponent<Xft.XffectComponent>();
            if (effect != null)
            {
                effect.DeActive();
            }
        }
    }
}
