// Stand-in for UnityEngine.SceneManagement (Unity engine): scenes are builders registered with Simulation.RegisterScene.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly string m_Name;
        internal Scene(string name) { m_Name = name; }
        public string name => m_Name;
    }

    public static class SceneManager
    {
        internal static string s_Active = "";
        public static Scene GetActiveScene() => new Scene(s_Active);
        // Loads at the start of the next frame: roots not kept by DontDestroyOnLoad are destroyed, then the registered builder runs.
        public static void LoadScene(string sceneName) => Simulation.QueueLoad(sceneName);
        public static AsyncOperation LoadSceneAsync(string sceneName) => Simulation.QueueLoad(sceneName);
    }
}
