// The host's part: what Unity's scene files would hold. For each scene that SceneLoader loads, the
// shortest code that creates the root objects the scripts find there by name, tag or reference.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scenes
{
    public static void Register()
    {
        Simulation.RegisterScene("SplashScreen", Splash);
        Simulation.RegisterScene("Download", Download);
        Simulation.RegisterScene("Game", Game);
    }

    // Starts the game as the player would: the first scene is the splash screen.
    public static void Launch()
    {
        Register();
        UnityEngine.SceneManagement.SceneManager.LoadScene("SplashScreen");
        Simulation.Frame();
    }

    static GameObject Make(string name, Transform parent = null, params System.Type[] components)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        foreach (var c in components) go.AddComponent(c);
        return go;
    }

    static void Common()
    {
        Make("EventSystem", null, typeof(EventSystem));
        Make("Main Camera", null, typeof(Camera)).tag = "MainCamera";
    }

    static Transform Canvas(string name, Transform parent = null) =>
        Make(name, parent, typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler), typeof(GraphicRaycaster)).transform;

    static void Splash()
    {
        Common();
        // The sound manager finds its sources in Awake, so its children come first.
        var sound = new GameObject("SoundManager");
        foreach (var s in new[] { SoundManager.BGM_PLAYERPREFS, SoundManager.SE_PLAYERPREFS, SoundManager.VOICE_PLAYERPREFS })
            Make(s, sound.transform, typeof(AudioSource));
        sound.AddComponent<SoundManager>();
        sound.AddComponent<DonotDestroyMe>();
        var canvas = Canvas("Canvas");   // dialogs (APIManager) and UIManager look for "Canvas"
        Make("SplashObj", canvas, typeof(Image));
        Make("SplashScreen", null, typeof(Game.SplashScreen));
    }

    static void Download()
    {
        Common();
        var canvas = Canvas("Canvas");
        var screen = Object.Instantiate(Resources.Load<GameObject>(PrefabConstant.CONTENTS_DOWNLOAD_ROOT + "UIContentsDownload"), canvas, false);
        var download = new GameObject("Download").AddComponent<global::Download>();
        download.uiContentsDownload = screen.GetComponent<UIContentsDownload>();
    }

    static void Game()
    {
        Common();
        var root = new GameObject("UI Root");
        var canvas = Canvas("Canvas", root.transform);
        var bg = Make("BG", canvas, typeof(RectTransform), typeof(Image));
        var rect = (RectTransform)bg.transform;
        (rect.anchorMin, rect.anchorMax, rect.sizeDelta) = (Vector2.zero, Vector2.one, Vector2.zero);
        bg.GetComponent<Image>().raycastTarget = false;
        var loading = Make("Loading", canvas, typeof(RectTransform));
        Object.Instantiate(Resources.Load<GameObject>(PrefabConstant.LOADING_SHORT), loading.transform, false).name = "UILoadingShort";
        root.AddComponent<UIRoot>();
        root.AddComponent<DonotDestroyMe>();
        var live2d = Make("Live2dRoot");
        live2d.tag = "Live2dRoot";
        Make("Camera", live2d.transform, typeof(Camera));
        _ = TouchEffectManager.Ins;
        _ = BackKeyManager.Ins;
    }
}
