// Stand-in for Unity's SceneManagement: scenes are builders registered with Engine.RegisterScene (name, build index).
// LoadScene takes effect at the start of the next Engine.Step: objects not kept with DontDestroyOnLoad are destroyed,
// the builder makes the new scene's objects, then sceneLoaded fires. Single mode only; no scene files, no async loads.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        internal Scene(string name, int buildIndex)
        {
            this.name = name;
            this.buildIndex = buildIndex;
        }

        public string name { get; }
        public int buildIndex { get; }
    }

    public class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => Engine.activeScene;
        public static void LoadScene(string sceneName) => Engine.RequestLoad(sceneName);

        internal static void RaiseLoaded(Scene scene, LoadSceneMode mode) => sceneLoaded?.Invoke(scene, mode);
        internal static void ClearHandlers() => sceneLoaded = null;
    }
}
