using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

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
                loaded = assetBundle != null ? AssetBundlePool.Get(assetBundleName) : new LoadedAssetBundle(null);
            }

            if (DownloadComplete != null)
            {
                DownloadComplete(assetBundleName, loaded);
            }
            Destroy(this);
        }

        IEnumerator FetchIfMissing(string assetBundleName)
        {
            string path = PathConstant.CLIENT_ASSETBUNDLES_PATH + assetBundleName;
            if (FileManager.Exists(path) || string.IsNullOrEmpty(PathConstant.SERVER_DOWNLOAD_PATH))
            {
                yield break;
            }
            using (var request = UnityWebRequest.Get(PathConstant.SERVER_DOWNLOAD_PATH + DownloadingManager.SERVER_ASSETBUNDLES_DIR + assetBundleName))
            {
                yield return request.SendWebRequest();
                if (string.IsNullOrEmpty(request.error) && request.responseCode == 200)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    File.WriteAllBytes(path, request.downloadHandler.data);
                }
                else
                {
                    Debug.LogWarning("AssetBundle download error " + assetBundleName + ": " + (string.IsNullOrEmpty(request.error) ? "HTTP " + request.responseCode : request.error));
                }
            }
        }
    }
}
