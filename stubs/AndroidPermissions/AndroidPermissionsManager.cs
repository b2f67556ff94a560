// Stand-in for the Android runtime permissions plug-in (AndroidPermissionsManager, AndroidPermissionCallback):
// answers come from the Android stand-in's granted set and the answers the host set.
using System;
using UnityEngine;

public class AndroidPermissionCallback
{
    public AndroidPermissionCallback(Action<string> onGrantedCallback, Action<string> onDeniedCallback, Action<string> onDeniedAndDontAskAgainCallback)
    {
        OnGranted = onGrantedCallback;
        OnDenied = onDeniedCallback;
        OnDeniedAndDontAskAgain = onDeniedAndDontAskAgainCallback;
    }

    public Action<string> OnGranted { get; }

    public Action<string> OnDenied { get; }

    public Action<string> OnDeniedAndDontAskAgain { get; }
}

public static class AndroidPermissionsManager
{
    public static bool IsPermissionGranted(string permissionName)
    {
        return AndroidDevice.GrantedPermissions.Contains(permissionName);
    }

    /// <summary>Each name gets one callback: granted ones at once, the others as the host answers (default Deny).</summary>
    public static void RequestPermission(string[] permissionNames, AndroidPermissionCallback callback)
    {
        foreach (string name in permissionNames)
        {
            PermissionAnswer answer;
            if (IsPermissionGranted(name))
            {
                answer = PermissionAnswer.Grant;
            }
            else if (!AndroidDevice.PermissionAnswers.TryGetValue(name, out answer))
            {
                answer = PermissionAnswer.Deny;
            }

            AndroidDevice.Record("permission " + name + " " + answer);
            switch (answer)
            {
                case PermissionAnswer.Grant:
                    AndroidDevice.GrantedPermissions.Add(name);
                    callback.OnGranted(name);
                    break;
                case PermissionAnswer.Deny:
                    callback.OnDenied(name);
                    break;
                default:
                    callback.OnDeniedAndDontAskAgain(name);
                    break;
            }
        }
    }
}
