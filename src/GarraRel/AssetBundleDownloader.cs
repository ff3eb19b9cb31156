/*
 * Loads one bundle and its dependencies on this component's coroutine, downloading any file not
 * yet on the device. Each dependency not already pooled is fetched if its file is missing and
 * opened through AssetManager, which pools it; the main bundle then takes the same path unless it
 * is pooled already. A failed download is only logged by DownloadingManager.DownloadFile, after
 * which the open fails: for a dependency the load carries on, and only the main bundle's result
 * reaches the callback.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace GarraRel
{
    /// <summary>
    /// アセットバンドルを一つ読み込む。依存バンドルを先に読み込み、端末にファイルがなければ
    /// サーバー（SERVER_DOWNLOAD_PATH/assetbundles/）から取得して CLIENT_ASSETBUNDLES_PATH に保存してから開く。
    /// 完了すると AssetBundlePool に登録して DownloadComplete(バンドル名, LoadedAssetBundle) を呼び、自身を破棄する。
    /// 失敗時は m_AssetBundle が null の LoadedAssetBundle を渡す。
    /// </summary>
    public class AssetBundleDownloader : MonoBehaviour
    {
        public UnityAction<string, LoadedAssetBundle> DownloadComplete;

        public void Load(string assetBundleName, string[] dependencies)
        {
            StartCoroutine(LoadProcess(assetBundleName, dependencies));
        }

        IEnumerator LoadProcess(string assetBundleName, string[] dependencies)
        {
            if (dependencies != null)
            {
                foreach (var dependency in dependencies)
                {
                    if (AssetBundlePool.Get(dependency) == null)
                    {
                        yield return StartCoroutine(FetchIfMissing(dependency));
                        AssetManager.GetAssetBundleFromLocal(dependency);
                    }
                }
            }

            var loaded = AssetBundlePool.Get(assetBundleName);
            if (loaded == null)
            {
                yield return StartCoroutine(FetchIfMissing(assetBundleName));
                var assetBundle = AssetManager.GetAssetBundleFromLocal(assetBundleName);
                // After a successful open the pool holds the entry AssetManager just added, so
                // that pooled object is reported; a failed open yields a wrapper that never enters
                // the pool.
                loaded = assetBundle != null ? AssetBundlePool.Get(assetBundleName) : new LoadedAssetBundle(null);
            }

            if (DownloadComplete != null)
            {
                DownloadComplete(assetBundleName, loaded);
            }
            // Destroy(this) removes only this component; the GameObject it sits on stays.
            Destroy(this);
        }

        IEnumerator FetchIfMissing(string assetBundleName)
        {
            string path = PathConstant.CLIENT_ASSETBUNDLES_PATH + assetBundleName;
            if (!FileManager.Exists(path))
            {
                yield return DownloadingManager.DownloadFile(DownloadingManager.SERVER_ASSETBUNDLES_DIR + assetBundleName, path);
            }
        }
    }
}
