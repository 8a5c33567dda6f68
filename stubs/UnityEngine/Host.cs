// Stand-in for the Unity engine: the frame loop's public face, for the host program and the tests.
// It is not part of Unity: the engine runs its own loop; here the host calls it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Host
    {
        private static Vector2? pressAt;

        /// <summary>
        /// Exceptions the scripts threw; the engine logs them and goes on, and so does this loop.
        /// </summary>
        public static List<Exception> errors
        {
            get { return World.errors; }
        }

        /// <summary>
        /// One frame of the given length: pending Starts, the mouse, Update, coroutines and Invoke
        /// timers, LateUpdate, the trigger pass, pending destroys, then a pending scene load.
        /// </summary>
        public static void Frame(float aDeltaTime)
        {
            Vector2? press = pressAt;
            pressAt = null;
            World.Frame(aDeltaTime, press);
            Input.keysDown.Clear();
            Input.buttonDown[0] = false;
        }

        public static void Frames(int aCount, float aDeltaTime)
        {
            for (int i = 0; i < aCount; i++)
            {
                Frame(aDeltaTime);
            }
        }

        /// <summary>
        /// The left button goes down at a world point in the next frame: GetMouseButtonDown, and
        /// OnMouseDown to the object whose collider holds the point (the smallest, where several do).
        /// </summary>
        public static void Press(Vector2 aPoint)
        {
            pressAt = aPoint;
            Input.mousePosition = new Vector3(aPoint.x, aPoint.y, 0f);
            Input.buttonDown[0] = true;
            Input.button[0] = true;
        }

        /// <summary>
        /// The left button comes up in the next frame.
        /// </summary>
        public static void Release()
        {
            Input.button[0] = false;
        }

        /// <summary>
        /// A press and a release, a frame each.
        /// </summary>
        public static void Click(Vector2 aPoint, float aDeltaTime)
        {
            Press(aPoint);
            Frame(aDeltaTime);
            Release();
            Frame(aDeltaTime);
        }

        public static void PressKey(KeyCode aKey)
        {
            Input.keysDown.Add(aKey);
        }

        /// <summary>
        /// Calls a method by name on the object's scripts, as an animation event does.
        /// </summary>
        public static void Send(GameObject aObject, string aMethod)
        {
            World.SendToScripts(aObject, aMethod);
        }

        /// <summary>
        /// Objects created inside get Awake and OnEnable only once all of them exist, in creation
        /// order, as when a scene loads.
        /// </summary>
        public static void Build(Action aBuild)
        {
            World.BeginBuild();
            try
            {
                aBuild();
            }
            finally
            {
                World.EndBuild();
            }
        }

        /// <summary>
        /// A template outside every scene: never updated or found, kept across loads; Instantiate copies it.
        /// </summary>
        public static GameObject Prefab(Func<GameObject> aBuild)
        {
            World.prefabDepth++;
            try
            {
                return aBuild();
            }
            finally
            {
                World.prefabDepth--;
            }
        }

        /// <summary>
        /// Forgets every object, scene, timer and input, and seeds Random the same way each time: a
        /// fresh engine for the next test.
        /// </summary>
        public static void Reset()
        {
            World.Reset();
            Random.InitState(1);
            pressAt = null;
            Input.keysDown.Clear();
            Input.buttonDown[0] = false;
            Input.button[0] = false;
            Input.mousePosition = new Vector3(0f, 0f, 0f);
        }
    }
}
