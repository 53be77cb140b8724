using System;
using UnityEngine;

namespace Torus
{
    /// <summary>
    /// First stop of every AssetsLoader load: answers from the asset bundles that are loaded, by the
    /// path as AssetsLoader gives it. Nothing in the game loads a bundle, so every path falls
    /// through to Resources.
    /// </summary>
    public class AssetsBundleManager : MonoBehaviour
    {
        private static AssetsBundleManager instance = null;

        /// <summary>
        /// Creates a GameObject holding the manager on first call; later calls reuse it.
        /// </summary>
        public static AssetsBundleManager getInstance()
        {
            if (instance == null)
            {
                var obj = new GameObject("AssetsBundleManager");
                instance = obj.AddComponent<AssetsBundleManager>();
            }

            return instance;
        }

        public bool BundleHasPath(string path)
        {
            return FindBundle(path) != null;
        }

        /// <summary>
        /// Call only after BundleHasPath(path) returned true.
        /// </summary>
        public T BundleGetAsset<T>(string path)
        {
            return (T)(object)FindBundle(path).LoadAsset(path, typeof(T));
        }

        public AssetBundleRequest BundleGetAssetAsync(string path, Type type)
        {
            return FindBundle(path).LoadAssetAsync(path, type);
        }

        private AssetBundle FindBundle(string path)
        {
            foreach (AssetBundle bundle in AssetBundle.GetAllLoadedAssetBundles())
            {
                if (bundle.Contains(path))
                {
                    return bundle;
                }
            }
            return null;
        }
    }
}
