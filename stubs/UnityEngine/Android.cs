// Stand-in for UnityEngine's Java bridge (AndroidJavaObject, AndroidJavaClass) over a plain Android
// device, AndroidDevice (not Unity API), that the host sets up and whose calls it reads.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum PermissionAnswer
    {
        Grant,
        Deny,
        DenyAndDontAskAgain
    }

    public static class AndroidDevice
    {
        public static int SdkLevel = 28;
        public static string PackageName = "org.example.app";
        public static HashSet<string> Features = new HashSet<string> { "android.hardware.camera" };
        public static HashSet<string> GrantedPermissions = new HashSet<string>();
        public static Dictionary<string, PermissionAnswer> PermissionAnswers = new Dictionary<string, PermissionAnswer>();

        /// <summary>Every static call, intent and started activity, in order.</summary>
        public static List<string> Calls = new List<string>();

        public static void Record(string call)
        {
            Calls.Add(call);
            Console.WriteLine("Android: " + call);
        }
    }

    /// <summary>
    /// Knows the few Java members the app uses (Build.VERSION.SDK_INT, UnityPlayer.currentActivity,
    /// getPackageName, getPackageManager/hasSystemFeature, Uri.fromParts, Intent, startActivity);
    /// any other call is recorded and printed and gives the default value.
    /// </summary>
    public class AndroidJavaObject : IDisposable
    {
        private readonly string _className;
        private readonly object[] _args;
        private readonly List<string> _categories = new List<string>();
        private int _flags;
        private string _text;

        public AndroidJavaObject(string className, params object[] args)
        {
            _className = className;
            _args = args ?? new object[0];
        }

        /// <summary>
        /// Releases nothing here, whereas Unity's Dispose frees the underlying Java reference.
        /// </summary>
        public void Dispose()
        {
        }

        public override string ToString()
        {
            if (_text != null)
            {
                return _text;
            }
            if (_className == "android.content.Intent")
            {
                return "Intent(action=" + Arg(0) + ", data=" + Arg(1) + ", category=" + string.Join(" ", _categories) +
                       ", flags=0x" + _flags.ToString("x8") + ")";
            }
            return _className;
        }

        private string Arg(int i)
        {
            return i < _args.Length ? _args[i]?.ToString() ?? "null" : "";
        }

        private static string Show(object o)
        {
            return o == null ? "null" : o is string s ? "\"" + s + "\"" : o.ToString();
        }

        private static T As<T>(object value)
        {
            return value is T t ? t : default(T);
        }

        private T Unknown<T>(string member, object[] args)
        {
            AndroidDevice.Record(_className + "." + member + "(" + string.Join(", ", (args ?? new object[0]).Select(Show)) + ")");
            return default(T);
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            if (_className == "android.os.Build$VERSION" && fieldName == "SDK_INT")
            {
                return As<FieldType>(AndroidDevice.SdkLevel);
            }
            if (_className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
            {
                return As<FieldType>(new AndroidJavaObject("android.app.Activity"));
            }
            return Unknown<FieldType>(fieldName, null);
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            switch (_className + "." + methodName)
            {
                case "android.app.Activity.getPackageName":
                    return As<ReturnType>(AndroidDevice.PackageName);
                case "android.app.Activity.getPackageManager":
                    return As<ReturnType>(new AndroidJavaObject("android.content.pm.PackageManager"));
                case "android.content.pm.PackageManager.hasSystemFeature":
                    return As<ReturnType>(AndroidDevice.Features.Contains((string)args[0]));
                case "android.content.Intent.addCategory":
                    _categories.Add((string)args[0]);
                    return As<ReturnType>(this);
                case "android.content.Intent.setFlags":
                    _flags = (int)args[0];
                    return As<ReturnType>(this);
                case "android.app.Activity.startActivity":
                    AndroidDevice.Record("startActivity " + args[0]);
                    return default(ReturnType);
            }
            // An unmatched member is recorded and gives the default value here, whereas Unity
            // throws an AndroidJavaException when the Java side has no such member.
            return Unknown<ReturnType>(methodName, args);
        }

        public void Call(string methodName, params object[] args)
        {
            Call<object>(methodName, args);
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            if (_className == "android.net.Uri" && methodName == "fromParts")
            {
                var uri = new AndroidJavaObject("android.net.Uri");
                uri._text = args[0] + ":" + args[1] + (args[2] == null ? "" : "#" + args[2]);
                return As<ReturnType>(uri);
            }
            return Unknown<ReturnType>(methodName, args);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            CallStatic<object>(methodName, args);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
