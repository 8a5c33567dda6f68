// Stand-in for the Unity engine: the scene object, its components, activity and the finds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool keepOnLoad;
        internal bool template;
        internal bool registered;
        private readonly Transform transformValue;

        /// <summary>
        /// This stub's tag is a plain field that takes any string. Unity throws when the tag being
        /// set is not defined in the project's tag list.
        /// </summary>
        public string tag = "Untagged";

        public GameObject(string aName) : this(aName, false)
        {
            World.Register(new List<GameObject> { this });
        }

        /// <summary>
        /// An object not yet handed to the world: Instantiate registers the whole copy at once.
        /// </summary>
        internal GameObject(string aName, bool aUnregistered)
        {
            name = aName;
            transformValue = new Transform();
            transformValue.gameObject = this;
            components.Add(transformValue);
        }

        public Transform transform
        {
            get { return transformValue; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return activeSelfValue; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = transformValue.parent;
                return activeSelfValue && ((object)parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool aValue)
        {
            if (activeSelfValue == aValue)
            {
                return;
            }
            bool before = activeInHierarchy;
            activeSelfValue = aValue;
            if (before != activeInHierarchy)
            {
                World.ActivityChanged(this, activeInHierarchy);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type aType)
        {
            Component c = (Component)Activator.CreateInstance(aType, true);
            c.gameObject = this;
            components.Add(c);
            World.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type aType)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && aType.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
            {
                if (!c.destroyed && c is T t)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool aIncludeInactive)
        {
            T[] found = GetComponentsInChildren<T>(aIncludeInactive);
            return found.Length > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool aIncludeInactive)
        {
            List<T> found = new List<T>();
            CollectInChildren(this, aIncludeInactive, found);
            return found.ToArray();
        }

        private static void CollectInChildren<T>(GameObject aObject, bool aIncludeInactive, List<T> aFound)
        {
            if (!aIncludeInactive && !aObject.activeInHierarchy)
            {
                return;
            }
            aFound.AddRange(aObject.GetComponents<T>());
            foreach (Transform child in aObject.transform.children)
            {
                CollectInChildren(child.gameObject, aIncludeInactive, aFound);
            }
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transformValue; (object)t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null && !(found is Object o && o.destroyed))
                {
                    return found;
                }
            }
            return default(T);
        }

        public static GameObject Find(string aName)
        {
            foreach (GameObject go in World.Live())
            {
                // This stub matches the whole name as written, so a name containing "/" is just a
                // name here. Unity reads "/" in Find as a path through the hierarchy.
                if (go.name == aName && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        /// <summary>
        /// In this stub an undefined tag gives an empty array. Unity throws for a tag that is not
        /// defined in the project.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string aTag)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject go in World.Live())
            {
                if (go.tag == aTag && go.activeInHierarchy)
                {
                    found.Add(go);
                }
            }
            return found.ToArray();
        }
    }
}
