// Stand-in for the Unity engine: scenes by name. The host builds a scene's objects in sceneLoaded.
using System;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single
    }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        private static Scene active;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return active;
        }

        /// <summary>
        /// Inside a frame the load happens at the frame's end, as the engine does it; outside one, at once.
        /// </summary>
        public static void LoadScene(string aSceneName)
        {
            World.pendingScene = aSceneName;
            if (!World.inFrame)
            {
                World.LoadPendingScene();
            }
        }

        internal static void Activate(string aSceneName)
        {
            active = new Scene { name = aSceneName };
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            active = new Scene();
            sceneLoaded = null;
        }
    }
}
