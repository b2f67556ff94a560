using System.IO;
using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// Files the app ships under StreamingAssets, and the local copies it keeps under
    /// persistentDataPath.
    /// </summary>
    public static class AssetPath
    {
        public static byte[] GetFileBytes(string path)
        {
            return File.ReadAllBytes(GetStreamingAssetsPath(path));
        }

        public static string GetFileText(string path)
        {
            return File.ReadAllText(GetStreamingAssetsPath(path));
        }

        public static string GetAndroidFilePath(string fileName)
        {
            return Path.Combine(Application.persistentDataPath, fileName);
        }

        public static void CopyAndroidFile(string fileName)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.Copy(GetStreamingAssetsPath(fileName), GetAndroidFilePath(fileName), true);
        }

        private static string GetStreamingAssetsPath(string path)
        {
            return Path.Combine(Application.streamingAssetsPath, path);
        }
    }
}
