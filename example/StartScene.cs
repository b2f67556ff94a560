using System;
using System.IO;
using Assets.Scripts;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// `start`: the first scene. It holds the default settings and the loader, which puts the
    /// database in place and loads the next scene; one frame runs them.
    /// </summary>
    public static class StartScene
    {
        private static readonly string[] Keys = { "RamkaToggle", "ReliefToggle", "ScaleValue" };

        public static void Build()
        {
            Host.Clear();
            new GameObject("InitPlayerPrefs").AddComponent<InitPlayerPrefs>();
            new GameObject("Loader").AddComponent<LoadingSceneController>();
        }

        public static void Run(string[] args)
        {
            var saved = Array.ConvertAll(Keys, PlayerPrefs.HasKey);
            Build();
            Host.Frame();
            for (int i = 0; i < Keys.Length; i++)
            {
                var value = Keys[i] == "ScaleValue"
                    ? PlayerPrefs.GetFloat(Keys[i]).ToString(System.Globalization.CultureInfo.InvariantCulture)
                    : PlayerPrefs.GetInt(Keys[i]).ToString();
                Console.WriteLine("Setting " + Keys[i] + " = " + value + (saved[i] ? " (kept)" : " (default written)"));
            }

            var db = AssetPath.GetAndroidFilePath("mscdb_v1_0_6.bytes");
            Console.WriteLine("Database: " + db + (File.Exists(db) ? " (" + new FileInfo(db).Length + " bytes)" : " (missing)"));
        }
    }
}
