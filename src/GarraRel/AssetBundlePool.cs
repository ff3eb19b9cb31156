/*
 * Holds the bundles opened so far under their names, in one static dictionary shared by
 * AssetManager, AssetBundleDownloader and DownloadingManager, so a bundle is opened once and found
 * again by name. Get prunes entries whose bundle is gone; Remove and Clear take entries out and
 * unload their bundles.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GarraRel
{
    /// <summary>
    /// 読み込み済みアセットバンドルのキャッシュ（バンドル名 → LoadedAssetBundle）
    /// </summary>
    public static class AssetBundlePool
    {
        static Dictionary<string, LoadedAssetBundle> pool = new Dictionary<string, LoadedAssetBundle>();

        public static LoadedAssetBundle Get(string assetBundleName)
        {
            LoadedAssetBundle loaded;
            if (!pool.TryGetValue(assetBundleName, out loaded))
            {
                return null;
            }
            // Unload済み（破棄されたバンドル）はキャッシュから外す
            if (loaded.m_AssetBundle == null)
            {
                pool.Remove(assetBundleName);
                return null;
            }
            return loaded;
        }

        public static LoadedAssetBundle Add(string assetBundleName, AssetBundle assetBundle)
        {
            var loaded = new LoadedAssetBundle(assetBundle);
            pool[assetBundleName] = loaded;
            return loaded;
        }

        public static void Remove(string assetBundleName, bool unloadAllLoadedObjects)
        {
            LoadedAssetBundle loaded;
            if (pool.TryGetValue(assetBundleName, out loaded))
            {
                pool.Remove(assetBundleName);
                if (loaded.m_AssetBundle != null)
                {
                    loaded.m_AssetBundle.Unload(unloadAllLoadedObjects);
                }
            }
        }

        public static void Clear(bool unloadAllLoadedObjects)
        {
            // The keys are copied first because Remove changes the dictionary, which a foreach
            // over pool.Keys would not allow.
            foreach (var name in new List<string>(pool.Keys))
            {
                Remove(name, unloadAllLoadedObjects);
            }
        }
    }
}
