// Stand-in for the Unity engine's UnityEngine.SceneManagement: the one scene the host builds.
// sceneLoaded is raised by EngineHost in the first frame, after the scene objects' Awake and
// OnEnable and before their Start, as Unity does for the first scene.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene { }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static void RaiseSceneLoaded() { sceneLoaded?.Invoke(new Scene(), LoadSceneMode.Single); }

        internal static void Clear() { sceneLoaded = null; }
    }
}
