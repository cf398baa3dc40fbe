// Stand-in for the Unity engine's UnityEngine.SceneManagement: the one scene the host builds.
// sceneLoaded is raised by EngineHost in the first frame, after the scene objects' Awake and
// OnEnable and before their Start, as Unity does for the first scene.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool isLoaded { get { return true; } }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return new Scene { name = "Main", buildIndex = 0 }; }

        internal static void RaiseSceneLoaded() { sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single); }

        internal static void Clear() { sceneLoaded = null; }
    }
}
