// Stand-in for Unity's DownloadHandler: holds the body of a UnityWebRequest's answer as text.
namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; }
    }
}
