// Stand-in for the Unity engine: the live objects, the message dispatch by name, the frame loop's
// phases, coroutines, timers, trigger overlaps, destroys and scene loads. The public face is Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        private static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>
        /// The most derived method of that name, private ones included, declared by the script's own classes.
        /// </summary>
        internal static MethodInfo Find(Type aType, string aName, int aArgs)
        {
            MethodInfo found;
            if (cache.TryGetValue((aType, aName, aArgs), out found))
            {
                return found;
            }
            for (Type t = aType; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // A method is found here only with exactly the given number of parameters, so
                    // a trigger message declared without its collider parameter is never called.
                    // Unity also calls such message methods when they omit the parameter.
                    if (m.Name == aName && m.GetParameters().Length == aArgs)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            cache[(aType, aName, aArgs)] = found;
            return found;
        }

        internal static bool Has(Component aTarget, string aName)
        {
            return Find(aTarget.GetType(), aName, 0) != null;
        }

        /// <summary>
        /// Calls the method if there is one; an exception is logged and the frame goes on, as in the engine.
        /// </summary>
        internal static object Call(Component aTarget, string aName, params object[] aArgs)
        {
            MethodInfo m = Find(aTarget.GetType(), aName, aArgs.Length);
            if (m == null)
            {
                return null;
            }
            try
            {
                object result = m.Invoke(aTarget, aArgs);
                // An IEnumerator returned from Awake or OnEnable is run as a coroutine in this
                // stub. Unity runs Start that way but reports an error for an Awake coroutine.
                if (result is IEnumerator routine && (aName == "Start" || aName == "Awake" || aName == "OnEnable"))
                {
                    ((MonoBehaviour)aTarget).StartCoroutine(routine);
                }
                return result;
            }
            catch (TargetInvocationException e)
            {
                World.Report(e.InnerException);
                return null;
            }
        }
    }

    internal static class World
    {
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<GameObject> pendingAwake = new List<GameObject>();
        private static readonly List<Component> pendingStart = new List<Component>();
        private static readonly List<(Object target, double at)> pendingDestroy = new List<(Object, double)>();
        private static Dictionary<long, (Collider2D, Collider2D)> touching = new Dictionary<long, (Collider2D, Collider2D)>();
        internal static readonly List<Exception> errors = new List<Exception>();
        internal static int building;
        internal static int prefabDepth;
        internal static bool inFrame;
        internal static string pendingScene;
        internal static double now;

        internal static void Report(Exception aError)
        {
            errors.Add(aError);
            Console.Error.WriteLine(aError);
        }

        internal static GameObject[] Live()
        {
            return objects.ToArray();
        }

        internal static void Register(List<GameObject> aCreated)
        {
            foreach (GameObject go in aCreated)
            {
                if (prefabDepth > 0)
                {
                    go.template = true;
                    continue;
                }
                go.registered = true;
                objects.Add(go);
                if (building > 0)
                {
                    pendingAwake.Add(go);
                }
            }
            if (prefabDepth == 0 && building == 0)
            {
                AwakeAll(aCreated);
            }
        }

        private static void AwakeAll(List<GameObject> aObjects)
        {
            foreach (GameObject go in aObjects)
            {
                if (!go.destroyed && go.activeInHierarchy)
                {
                    foreach (Component c in go.components.ToArray())
                    {
                        Awaken(c);
                    }
                }
            }
        }

        private static void Awaken(Component aComponent)
        {
            if (aComponent.awoken || aComponent.destroyed)
            {
                return;
            }
            aComponent.awoken = true;
            Messages.Call(aComponent, "Awake");
            if (!(aComponent is Behaviour b) || b.enabled)
            {
                Messages.Call(aComponent, "OnEnable");
            }
            if (aComponent is MonoBehaviour)
            {
                pendingStart.Add(aComponent);
            }
        }

        internal static void ComponentAdded(Component aComponent)
        {
            GameObject go = aComponent.gameObject;
            if (!go.registered || go.template)
            {
                return;
            }
            if (building > 0)
            {
                if (!pendingAwake.Contains(go))
                {
                    pendingAwake.Add(go);
                }
            }
            else if (go.activeInHierarchy)
            {
                Awaken(aComponent);
            }
        }

        internal static void BeginBuild()
        {
            building++;
        }

        internal static void EndBuild()
        {
            building--;
            if (building == 0)
            {
                List<GameObject> awake = new List<GameObject>(pendingAwake);
                pendingAwake.Clear();
                AwakeAll(awake);
            }
        }

        internal static void ActivityChanged(GameObject aObject, bool aActive)
        {
            if (!aObject.registered || aObject.template || building > 0)
            {
                return;
            }
            Propagate(aObject, aActive, true);
        }

        private static void Propagate(GameObject aObject, bool aActive, bool aRoot)
        {
            if (!aRoot && !aObject.activeSelf)
            {
                return;
            }
            foreach (Component c in aObject.components.ToArray())
            {
                if (aActive)
                {
                    if (!c.awoken)
                    {
                        Awaken(c);
                    }
                    else if (!(c is Behaviour b) || b.enabled)
                    {
                        Messages.Call(c, "OnEnable");
                    }
                }
                else if (c.awoken)
                {
                    if (!(c is Behaviour b) || b.enabled)
                    {
                        Messages.Call(c, "OnDisable");
                    }
                    if (c is MonoBehaviour mb)
                    {
                        mb.StopAllCoroutines();
                    }
                }
            }
            foreach (Transform child in aObject.transform.children.ToArray())
            {
                Propagate(child.gameObject, aActive, false);
            }
        }

        internal static void EnabledChanged(Behaviour aBehaviour, bool aEnabled)
        {
            GameObject go = aBehaviour.gameObject;
            if (go == null || !go.registered || go.template || !aBehaviour.awoken || !go.activeInHierarchy)
            {
                return;
            }
            Messages.Call(aBehaviour, aEnabled ? "OnEnable" : "OnDisable");
        }

        private static bool Runs(Component aComponent)
        {
            GameObject go = aComponent.gameObject;
            return !aComponent.destroyed && !go.destroyed && go.registered && go.activeInHierarchy
                && (!(aComponent is Behaviour b) || b.enabled);
        }

        private static List<MonoBehaviour> Scripts()
        {
            List<MonoBehaviour> scripts = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb)
                    {
                        scripts.Add(mb);
                    }
                }
            }
            return scripts;
        }

        internal static IEnumerable<Collider2D> Colliders2D()
        {
            List<Collider2D> found = new List<Collider2D>();
            foreach (GameObject go in objects)
            {
                if (go.activeInHierarchy)
                {
                    foreach (Component c in go.components)
                    {
                        if (c is Collider2D col && col.enabled && !col.destroyed)
                        {
                            found.Add(col);
                        }
                    }
                }
            }
            return found;
        }

        internal static void Frame(float aDeltaTime, Vector2? aMouseDown)
        {
            inFrame = true;
            now += aDeltaTime;
            Time.deltaTime = aDeltaTime;
            Time.time = (float)now;
            Time.frameCount++;
            RunStarts();
            if (aMouseDown.HasValue)
            {
                MouseDown(aMouseDown.Value);
            }
            foreach (MonoBehaviour mb in Scripts())
            {
                if (mb.started && Runs(mb))
                {
                    Messages.Call(mb, "Update");
                }
            }
            foreach (MonoBehaviour mb in Scripts())
            {
                RunCoroutines(mb);
                RunTimers(mb);
            }
            foreach (MonoBehaviour mb in Scripts())
            {
                if (mb.started && Runs(mb))
                {
                    Messages.Call(mb, "LateUpdate");
                }
            }
            // Objects made during this frame start before the physics pass reports their contacts,
            // as in Unity, where no script gets a trigger message before its Start.
            RunStarts();
            // No FixedUpdate is ever called, and trigger messages come after LateUpdate. Unity
            // runs its physics step and the trigger messages from it before Update.
            Triggers();
            RunDestroys();
            inFrame = false;
            if (pendingScene != null)
            {
                LoadPendingScene();
            }
        }

        private static void RunStarts()
        {
            bool ran = true;
            while (ran)
            {
                ran = false;
                foreach (Component c in pendingStart.ToArray())
                {
                    if (c.destroyed)
                    {
                        pendingStart.Remove(c);
                    }
                    else if (Runs(c))
                    {
                        pendingStart.Remove(c);
                        c.started = true;
                        ran = true;
                        Messages.Call(c, "Start");
                    }
                }
            }
        }

        private static void MouseDown(Vector2 aPoint)
        {
            Component best = null;
            float bestArea = float.MaxValue;
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components)
                {
                    float area = -1f;
                    if (c is Collider2D c2 && c2.enabled && c2.OverlapPoint(aPoint))
                    {
                        area = c2.bounds.size.x * c2.bounds.size.y;
                    }
                    else if (c is BoxCollider box && box.enabled && box.Holds(aPoint))
                    {
                        area = Mathf.Abs(box.size.x * box.transform.lossyScale.x * box.size.y * box.transform.lossyScale.y);
                    }
                    // The clicked object is the one whose hit collider has the smallest area, a
                    // BoxCollider's area taken from its size and scale. Unity instead picks the
                    // nearest collider hit by a ray from the camera.
                    if (area >= 0f && area < bestArea && HasScript(go, "OnMouseDown"))
                    {
                        best = c;
                        bestArea = area;
                    }
                }
            }
            if (best != null)
            {
                SendToScripts(best.gameObject, "OnMouseDown");
            }
        }

        private static bool HasScript(GameObject aObject, string aMessage)
        {
            foreach (Component c in aObject.components)
            {
                if (c is MonoBehaviour && Messages.Has(c, aMessage))
                {
                    return true;
                }
            }
            return false;
        }

        internal static void SendToScripts(GameObject aObject, string aMessage, params object[] aArgs)
        {
            foreach (Component c in aObject.components.ToArray())
            {
                if (c is MonoBehaviour && Runs(c))
                {
                    Messages.Call(c, aMessage, aArgs);
                }
            }
        }

        internal static void Step(Coroutine aCoroutine)
        {
            while (!aCoroutine.done)
            {
                bool more;
                try
                {
                    more = aCoroutine.routine.MoveNext();
                }
                catch (Exception e)
                {
                    Report(e);
                    more = false;
                }
                if (!more)
                {
                    aCoroutine.done = true;
                    aCoroutine.owner.coroutines.Remove(aCoroutine);
                    return;
                }
                object current = aCoroutine.routine.Current;
                aCoroutine.waitingFor = null;
                aCoroutine.resumeFrame = Time.frameCount + 1;
                aCoroutine.resumeAt = now;
                if (current is WaitForSeconds wait)
                {
                    aCoroutine.resumeAt = now + wait.seconds - 1e-6;
                }
                else if (current is IEnumerator nested)
                {
                    aCoroutine.waitingFor = aCoroutine.owner.StartCoroutine(nested);
                }
                else if (current is Coroutine other)
                {
                    aCoroutine.waitingFor = other;
                }
                if (aCoroutine.waitingFor == null || !aCoroutine.waitingFor.done)
                {
                    return;
                }
            }
        }

        private static void RunCoroutines(MonoBehaviour aScript)
        {
            foreach (Coroutine co in aScript.coroutines.ToArray())
            {
                if (co.done || aScript.destroyed || !aScript.gameObject.activeInHierarchy)
                {
                    continue;
                }
                bool ready = co.waitingFor != null ? co.waitingFor.done : Time.frameCount >= co.resumeFrame && now >= co.resumeAt;
                if (ready)
                {
                    Step(co);
                }
            }
        }

        private static void RunTimers(MonoBehaviour aScript)
        {
            foreach (InvokeTimer timer in aScript.timers.ToArray())
            {
                if (aScript.destroyed || !aScript.gameObject.activeInHierarchy || !aScript.timers.Contains(timer) || now < timer.at - 1e-6)
                {
                    continue;
                }
                if (timer.rate > 0f)
                {
                    timer.at += timer.rate;
                }
                else
                {
                    aScript.timers.Remove(timer);
                }
                Messages.Call(aScript, timer.method);
            }
        }

        private static bool Related(Collider2D aFirst, Collider2D aSecond)
        {
            for (Transform t = aFirst.transform; (object)t != null; t = t.parent)
            {
                if (t == aSecond.transform)
                {
                    return true;
                }
            }
            for (Transform t = aSecond.transform; (object)t != null; t = t.parent)
            {
                if (t == aFirst.transform)
                {
                    return true;
                }
            }
            return false;
        }

        private static void Triggers()
        {
            List<Collider2D> colliders = new List<Collider2D>(Colliders2D());
            // The colliders of objects destroyed this frame leave the pass: they touch nothing new,
            // and the others get their exits while those objects still exist, as in Unity.
            colliders.RemoveAll(c => Dying(c.gameObject));
            Dictionary<long, (Collider2D, Collider2D)> current = new Dictionary<long, (Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i];
                    Collider2D b = colliders[j];
                    // A pair counts whenever one collider is a trigger and the shapes overlap.
                    // Unity also requires a Rigidbody2D on one of the two before it sends trigger
                    // messages.
                    if ((a.isTrigger || b.isTrigger) && !Related(a, b) && a.Overlaps(b))
                    {
                        long key = a.id < b.id ? ((long)a.id << 32) | (uint)b.id : ((long)b.id << 32) | (uint)a.id;
                        current[key] = (a, b);
                    }
                }
            }
            Dictionary<long, (Collider2D, Collider2D)> before = touching;
            touching = current;
            foreach (KeyValuePair<long, (Collider2D a, Collider2D b)> pair in current)
            {
                string message = before.ContainsKey(pair.Key) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                SendTrigger(pair.Value.a, pair.Value.b, message);
                SendTrigger(pair.Value.b, pair.Value.a, message);
            }
            foreach (KeyValuePair<long, (Collider2D a, Collider2D b)> pair in before)
            {
                if (!current.ContainsKey(pair.Key))
                {
                    SendTrigger(pair.Value.a, pair.Value.b, "OnTriggerExit2D");
                    SendTrigger(pair.Value.b, pair.Value.a, "OnTriggerExit2D");
                }
            }
        }

        private static bool Dying(GameObject aObject)
        {
            foreach ((Object target, double at) d in pendingDestroy)
            {
                for (Transform t = aObject.transform; d.at <= now && (object)t != null; t = t.parent)
                {
                    if (ReferenceEquals(d.target, t.gameObject))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private static void SendTrigger(Collider2D aOwn, Collider2D aOther, string aMessage)
        {
            // Through SendToScripts only enabled scripts get the message, whereas Unity sends
            // trigger messages to disabled MonoBehaviours as well.
            if (!aOwn.gameObject.destroyed && aOwn.gameObject.activeInHierarchy)
            {
                SendToScripts(aOwn.gameObject, aMessage, aOther);
            }
        }

        internal static void QueueDestroy(Object aTarget, float aDelay)
        {
            pendingDestroy.Add((aTarget, now + aDelay - 1e-6));
        }

        private static void RunDestroys()
        {
            for (int round = 0; round < 10; round++)
            {
                List<(Object target, double at)> due = pendingDestroy.FindAll(d => d.at <= now);
                if (due.Count == 0)
                {
                    return;
                }
                pendingDestroy.RemoveAll(d => d.at <= now);
                foreach ((Object target, double at) d in due)
                {
                    DestroyNow(d.target);
                }
            }
        }

        internal static void DestroyNow(Object aTarget)
        {
            // A Transform target matches no branch and is ignored without a message, where Unity
            // logs an error that a Transform cannot be destroyed.
            if (aTarget is GameObject go)
            {
                DestroyObject(go);
            }
            else if (aTarget is Component c && !(c is Transform))
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else if (aTarget != null && !(aTarget is Component))
            {
                aTarget.destroyed = true;
            }
        }

        private static void DestroyObject(GameObject aObject)
        {
            if (aObject.destroyed)
            {
                return;
            }
            bool active = aObject.activeInHierarchy;
            foreach (Transform child in aObject.transform.children.ToArray())
            {
                DestroyObject(child.gameObject);
            }
            foreach (Component c in aObject.components.ToArray())
            {
                DestroyComponent(c);
            }
            aObject.destroyed = true;
            Transform parent = aObject.transform.parent;
            if ((object)parent != null)
            {
                parent.children.Remove(aObject.transform);
            }
            objects.Remove(aObject);
        }

        private static void DestroyComponent(Component aComponent)
        {
            if (aComponent.destroyed)
            {
                return;
            }
            if (aComponent.awoken && aComponent.gameObject.registered)
            {
                if (aComponent.gameObject.activeInHierarchy && (!(aComponent is Behaviour b) || b.enabled))
                {
                    Messages.Call(aComponent, "OnDisable");
                }
                Messages.Call(aComponent, "OnDestroy");
            }
            if (aComponent is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                mb.timers.Clear();
            }
            aComponent.destroyed = true;
        }

        internal static void LoadPendingScene()
        {
            string scene = pendingScene;
            pendingScene = null;
            foreach (GameObject go in objects.ToArray())
            {
                if ((object)go.transform.parent == null && !go.keepOnLoad)
                {
                    DestroyObject(go);
                }
            }
            BeginBuild();
            try
            {
                SceneManagement.SceneManager.Activate(scene);
            }
            finally
            {
                EndBuild();
            }
        }

        internal static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            pendingAwake.Clear();
            pendingStart.Clear();
            pendingDestroy.Clear();
            touching.Clear();
            errors.Clear();
            building = 0;
            prefabDepth = 0;
            inFrame = false;
            pendingScene = null;
            now = 0;
            Time.time = 0f;
            Time.deltaTime = 0f;
            Time.frameCount = 0;
            SceneManagement.SceneManager.Reset();
        }
    }
}
