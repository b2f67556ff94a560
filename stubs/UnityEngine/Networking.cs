// Stand-in for Unity's UnityWebRequest (UnityEngine.Networking): a GET of a file:// URL, read from disk
// at once, as the player reads the StreamingAssets inside the apk.
using System;
using System.IO;

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        private readonly string _url;

        private UnityWebRequest(string url)
        {
            _url = url;
        }

        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public bool isDone { get; private set; }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri);
        }

        /// <summary>Reads the file; with no such file the data stays null.</summary>
        public void SendWebRequest()
        {
            var uri = new Uri(_url);
            if (uri.IsFile && File.Exists(uri.LocalPath))
            {
                downloadHandler.data = File.ReadAllBytes(uri.LocalPath);
            }

            isDone = true;
        }
    }

    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
    }
}
