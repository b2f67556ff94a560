/*
 * Gives a path under StreamingAssets to one of two readers: UnityWebRequest when
 * streamingAssetsPath is a URL, System.IO otherwise. GetFileText decodes the URL route's bytes as
 * UTF-8. CopyAndroidFile uses either route to write the local copy at the path GetAndroidFilePath
 * returns.
 */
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
            if (!IsStreamingAssetsUrl())
            {
                return File.ReadAllBytes(GetStreamingAssetsPath(path));
            }

            var request = UnityWebRequest.Get(GetStreamingAssetsPath(path));
            request.SendWebRequest();
            // Spins on the calling thread until the request completes, so the method hands back
            // the whole file at once, like File.ReadAllBytes.
            while (!request.isDone)
            {
            }

            return request.downloadHandler.data;
        }

        public static string GetFileText(string path)
        {
            return IsStreamingAssetsUrl() ? Encoding.UTF8.GetString(GetFileBytes(path)) : File.ReadAllText(GetStreamingAssetsPath(path));
        }

        public static string GetAndroidFilePath(string fileName)
        {
            return Path.Combine(Application.persistentDataPath, fileName);
        }

        public static void CopyAndroidFile(string fileName)
        {
            // The folder has to exist before anything is written into it; CreateDirectory does
            // nothing when it is already there.
            Directory.CreateDirectory(Application.persistentDataPath);
            if (IsStreamingAssetsUrl())
            {
                File.WriteAllBytes(GetAndroidFilePath(fileName), GetFileBytes(fileName));
            }
            else
            {
                // Passing true overwrites an existing copy, so every call replaces the local file.
                File.Copy(GetStreamingAssetsPath(fileName), GetAndroidFilePath(fileName), true);
            }
        }

        private static string GetStreamingAssetsPath(string path)
        {
            return Path.Combine(Application.streamingAssetsPath, path);
        }

        private static bool IsStreamingAssetsUrl()
        {
            return Application.streamingAssetsPath.Contains("://");
        }
    }
}
