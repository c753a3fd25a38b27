// Stand-in for NGUI's UICamera (current touch), NGUITools and RealTime. Plain replacement; not NGUI's code.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public GameObject current;
    }

    // The host sets currentTouch.current to the tapped object before calling its click handler.
    public static MouseOrTouch currentTouch = new MouseOrTouch();

    internal static void HostReset()
    {
        currentTouch = new MouseOrTouch();
    }
}

public static class NGUITools
{
    // The enabled camera, on an active object, whose cullingMask holds the layer's bit.
    public static Camera FindCameraForLayer(int layer)
    {
        foreach (GameObject go in GameObject.Live)
        {
            if (!go.activeInHierarchy) continue;
            foreach (Component c in go.Components)
            {
                Camera cam = c as Camera;
                if (cam != null && cam.enabled && (cam.cullingMask & (1 << layer)) != 0) return cam;
            }
        }
        return null;
    }
}

public static class RealTime
{
    // The unscaled time of the current frame.
    public static float deltaTime
    {
        get { return Time.unscaledDeltaTime; }
    }
}
