// Stand-in for the Unity engine's scene management: loading a scene asks the host to rebuild it at the end of the frame.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        public Scene(string name) { this.name = name; }
        public string name { get; }
        public bool isLoaded => name != null;
        public int buildIndex => 0;
    }

    public static class SceneManager
    {
        internal static Scene activeScene = new Scene("Main");

        public static Scene GetActiveScene() => activeScene;

        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Engine.pendingScene = sceneName;
        public static void LoadScene(int sceneBuildIndex) => Engine.pendingScene = activeScene.name;
    }
}
