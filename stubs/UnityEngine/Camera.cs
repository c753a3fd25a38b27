// Stand-in for Unity's Camera (UnityEngine): projection between world and screen, no drawing. Own code, not Unity's.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic = false;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float depth = 0f;
        public int cullingMask = -1;

        public float aspect { get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; } }

        // Enabled cameras on active objects, in creation order.
        public static Camera[] allCameras
        {
            get
            {
                List<Camera> list = new List<Camera>();
                foreach (GameObject go in GameObject.Live)
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.isActiveAndEnabled) list.Add(c);
                }
                return list.ToArray();
            }
        }

        // Half the view's height at distance z (its width is that times aspect).
        float HalfHeight(float z)
        {
            return orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        // Screen pixels from the bottom left; z is the distance along the camera's forward.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = HalfHeight(p.z);
            if (Math.Abs(h) < 1e-12f) h = 1e-12f;
            return new Vector3((p.x / (h * aspect) + 1f) * 0.5f * Screen.width, (p.y / h + 1f) * 0.5f * Screen.height, p.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float h = HalfHeight(position.z);
            Vector3 p = new Vector3((position.x / Screen.width * 2f - 1f) * h * aspect, (position.y / Screen.height * 2f - 1f) * h, position.z);
            return transform.position + transform.rotation * p;
        }

        // Starts on the near plane; goes along forward (orthographic) or away from the eye.
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 o = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 d = orthographic ? transform.forward : ScreenToWorldPoint(new Vector3(position.x, position.y, 1f)) - transform.position;
            return new Ray(o, d);
        }
    }
}
