/*
 * Loads scenes asynchronously in a coroutine on this singleton. Each load first resets Model and
 * frees unused assets and the asset bundle cache, and can show a short loading UI while it runs.
 * After the Game scene loads, the startup panel is shown. A one-shot unityAction runs once any
 * load finishes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using System;
using System.Collections;
using Api;

public class SceneLoader : SingleMonoBehaviour<SceneLoader>
{
    public UnityAction unityAction;
    bool loadingGame;
    public void LoadSplashScene(bool needLoadingUI = false)
    {
        StartCoroutine(Load("SplashScreen", needLoadingUI));
        // Destroy takes effect at the end of the frame. Load runs up to its first yield, so the
        // async load has already started, but this object, and with it the coroutine, is gone
        // before the code after the wait can run.
        Destroy(gameObject);
        Destroy(SoundManager.Instance.gameObject);
    }
    public void LoadDownloadScene(bool needLoadingUI = false)
    {
        StartCoroutine(Load("Download", needLoadingUI));
    }

    public void LoadGameScene(bool needLoadingUI = false)
    {
        // This flag is read after the load completes to show UIStartUpPanel, and then cleared.
        loadingGame = true;
        UIManager.Instance = null;
        StartCoroutine(Load("Game", needLoadingUI));
    }

    /// <summary>
    /// すべてのアセットバンドルを破棄＆クリーンして、初めからロースタートする
    /// </summary>
    public void RestartSystem(bool needLoadingUI = false)
    {
        // 先にスプラッシュに切り替えて
        LoadSplashScene(needLoadingUI);

        // 全アセットバンドル破棄
        GarraRel.AssetManager.DisposeAllAssetBundle();

        // 初めから
        Clean();
    }

    IEnumerator Load(string scene, bool needLoadingUI)
    {
        Clean();
        if (needLoadingUI)
            UIManager.Instance.ShowLoadingShort();

        AsyncOperation op = SceneManager.LoadSceneAsync(scene);

        while (!op.isDone)
            yield return null;

        if (needLoadingUI)
            UIManager.Instance.HideLoadingShort();

        if (loadingGame)
        {
            loadingGame = false;
            UIManager.Instance.ShowPanel(UIPanelType.UIStartUpPanel);
        }

        // The callback runs once and is then cleared, so it must be assigned before the load
        // finishes.
        if (unityAction != null)
        {
            unityAction.Invoke();
            unityAction = null;
        }
    }

    void Clean()
    {
        Model.GetInstance = new Model();
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        // Caching.CleanCache deletes asset bundles cached on disk, so they must be fetched or
        // loaded again.
        Caching.CleanCache();
    }

}
