// Stand-in for Unity's colliders (UnityEngine): spheres and axis-aligned boxes for Physics. Own code, not Unity's.
using System;

namespace UnityEngine
{
    public class PhysicMaterial : Object
    {
        public PhysicMaterial() { name = "PhysicMaterial"; }
        public PhysicMaterial(string name) { this.name = name; }
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger = false;
        public PhysicMaterial material;

        // The Rigidbody on this object or the nearest parent, if any.
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        public Bounds bounds
        {
            get
            {
                Shape s = GetShape();
                return new Bounds((s.min + s.max) * 0.5f, s.max - s.min);
            }
        }

        internal abstract Shape GetShape();

        internal static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }

        internal Shape Box(Vector3 c, Vector3 size)
        {
            Vector3 e = Abs(size) * 0.5f;
            return new Shape { c = c, min = c - e, max = c + e };
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        public Vector3 center;

        internal float WorldRadius
        {
            get
            {
                Vector3 s = Abs(transform.lossyScale);
                return radius * Math.Max(s.x, Math.Max(s.y, s.z));
            }
        }

        internal override Shape GetShape()
        {
            float r = WorldRadius;
            Vector3 c = transform.TransformPoint(center), e = new Vector3(r, r, r);
            return new Shape { sphere = true, c = c, r = r, min = c - e, max = c + e };
        }
    }

    // A box aligned with the world axes: the transform's rotation is ignored.
    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center;

        internal override Shape GetShape() { return Box(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); }
    }

    // The mesh is not known here: a unit box scaled by the transform.
    public class MeshCollider : Collider
    {
        internal override Shape GetShape() { return Box(transform.position, transform.lossyScale); }
    }
}
