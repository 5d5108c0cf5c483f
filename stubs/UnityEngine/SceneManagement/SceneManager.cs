// Stand-in for UnityEngine.SceneManagement: scenes are built from what the host registered
// (Player.RegisterScene) by name and build index.
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool isLoaded { get; internal set; }
        public bool IsValid() => name != null;
        public GameObject[] GetRootGameObjects() => throw new NotImplementedException();
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static Scene GetActiveScene() => throw new NotImplementedException();
        public static void LoadScene(string sceneName) => throw new NotImplementedException();
        public static void LoadScene(int sceneBuildIndex) => throw new NotImplementedException();
        public static AsyncOperation LoadSceneAsync(string sceneName) => throw new NotImplementedException();
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => throw new NotImplementedException();
        internal static void RaiseSceneLoaded(Scene s) => sceneLoaded?.Invoke(s, LoadSceneMode.Single);
        internal static void RaiseSceneUnloaded(Scene s) => sceneUnloaded?.Invoke(s);
    }
}
