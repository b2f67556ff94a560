// Stand-in for UnityEngine's device and app services: Screen, Application, SystemInfo, SleepTimeout,
// PlayerPrefs (kept in a file), Debug, Handheld, WWW.EscapeURL; the host sets and reads the values.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum ScreenOrientation
    {
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        Landscape = 3,
        LandscapeRight = 4,
        AutoRotation = 5
    }

    public enum RuntimePlatform
    {
        WindowsEditor = 7,
        Android = 11
    }

    public enum SystemLanguage
    {
        English = 10,
        Russian = 30,
        Unknown = 42
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        /// <summary>
        /// These are settable here so the host can choose a screen size, whereas Unity's
        /// Screen.width and Screen.height are read-only.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        private static ScreenOrientation _requested = ScreenOrientation.Portrait;
        private static ScreenOrientation _actual = ScreenOrientation.Portrait;

        /// <summary>
        /// Reads the orientation the screen has: a fixed one as set, or under AutoRotation the
        /// Input.deviceOrientation the host gives, when autorotation to it is allowed.
        /// </summary>
        public static ScreenOrientation orientation
        {
            get
            {
                if (_requested == ScreenOrientation.AutoRotation)
                {
                    switch (Input.deviceOrientation)
                    {
                        case DeviceOrientation.Portrait when autorotateToPortrait:
                            _actual = ScreenOrientation.Portrait;
                            break;
                        case DeviceOrientation.PortraitUpsideDown when autorotateToPortraitUpsideDown:
                            _actual = ScreenOrientation.PortraitUpsideDown;
                            break;
                        case DeviceOrientation.LandscapeLeft when autorotateToLandscapeLeft:
                            _actual = ScreenOrientation.LandscapeLeft;
                            break;
                        case DeviceOrientation.LandscapeRight when autorotateToLandscapeRight:
                            _actual = ScreenOrientation.LandscapeRight;
                            break;
                    }
                }
                return _actual;
            }
            set
            {
                _requested = value;
                if (value != ScreenOrientation.AutoRotation)
                {
                    _actual = value;
                }
            }
        }

        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; } = true;
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class Application
    {
        public static readonly List<string> OpenedUrls = new List<string>();

        /// <summary>
        /// The host sets platform, systemLanguage and both paths here, whereas in Unity all four
        /// are read-only.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.Russian;
        public static string persistentDataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "persistent");
        public static string streamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        /// <summary>
        /// Only records and prints the URL, whereas Unity hands it to the operating system to open.
        /// </summary>
        public static void OpenURL(string url)
        {
            OpenedUrls.Add(url);
            Console.WriteLine("Open URL: " + url);
        }
    }

    public static class SystemInfo
    {
        public static readonly HashSet<TextureFormat> SupportedTextureFormats = new HashSet<TextureFormat>();

        /// <summary>
        /// Answers only from the set the host fills, which starts empty, so every format reads as
        /// unsupported until the host adds it; Unity asks the device's graphics driver.
        /// </summary>
        public static bool SupportsTextureFormat(TextureFormat format)
        {
            return SupportedTextureFormats.Contains(format);
        }
    }

    /// <summary>
    /// Kept in Application.persistentDataPath/playerprefs.txt, written on each Set and read again when
    /// the path changes, so values survive a restart.
    /// </summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> Values = new Dictionary<string, object>();
        private static string _loadedFrom;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); }
        }

        private static Dictionary<string, object> Prefs
        {
            get
            {
                if (_loadedFrom != FilePath)
                {
                    _loadedFrom = FilePath;
                    Values.Clear();
                    foreach (var line in File.Exists(FilePath) ? File.ReadAllLines(FilePath) : new string[0])
                    {
                        var parts = line.Split('\t');
                        Values[parts[1]] = parts[0] == "int"
                            ? int.Parse(parts[2], CultureInfo.InvariantCulture)
                            : (object)float.Parse(parts[2], CultureInfo.InvariantCulture);
                    }
                }
                return Values;
            }
        }

        private static void Set(string key, object value)
        {
            Prefs[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Values.Select(p => (p.Value is int ? "int" : "float") + "\t" + p.Key + "\t" +
                                                            Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
        }

        public static bool HasKey(string key)
        {
            return Prefs.ContainsKey(key);
        }

        /// <summary>0 when the key is missing or holds a float.</summary>
        public static int GetInt(string key)
        {
            return Prefs.TryGetValue(key, out var v) && v is int i ? i : 0;
        }

        public static float GetFloat(string key)
        {
            return Prefs.TryGetValue(key, out var v) && v is float f ? f : 0;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Handheld
    {
        /// <summary>
        /// Only prints a line, whereas Unity makes the device vibrate.
        /// </summary>
        public static void Vibrate()
        {
            Console.WriteLine("Vibrate");
        }
    }

    public static class WWW
    {
        private const string Forbidden = "@&;:<>=?\"'/\\!#%+$,{}|^[]`";

        /// <summary>
        /// Form-URL-encodes as Unity did: UTF-8, a space becomes '+', other reserved and non-ASCII bytes
        /// become %xx in lower-case hex.
        /// </summary>
        public static string EscapeURL(string s)
        {
            var sb = new StringBuilder();
            foreach (var b in Encoding.UTF8.GetBytes(s))
            {
                if (b == ' ')
                {
                    sb.Append('+');
                }
                else if (b < 32 || b > 126 || Forbidden.IndexOf((char)b) >= 0)
                {
                    sb.Append('%').Append(b.ToString("x2"));
                }
                else
                {
                    sb.Append((char)b);
                }
            }
            return sb.ToString();
        }
    }
}
