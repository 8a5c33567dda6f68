// Stand-in for the Unity engine: components, behaviours and MonoBehaviour with its coroutines and
// Invoke timers (run by the frame loop in Host.cs).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObjectValue;
        internal bool awoken;
        internal bool started;

        public GameObject gameObject
        {
            get { return gameObjectValue; }
            internal set { gameObjectValue = value; }
        }

        public Transform transform
        {
            get { return gameObjectValue.transform; }
        }

        public override string name
        {
            get { return gameObjectValue.name; }
            set { gameObjectValue.name = value; }
        }

        public string tag
        {
            get { return gameObjectValue.tag; }
            set { gameObjectValue.tag = value; }
        }

        public T GetComponent<T>()
        {
            return gameObjectValue.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObjectValue.GetComponentInChildren<T>();
        }

        public T GetComponentInChildren<T>(bool aIncludeInactive)
        {
            return gameObjectValue.GetComponentInChildren<T>(aIncludeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool aIncludeInactive)
        {
            return gameObjectValue.GetComponentsInChildren<T>(aIncludeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return gameObjectValue.GetComponentInParent<T>();
        }
    }

    public class Behaviour : Component
    {
        private bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue != value)
                {
                    enabledValue = value;
                    World.EnabledChanged(this, value);
                }
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float aSeconds)
        {
            seconds = aSeconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal Coroutine waitingFor;
        internal double resumeAt;
        internal int resumeFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour aOwner, IEnumerator aRoutine)
        {
            owner = aOwner;
            routine = aRoutine;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal readonly List<InvokeTimer> timers = new List<InvokeTimer>();

        public Coroutine StartCoroutine(IEnumerator aRoutine)
        {
            Coroutine co = new Coroutine(this, aRoutine);
            coroutines.Add(co);
            World.Step(co);
            return co;
        }

        public Coroutine StartCoroutine(string aMethodName)
        {
            return StartCoroutine((IEnumerator)Messages.Call(this, aMethodName));
        }

        public void StopCoroutine(Coroutine aRoutine)
        {
            if (aRoutine != null)
            {
                aRoutine.done = true;
                coroutines.Remove(aRoutine);
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                StopCoroutine(co);
            }
        }

        public void Invoke(string aMethodName, float aTime)
        {
            timers.Add(new InvokeTimer { method = aMethodName, at = World.now + aTime, rate = -1f });
        }

        public void InvokeRepeating(string aMethodName, float aTime, float aRepeatRate)
        {
            // This stub accepts any repeat rate, zero and below included, and only queues the
            // call. Unity throws for a repeat rate at or near zero.
            timers.Add(new InvokeTimer { method = aMethodName, at = World.now + aTime, rate = aRepeatRate });
        }
    }

    internal sealed class InvokeTimer
    {
        public string method;
        public double at;
        public float rate;
    }
}
