using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Holds the game clock, taken from the server's time; created in the logo scene and kept across
/// scene loads. MainSystem ticks mCurrentTime each second.
/// </summary>
public class TorusTimeManager : MonoBehaviour
{
    public static TorusTimeManager instance = null;

    public DateTime mCurrentTime;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            DestroyImmediate(this.gameObject);
        }
    }

    /// <summary>
    /// One attempt; onResult gets the answered request ({"time":"yyyy-MM-dd HH:mm:ss"}), a failure
    /// is dropped.
    /// </summary>
    public IEnumerator GetCurrentTimeFromServer(Action<UnityWebRequest> onResult)
    {
        string url = "http://game-server.example/time";
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            yield return www.SendWebRequest();
            if (www.isHttpError || www.isNetworkError)
            {
                Debug.Log(www.error);
                yield break;
            }
            onResult(www);
        }
    }

    /// <summary>
    /// Retries at once as the logo scene's other checks do; after five failed attempts onFailed
    /// is called.
    /// </summary>
    public IEnumerator GetCurrentTimeFromServer_Retry(Action<UnityWebRequest> onResult, Action onFailed, int retryCount)
    {
        if (retryCount >= 5)
        {
            onFailed();
            yield break;
        }
        string url = "http://game-server.example/time";
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            yield return www.SendWebRequest();
            if (www.isHttpError || www.isNetworkError)
            {
                www.Dispose();
                yield return GetCurrentTimeFromServer_Retry(onResult, onFailed, retryCount + 1);
                yield break;
            }
            onResult(www);
        }
    }
}
