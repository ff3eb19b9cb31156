/*
 * Pairs a loaded AssetBundle with a reference count that starts at 1, because whoever constructs
 * it is its first holder.
 */
using UnityEngine;

namespace GarraRel
{
    /// <summary>
    /// 読み込み済みのアセットバンドルと、それを保持している数
    /// </summary>
    public class LoadedAssetBundle
    {
        public AssetBundle m_AssetBundle;
        public int ReferencedCount;

        public LoadedAssetBundle(AssetBundle assetBundle)
        {
            m_AssetBundle = assetBundle;
            ReferencedCount = 1;
        }
    }
}
