// Stand-in for UnityEngine.SceneManagement: SceneManager records the scenes loaded (LoadedScenes) and
// prints each load; the host builds the scene's objects itself.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static readonly List<string> LoadedScenes = new List<string>();

        public static void LoadScene(string sceneName)
        {
            LoadedScenes.Add(sceneName);
            Console.WriteLine("Scene loaded: " + sceneName);
        }

        public static bool UnloadScene(string sceneName)
        {
            return true;
        }

        /// <summary>The scene loaded last (empty name before any).</summary>
        public static Scene GetActiveScene()
        {
            return new Scene { name = LoadedScenes.Count > 0 ? LoadedScenes[LoadedScenes.Count - 1] : "" };
        }
    }
}
