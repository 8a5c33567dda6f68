// Stand-in for the Unity engine: the base object, with Unity's null rules for destroyed objects,
// Instantiate (a copy of the hierarchy as the editor serializes it), Destroy and the finds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int lastId;
        private string objectName;
        internal bool destroyed;
        internal readonly int id = ++lastId;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object aObject)
        {
            return aObject != null;
        }

        public override string ToString()
        {
            return name;
        }

        public static void Destroy(Object aObject)
        {
            Destroy(aObject, 0f);
        }

        public static void Destroy(Object aObject, float aDelay)
        {
            if (aObject != null)
            {
                World.QueueDestroy(aObject, aDelay);
            }
        }

        public static void DontDestroyOnLoad(Object aObject)
        {
            GameObject go = aObject as GameObject ?? (aObject as Component)?.gameObject;
            if (go != null)
            {
                // Given a child object, this stub marks the root of its hierarchy. Unity applies
                // DontDestroyOnLoad only to root objects and logs a warning for a child instead.
                go.transform.root.gameObject.keepOnLoad = true;
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type aType)
        {
            foreach (GameObject go in World.Live())
            {
                if (go.activeInHierarchy)
                {
                    Component c = go.GetComponent(aType);
                    if (c != null)
                    {
                        return c;
                    }
                }
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in World.Live())
            {
                if (go.activeInHierarchy)
                {
                    foreach (Component c in go.components)
                    {
                        if (c is T t)
                        {
                            found.Add(t);
                        }
                    }
                }
            }
            return found.ToArray();
        }


        public static T Instantiate<T>(T aOriginal, Vector3 aPosition, Quaternion aRotation) where T : Object
        {
            return (T)Copy(aOriginal, aPosition, aRotation);
        }

        private static Object Copy(Object aOriginal, Vector3 aPosition, Quaternion aRotation)
        {
            if (aOriginal == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = aOriginal as GameObject ?? (aOriginal as Component)?.gameObject;
            if (source == null)
            {
                // An object that is neither a GameObject nor a Component comes back here as the
                // same instance. Unity's Instantiate returns a new copy of such an object, for
                // example a ScriptableObject.
                return aOriginal;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<GameObject> created = new List<GameObject>();
            GameObject root = CloneObjects(source, map, created);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    CopyFields(from, pair.Value, from.GetType(), map);
                }
            }
            root.transform.position = aPosition;
            root.transform.rotation = aRotation;
            World.Register(created);
            if (aOriginal is Component)
            {
                return (Object)map[aOriginal];
            }
            return root;
        }

        private static GameObject CloneObjects(GameObject aSource, Dictionary<object, object> aMap, List<GameObject> aCreated)
        {
            GameObject copy = new GameObject(aSource.name, true);
            aCreated.Add(copy);
            aMap[aSource] = copy;
            copy.tag = aSource.tag;
            copy.activeSelfValue = aSource.activeSelf;
            aMap[aSource.transform] = copy.transform;
            copy.transform.localPosition = aSource.transform.localPosition;
            copy.transform.localRotation = aSource.transform.localRotation;
            copy.transform.localScale = aSource.transform.localScale;
            foreach (Component c in aSource.components)
            {
                if (!(c is Transform))
                {
                    Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                    n.gameObject = copy;
                    copy.components.Add(n);
                    aMap[c] = n;
                }
            }
            foreach (Transform child in aSource.transform.children)
            {
                GameObject childCopy = CloneObjects(child.gameObject, aMap, aCreated);
                childCopy.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        private static readonly Assembly engineAssembly = typeof(Object).Assembly;

        /// <summary>
        /// Copies what the editor would serialize: every field of an engine component; public and
        /// [SerializeField] fields of a script. Private fields of a script keep their initial values.
        /// </summary>
        private static void CopyFields(object aFrom, object aTo, Type aType, Dictionary<object, object> aMap)
        {
            for (Type type = aType; type != null && type != typeof(Component) && type != typeof(object); type = type.BaseType)
            {
                bool engine = type.Assembly == engineAssembly;
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute)))
                    {
                        continue;
                    }
                    if (engine || field.IsPublic || field.IsDefined(typeof(SerializeField)))
                    {
                        if (engine || Serializable(field.FieldType))
                        {
                            field.SetValue(aTo, CopyValue(field.GetValue(aFrom), aMap, engine));
                        }
                    }
                }
            }
        }

        private static bool Serializable(Type aType)
        {
            if (aType.IsPrimitive || aType.IsEnum || aType == typeof(string) || typeof(Object).IsAssignableFrom(aType))
            {
                return true;
            }
            if (aType.IsArray)
            {
                // Nested containers such as jagged arrays or lists of lists pass this check by
                // recursion, so the clone gets a copy of them. Unity serializes no nested
                // container types, so in Unity the clone keeps such a field at its initial value.
                return Serializable(aType.GetElementType());
            }
            if (aType.IsGenericType && aType.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Serializable(aType.GetGenericArguments()[0]);
            }
            return aType.Assembly == engineAssembly || aType.IsDefined(typeof(SerializableAttribute), false);
        }

        private static object CopyValue(object aValue, Dictionary<object, object> aMap, bool aEngine)
        {
            // This stub keeps a null reference null in the copy. Unity's serializer stores no null
            // for a serialized field of a [Serializable] class, a list or an array. The Unity
            // clone gets a new instance or an empty container instead.
            if (aValue == null || aValue is string || aValue.GetType().IsValueType)
            {
                return aValue;
            }
            if (aValue is Object)
            {
                object mapped;
                return aMap.TryGetValue(aValue, out mapped) ? mapped : aValue;
            }
            if (aValue is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), aMap, aEngine), i);
                }
                return copy;
            }
            if (aValue is IList list && aValue.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(aValue.GetType());
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, aMap, aEngine));
                }
                return copy;
            }
            if (aValue.GetType().Namespace == "UnityEngine.Events")
            {
                return Activator.CreateInstance(aValue.GetType());
            }
            if (aValue.GetType().IsDefined(typeof(SerializableAttribute), false) && aValue.GetType().GetConstructor(Type.EmptyTypes) != null)
            {
                object copy = Activator.CreateInstance(aValue.GetType());
                CopyFields(aValue, copy, aValue.GetType(), aMap);
                return copy;
            }
            return aValue;
        }
    }
}
