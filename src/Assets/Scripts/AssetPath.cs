using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

namespace Assets.Scripts
{
    /// <summary>
    /// Files the app ships under StreamingAssets, and the local copies it keeps under
    /// persistentDataPath. On Android StreamingAssets lie inside the apk, a jar:file:// URL that
    /// System.IO cannot open: a URL is read through UnityWebRequest.
    /// </summary>
    public static class AssetPath
    {
        public static byte[] GetFileBytes(string path)
        {
            var fullPath = GetStreamingAssetsPath(path);
            return IsUrl(fullPath) ? Download(fullPath) : File.ReadAllBytes(fullPath);
        }

        public static string GetFileText(string path)
        {
            var fullPath = GetStreamingAssetsPath(path);
            return IsUrl(fullPath) ? Encoding.UTF8.GetString(Download(fullPath)) : File.ReadAllText(fullPath);
        }

        public static string GetAndroidFilePath(string fileName)
        {
            return Path.Combine(Application.persistentDataPath, fileName);
        }

        public static void CopyAndroidFile(string fileName)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            var fullPath = GetStreamingAssetsPath(fileName);
            if (IsUrl(fullPath))
            {
                File.WriteAllBytes(GetAndroidFilePath(fileName), Download(fullPath));
            }
            else
            {
                File.Copy(fullPath, GetAndroidFilePath(fileName), true);
            }
        }

        private static string GetStreamingAssetsPath(string path)
        {
            return Path.Combine(Application.streamingAssetsPath, path);
        }

        private static bool IsUrl(string path)
        {
            return path.Contains("://");
        }

        private static byte[] Download(string url)
        {
            var request = UnityWebRequest.Get(url);
            request.SendWebRequest();
            while (!request.isDone)
            {
            }

            return request.downloadHandler.data;
        }
    }
}
