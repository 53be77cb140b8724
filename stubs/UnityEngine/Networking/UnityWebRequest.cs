// Stand-in for Unity's UnityWebRequest: real HTTP through HttpClient, started by SendWebRequest and finished in
// the background. Requests to the game's server hosts (game-server.example, game-api.example) go to the base URL
// in the setting GAME_SERVER_URL, path and query kept; with no setting, no answer, a non-loopback target or any
// other host, the request fails as a network error, so no run reaches an outside address.
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient sClient = new HttpClient(new SocketsHttpHandler { UseProxy = false });

        readonly string mUrl;
        readonly WWWForm mForm;
        readonly CancellationTokenSource mCancel = new CancellationTokenSource();
        Task mTask;

        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public string error { get; private set; }
        internal bool isDone => mTask != null && mTask.IsCompleted;

        UnityWebRequest(string url, WWWForm form)
        {
            mUrl = url;
            mForm = form;
        }

        public static UnityWebRequest Get(string url) => new UnityWebRequest(url, null);

        public static UnityWebRequest Post(string url, WWWForm form) => new UnityWebRequest(url, form);

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            mTask = Run();
            return new UnityWebRequestAsyncOperation(this);
        }

        async Task Run()
        {
            try
            {
                Uri target = Redirect(new Uri(mUrl));
                if (target == null)
                {
                    isNetworkError = true;
                    error = "Cannot resolve destination host";
                    return;
                }
                HttpRequestMessage request = new HttpRequestMessage(mForm == null ? HttpMethod.Get : HttpMethod.Post, target);
                if (mForm != null) request.Content = new FormUrlEncodedContent(mForm.mFields);
                using (HttpResponseMessage response = await sClient.SendAsync(request, mCancel.Token))
                {
                    downloadHandler.text = await response.Content.ReadAsStringAsync(mCancel.Token);
                    if ((int)response.StatusCode >= 400)
                    {
                        isHttpError = true;
                        error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception)
            {
                isNetworkError = true;
                error = "Cannot connect to destination host";
            }
        }

        static Uri Redirect(Uri url)
        {
            string baseUrl = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            if ((url.Host != "game-server.example" && url.Host != "game-api.example") || string.IsNullOrEmpty(baseUrl)) return null;
            Uri target;
            if (!Uri.TryCreate(baseUrl.TrimEnd('/') + url.PathAndQuery, UriKind.Absolute, out target) || !target.IsLoopback) return null;
            return target;
        }

        public void Dispose()
        {
            mCancel.Cancel();
        }
    }
}
