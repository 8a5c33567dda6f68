// Stand-in for the Unity engine: colliders measured plainly in x and y (no physics simulation),
// the point query of Physics2D, and the 3D box used as a click target.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal virtual bool Holds(Vector2 aPoint)
        {
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1f, 1f, 1f);

        internal override bool Holds(Vector2 aPoint)
        {
            Vector3 s = transform.lossyScale;
            Vector3 p = transform.position;
            return Mathf.Abs(aPoint.x - (p.x + center.x * s.x)) <= Mathf.Abs(size.x * s.x) / 2f
                && Mathf.Abs(aPoint.y - (p.y + center.y * s.y)) <= Mathf.Abs(size.y * s.y) / 2f;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        internal Vector2 Center
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector3 p = transform.position;
                return new Vector2(p.x + offset.x * s.x, p.y + offset.y * s.y);
            }
        }

        internal virtual Vector2 HalfSize
        {
            get { return new Vector2(0f, 0f); }
        }

        internal virtual float Radius
        {
            get { return -1f; }
        }

        public Bounds bounds
        {
            get
            {
                Vector2 c = Center;
                Vector2 h = HalfSize;
                return new Bounds(new Vector3(c.x, c.y, transform.position.z), new Vector3(h.x * 2f, h.y * 2f, 0f));
            }
        }

        public bool OverlapPoint(Vector2 aPoint)
        {
            Vector2 c = Center;
            if (Radius >= 0f)
            {
                return (aPoint - c).magnitude <= Radius;
            }
            Vector2 h = HalfSize;
            return Mathf.Abs(aPoint.x - c.x) <= h.x && Mathf.Abs(aPoint.y - c.y) <= h.y;
        }

        internal bool Overlaps(Collider2D aOther)
        {
            if (Radius >= 0f && aOther.Radius >= 0f)
            {
                return (Center - aOther.Center).magnitude <= Radius + aOther.Radius;
            }
            if (Radius < 0f && aOther.Radius < 0f)
            {
                Vector2 d = Center - aOther.Center;
                return Mathf.Abs(d.x) <= HalfSize.x + aOther.HalfSize.x && Mathf.Abs(d.y) <= HalfSize.y + aOther.HalfSize.y;
            }
            Collider2D circle = Radius >= 0f ? this : aOther;
            Collider2D box = Radius >= 0f ? aOther : this;
            Vector2 bc = box.Center;
            Vector2 bh = box.HalfSize;
            Vector2 cc = circle.Center;
            Vector2 nearest = new Vector2(Mathf.Clamp(cc.x, bc.x - bh.x, bc.x + bh.x), Mathf.Clamp(cc.y, bc.y - bh.y, bc.y + bh.y));
            return (cc - nearest).magnitude <= circle.Radius;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal override Vector2 HalfSize
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Vector2(Mathf.Abs(size.x * s.x) / 2f, Mathf.Abs(size.y * s.y) / 2f);
            }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override float Radius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
            }
        }

        internal override Vector2 HalfSize
        {
            get { return new Vector2(Radius, Radius); }
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;

        public Transform transform
        {
            get { return collider == null ? null : collider.transform; }
        }
    }

    public static class Physics2D
    {
        /// <summary>
        /// With a zero direction this is the point query the scripts use: every enabled collider
        /// on an active object that holds the point.
        /// </summary>
        public static RaycastHit2D[] RaycastAll(Vector2 aOrigin, Vector2 aDirection)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D c in World.Colliders2D())
            {
                if (c.OverlapPoint(aOrigin))
                {
                    hits.Add(new RaycastHit2D { collider = c });
                }
            }
            return hits.ToArray();
        }
    }
}
