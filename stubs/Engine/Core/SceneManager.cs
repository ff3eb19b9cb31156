// Stand-in for UnityEngine.SceneManagement (Unity engine): scenes are builders registered with Simulation.RegisterScene.
using System;
using System.Linq;
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        readonly string m_Name;
        internal Scene(string name) { m_Name = name; }
        public string name => m_Name;
        public bool isLoaded => !string.IsNullOrEmpty(m_Name) && (m_Name == SceneManager.s_Active || m_Name == "DontDestroyOnLoad");
        public bool IsValid() => !string.IsNullOrEmpty(m_Name);
        public static bool operator ==(Scene a, Scene b) => a.m_Name == b.m_Name;
        public static bool operator !=(Scene a, Scene b) => a.m_Name != b.m_Name;
        public override bool Equals(object o) => o is Scene s && s == this;
        public override int GetHashCode() => m_Name?.GetHashCode() ?? 0;
    }

    public static class SceneManager
    {
        internal static string s_Active = "";
        public static Scene GetActiveScene() => new Scene(s_Active);
        // Loads at the start of the next frame: roots not kept by DontDestroyOnLoad are destroyed, then the registered builder runs.
        public static void LoadScene(string sceneName) => Simulation.QueueLoad(sceneName);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Simulation.QueueLoad(sceneName);
        public static AsyncOperation LoadSceneAsync(string sceneName) => Simulation.QueueLoad(sceneName);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Simulation.QueueLoad(sceneName);
    }
}
