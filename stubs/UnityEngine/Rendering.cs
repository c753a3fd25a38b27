// Stand-in for Unity's renderers, materials, animators and gizmos (UnityEngine): state only, nothing drawn. Own code, not Unity's.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        Dictionary<string, Color> mColors = new Dictionary<string, Color>();
        Dictionary<string, float> mFloats = new Dictionary<string, float>();
        Dictionary<string, Vector2> mOffsets = new Dictionary<string, Vector2>();

        public Texture mainTexture;

        public Material(string name) { this.name = name; }

        public Material(Material source)
        {
            name = source.name;
            mainTexture = source.mainTexture;
            mColors = new Dictionary<string, Color>(source.mColors);
            mFloats = new Dictionary<string, float>(source.mFloats);
            mOffsets = new Dictionary<string, Vector2>(source.mOffsets);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public void SetColor(string propertyName, Color color) { mColors[propertyName] = color; }
        public Color GetColor(string propertyName) { Color c; return mColors.TryGetValue(propertyName, out c) ? c : Color.white; }
        public void SetFloat(string propertyName, float value) { mFloats[propertyName] = value; }
        public float GetFloat(string propertyName) { float f; return mFloats.TryGetValue(propertyName, out f) ? f : 0f; }
        public void SetTextureOffset(string propertyName, Vector2 offset) { mOffsets[propertyName] = offset; }
        public Vector2 GetTextureOffset(string propertyName) { Vector2 v; return mOffsets.TryGetValue(propertyName, out v) ? v : Vector2.zero; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        Material mOwn;

        // The renderer's own copy, made on first use (and again if sharedMaterial was replaced).
        public Material material
        {
            get
            {
                if (mOwn == null || (object)sharedMaterial != mOwn)
                {
                    mOwn = sharedMaterial != null ? new Material(sharedMaterial) : new Material("Default-Material");
                    mOwn.name += " (Instance)";
                    sharedMaterial = mOwn;
                }
                return mOwn;
            }
            set { sharedMaterial = mOwn = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        // The state last played or cross-faded (read by tests).
        public string CurrentState;

        public void Play(string stateName) { CurrentState = stateName; }
        /// <summary>
        /// CrossFade ignores transitionDuration and layer and switches state at once, and
        /// IsInTransition always gives false, whereas Unity blends over the given time and reports
        /// true while blending.
        /// </summary>
        public void CrossFade(string stateName, float transitionDuration, int layer = -1) { CurrentState = stateName; }
        public bool IsInTransition(int layerIndex) { return false; }
    }

    public static class Gizmos
    {
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
