// Stand-in for the Unity engine: the transform hierarchy, with positions through the parent chain.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        World,
        Self
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentValue;

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        public Transform parent
        {
            get { return parentValue; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get { return (object)parentValue == null ? this : parentValue.root; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int aIndex)
        {
            return children[aIndex];
        }

        /// <summary>
        /// Multiplies scales axis by axis up the parent chain and ignores any rotation between
        /// levels, unlike Unity, whose lossyScale takes rotated, non-uniformly scaled parents into
        /// account.
        /// </summary>
        public Vector3 lossyScale
        {
            get
            {
                if ((object)parentValue == null)
                {
                    return localScale;
                }
                Vector3 p = parentValue.lossyScale;
                return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
            }
        }

        public Vector3 position
        {
            get
            {
                if ((object)parentValue == null)
                {
                    return localPosition;
                }
                Vector3 s = parentValue.lossyScale;
                Vector3 scaled = new Vector3(s.x * localPosition.x, s.y * localPosition.y, s.z * localPosition.z);
                return parentValue.position + parentValue.rotation * scaled;
            }
            set
            {
                if ((object)parentValue == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 s = parentValue.lossyScale;
                Vector3 local = Inverse(parentValue.rotation) * (value - parentValue.position);
                localPosition = new Vector3(Divide(local.x, s.x), Divide(local.y, s.y), Divide(local.z, s.z));
            }
        }

        public Quaternion rotation
        {
            get { return (object)parentValue == null ? localRotation : parentValue.rotation * localRotation; }
            set { localRotation = (object)parentValue == null ? value : Inverse(parentValue.rotation) * value; }
        }

        public void SetParent(Transform aParent)
        {
            SetParent(aParent, true);
        }

        public void SetParent(Transform aParent, bool aWorldPositionStays)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            if ((object)parentValue != null)
            {
                parentValue.children.Remove(this);
            }
            parentValue = aParent;
            if ((object)aParent != null)
            {
                aParent.children.Add(this);
            }
            if (aWorldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 p = (object)parentValue == null ? new Vector3(1f, 1f, 1f) : parentValue.lossyScale;
                localScale = new Vector3(Divide(worldScale.x, p.x), Divide(worldScale.y, p.y), Divide(worldScale.z, p.z));
            }
            if (gameObject.registered && wasActive != gameObject.activeInHierarchy)
            {
                World.ActivityChanged(gameObject, gameObject.activeInHierarchy);
            }
        }

        public void DetachChildren()
        {
            foreach (Transform child in children.ToArray())
            {
                child.SetParent(null, true);
            }
        }

        public void Translate(Vector3 aTranslation)
        {
            Translate(aTranslation, Space.Self);
        }

        public void Translate(Vector3 aTranslation, Space aRelativeTo)
        {
            position = aRelativeTo == Space.World ? position + aTranslation : position + rotation * aTranslation;
        }

        public void Translate(float aX, float aY, float aZ)
        {
            Translate(new Vector3(aX, aY, aZ), Space.Self);
        }

        public void Rotate(Vector3 aEulers)
        {
            Rotate(aEulers, Space.Self);
        }

        public void Rotate(Vector3 aEulers, Space aRelativeTo)
        {
            Quaternion turn = Quaternion.Euler(aEulers.x, aEulers.y, aEulers.z);
            if (aRelativeTo == Space.Self)
            {
                localRotation = localRotation * turn;
            }
            else
            {
                rotation = turn * rotation;
            }
        }

        /// <summary>
        /// Matches only direct children by exact name, so a slash-separated path finds nothing in
        /// this stub, unlike Unity, whose Find walks such a path down the hierarchy.
        /// </summary>
        public Transform Find(string aName)
        {
            foreach (Transform child in children)
            {
                if (child.name == aName)
                {
                    return child;
                }
            }
            return null;
        }

        private static Quaternion Inverse(Quaternion aRotation)
        {
            return new Quaternion(-aRotation.x, -aRotation.y, -aRotation.z, aRotation.w);
        }

        private static float Divide(float aValue, float aBy)
        {
            return aBy == 0f ? 0f : aValue / aBy;
        }
    }

    /// <summary>
    /// Adds nothing to Transform in this stub, unlike Unity, where RectTransform carries anchors,
    /// pivot and size for UI layout.
    /// </summary>
    public sealed class RectTransform : Transform
    {
    }
}
