// Stand-in for the Unity engine: colliders measured plainly in the plane, boxes turned with their
// object (no physics simulation), the point query of Physics2D, and the 3D box used as a click
// target.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;

        internal virtual bool Holds(Vector2 aPoint)
        {
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1f, 1f, 1f);

        internal override bool Holds(Vector2 aPoint)
        {
            Vector3 s = transform.lossyScale;
            Vector3 p = transform.position;
            return Mathf.Abs(aPoint.x - p.x) <= Mathf.Abs(size.x * s.x) / 2f
                && Mathf.Abs(aPoint.y - p.y) <= Mathf.Abs(size.y * s.y) / 2f;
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
                return (Vector2)transform.position + (Vector2)(transform.rotation * new Vector3(offset.x * s.x, offset.y * s.y, 0f));
            }
        }

        /// <summary>
        /// The collider's own x axis in the world: a box turns with its object's world rotation.
        /// </summary>
        internal Vector2 Axis
        {
            get { return transform.rotation * new Vector3(1f, 0f, 0f); }
        }

        /// <summary>
        /// aPoint in the box's own frame, from its center along its turned axes.
        /// </summary>
        internal Vector2 Local(Vector2 aPoint)
        {
            Vector2 d = aPoint - Center;
            Vector2 a = Axis;
            return new Vector2(d.x * a.x + d.y * a.y, d.y * a.x - d.x * a.y);
        }

        /// <summary>
        /// Half the width, along the unit direction aDirection, of a box with the x axis aAxis and
        /// the half size aHalfSize.
        /// </summary>
        private static float Extent(Vector2 aAxis, Vector2 aHalfSize, Vector2 aDirection)
        {
            return aHalfSize.x * Mathf.Abs(aAxis.x * aDirection.x + aAxis.y * aDirection.y) + aHalfSize.y * Mathf.Abs(aAxis.x * aDirection.y - aAxis.y * aDirection.x);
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
            if (Radius >= 0f)
            {
                return (aPoint - Center).magnitude <= Radius;
            }
            Vector2 h = HalfSize;
            Vector2 local = Local(aPoint);
            return Mathf.Abs(local.x) <= h.x && Mathf.Abs(local.y) <= h.y;
        }

        internal bool Overlaps(Collider2D aOther)
        {
            if (Radius >= 0f && aOther.Radius >= 0f)
            {
                return (Center - aOther.Center).magnitude <= Radius + aOther.Radius;
            }
            if (Radius < 0f && aOther.Radius < 0f)
            {
                // Two boxes meet unless one of their four axes separates them.
                Vector2 d = Center - aOther.Center;
                Vector2 a = Axis;
                Vector2 b = aOther.Axis;
                Vector2 ha = HalfSize;
                Vector2 hb = aOther.HalfSize;
                foreach (Vector2 direction in new Vector2[] { a, new Vector2(-a.y, a.x), b, new Vector2(-b.y, b.x) })
                {
                    if (Mathf.Abs(d.x * direction.x + d.y * direction.y) > Extent(a, ha, direction) + Extent(b, hb, direction))
                    {
                        return false;
                    }
                }
                return true;
            }
            Collider2D circle = Radius >= 0f ? this : aOther;
            Collider2D box = Radius >= 0f ? aOther : this;
            Vector2 bh = box.HalfSize;
            Vector2 local = box.Local(circle.Center);
            Vector2 nearest = new Vector2(Mathf.Clamp(local.x, -bh.x, bh.x), Mathf.Clamp(local.y, -bh.y, bh.y));
            return (local - nearest).magnitude <= circle.Radius;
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
