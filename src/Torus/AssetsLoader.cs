/*
 * Loads assets by path, checking AssetsBundleManager's bundles first and falling back to Resources
 * with the extension stripped. It offers a return value, a synchronous callback and a coroutine
 * callback. The Resources paths hand back default(T) when nothing is found. getInstance creates
 * the host GameObject on first use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Torus
{
    public class AssetsLoader : MonoBehaviour
    {
        private static AssetsLoader instance = null;

        private int m_TempIndex = 0;

        public AssetsLoader()
        {

        }

        /// <summary>
        /// Lazy singleton: the first call makes a GameObject named AssetsLoader and adds this
        /// component to it; later calls return that same component. Only this method sets instance.
        /// </summary>
        public static AssetsLoader getInstance()
        {
            if (instance == null)
            {
                Debug.Log("AssetsLoader instantiate");
                var obj = new GameObject("AssetsLoader");
                instance = obj.AddComponent<AssetsLoader>();
            }

            return instance;
        }

        void Awake()
        {

            m_TempIndex = 0;
        }

        // Start is called before the first frame update
        void Start()
        {

        }


        // Update is called once per frame
        void Update()
        {

        }


        //동기 실행부
        public T LoadAsset<T>(string path)
        {
            if (AssetsBundleManager.getInstance().BundleHasPath(path))
            {
                return AssetsBundleManager.getInstance().BundleGetAsset<T>(path);
            }

            // Cuts the path at its last dot, so "Crystal/item.asset" becomes "Crystal/item",
            // because Resources paths carry no extension. A path without a dot is used as is.
            m_TempIndex = path.LastIndexOf('.');

            object obj = Resources.Load(m_TempIndex == -1 ? path : path.Substring(0, m_TempIndex), typeof(T));

            // default(T) is null for reference types, so callers must handle a missing asset.
            return obj == null ? default(T) : (T)obj;
        }

        //콜백 동기 실행부
        public void LoadAsset<T>(string path, System.Action<T> outcallback)
        {
            if (AssetsBundleManager.getInstance().BundleHasPath(path))
            {
                
                var result = AssetsBundleManager.getInstance().BundleGetAsset<T>(path);

                // The callback runs before this method returns, in both branches.
                outcallback(result); 
            }
            else
            {

                m_TempIndex = path.LastIndexOf('.');

                object obj = Resources.Load(m_TempIndex == -1 ? path : path.Substring(0, m_TempIndex), typeof(T));

                if (obj != null)
                {
                    outcallback((T)obj);
                }
                else
                {
                    outcallback(default(T));
                }

            }

            
        }

        //콜백 비동기 코루틴 세팅부
        public void LoadAssetAsync<T>(string path, System.Action<T> outcallback)
        {
            // The coroutine runs on this component, so the callback fires on a later frame and
            // only while the AssetsLoader object stays active.
            StartCoroutine(Coroutine_LoadAssetAsync<T>(path, outcallback));
        }

        //비동기 코루틴 실행부
        IEnumerator Coroutine_LoadAssetAsync<T>(string path, System.Action<T> outcallback)
        {
            if (AssetsBundleManager.getInstance().BundleHasPath(path))
            {

                var bundleRequest = AssetsBundleManager.getInstance().BundleGetAssetAsync(path, typeof(T));

                yield return bundleRequest;

                object bundleResult = bundleRequest.asset;

                outcallback((T)bundleResult);
                yield break;
            }

            // m_TempIndex is read before the first yield, so loads started in between cannot
            // change it for this path.
            m_TempIndex = path.LastIndexOf('.');

            var request = Resources.LoadAsync(m_TempIndex == -1 ? path : path.Substring(0, m_TempIndex), typeof(T));

            yield return request;
            
            object tempobject = request.asset;

            if(tempobject != null)
            {
                outcallback((T)tempobject);
            }
            else
            {
                outcallback(default(T));
            }
        }
    }
}
