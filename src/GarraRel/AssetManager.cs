/*
 * Opens downloaded bundles from CLIENT_ASSETBUNDLES_PATH by name and loads assets from them, with
 * AssetBundlePool as the cache between calls. Every lookup goes through GetAssetBundleFromLocal,
 * which tries the pool first, then the file, and adds a newly opened bundle to the pool. A blank
 * name, a missing file or a failed open gives null, and the asset getters then return null too.
 * UnloadAssetbundle and DisposeAllAssetBundle take bundles back out of the pool and unload them.
 */
using UnityEngine;

namespace GarraRel
{
    /// <summary>
    /// ダウンロード済み（PathConstant.CLIENT_ASSETBUNDLES_PATH）のアセットバンドルからアセットを取り出す。
    /// 一度開いたバンドルは AssetBundlePool にキャッシュする。
    /// </summary>
    public static class AssetManager
    {
        public static AssetBundle GetAssetBundleFromLocal(string assetBundleName)
        {
            if (string.IsNullOrEmpty(assetBundleName))
            {
                return null;
            }
            var loaded = AssetBundlePool.Get(assetBundleName);
            if (loaded != null)
            {
                return loaded.m_AssetBundle;
            }

            string path = PathConstant.CLIENT_ASSETBUNDLES_PATH + assetBundleName;
            if (!FileManager.Exists(path))
            {
                Debug.LogWarning("AssetBundle not found: " + path);
                return null;
            }
            var assetBundle = AssetBundle.LoadFromFile(path);
            if (assetBundle == null)
            {
                return null;
            }
            return AssetBundlePool.Add(assetBundleName, assetBundle).m_AssetBundle;
        }

        public static T GetAssetFromLocal<T>(string assetBundleName, string assetName) where T : Object
        {
            var assetBundle = GetAssetBundleFromLocal(assetBundleName);
            if (assetBundle == null || string.IsNullOrEmpty(assetName))
            {
                return null;
            }
            return assetBundle.LoadAsset<T>(assetName);
        }

        public static T[] GetAssetsFromLocal<T>(string assetBundleName) where T : Object
        {
            var assetBundle = GetAssetBundleFromLocal(assetBundleName);
            if (assetBundle == null)
            {
                return null;
            }
            return assetBundle.LoadAllAssets<T>();
        }

        /// <summary>
        /// 保持数を一つ減らし、誰も保持しなくなったらバンドルを破棄する
        /// </summary>
        public static void UnloadAssetbundle(string assetBundleName, bool unloadAllLoadedObjects)
        {
            var loaded = AssetBundlePool.Get(assetBundleName);
            if (loaded == null)
            {
                return;
            }
            // Example: a count of 1 drops to 0 and the bundle is removed and unloaded; a count of
            // 2 drops to 1 and the bundle stays pooled.
            loaded.ReferencedCount--;
            if (loaded.ReferencedCount <= 0)
            {
                AssetBundlePool.Remove(assetBundleName, unloadAllLoadedObjects);
            }
        }

        /// <summary>
        /// すべてのアセットバンドルを破棄する（再起動時）
        /// </summary>
        public static void DisposeAllAssetBundle()
        {
            // false unloads every bundle but leaves assets already loaded from them in memory.
            AssetBundlePool.Clear(false);
        }
    }
}
