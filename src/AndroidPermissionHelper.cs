using Assets.Scripts;
using System;
using UnityEngine;

/// <summary>
/// Calls Android Java classes through Unity's bridge, so these methods work only on an Android
/// device.
/// </summary>
public static class AndroidPermissionHelper {

    public static int GetSDKLevel()
    {
        // SDK_INT is the API level of the running system.
        using (AndroidJavaClass version = new AndroidJavaClass("android.os.Build$VERSION"))
        {
            return version.GetStatic<int>("SDK_INT");
        }
    }

    public static bool IsAndroidMOrLater()
    {
        int level = GetSDKLevel();

        return level >= 23;// 23 is Android 6.
    }

    public static void OpenAppSettings()
    {
        using (AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            // The settings page is addressed by a package: URI built from this app's own package
            // name.
            string packageName = activity.Call<string>("getPackageName");

            using (AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri")) 
            using (AndroidJavaObject uriObj = uriClass.CallStatic<AndroidJavaObject>("fromParts", "package", packageName, null))
            using (AndroidJavaObject settingsIntentObject = new AndroidJavaObject("android.content.Intent", "android.settings.APPLICATION_DETAILS_SETTINGS", uriObj))
            {
                settingsIntentObject.Call<AndroidJavaObject>("addCategory", "android.intent.category.DEFAULT");
                settingsIntentObject.Call<AndroidJavaObject>("setFlags", 0x10000000);

                activity.Call("startActivity", settingsIntentObject);
            }
        }
    }

    /// <summary>
    /// нужно для выяснения есть ли у устройства камера. эти проверки надо сделать до запросов на доступ к камере
    /// </summary>
    /// <param name="feature"></param>
    /// <returns></returns>
    public static bool IsDeviceHaveFeature(AndroidFeature feature)
    {
        // A feature with no mapping gives an empty string, which is still passed to
        // hasSystemFeature.
        string androidFeatureConstant = GetAndroidFeatureConstant(feature);

        using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
        using (AndroidJavaObject obj_PackageManager = obj_Activity.Call<AndroidJavaObject>("getPackageManager"))
        {
            return obj_PackageManager.Call<bool>("hasSystemFeature", androidFeatureConstant);
        }

    }

    /// <summary>
    /// Files maps to two permissions, read and write. Unknown values give an empty array, which
    /// IsPermissionGranted counts as granted.
    /// </summary>
    public static string[] GetAndroidPermissionConstants(AndroidPermission androidPermission)
    {
        switch (androidPermission)
        {
            case AndroidPermission.Camera:
                return new string[] { "android.permission.CAMERA" };
            case AndroidPermission.Files:
                return new string[] { "android.permission.READ_EXTERNAL_STORAGE", "android.permission.WRITE_EXTERNAL_STORAGE" };
            default:
                return new string[0];
        }
    }

    /// <summary>
    /// получить название разрешения по имени, которое присланно от плагина
    /// </summary>
    /// <param name="permissionName"></param>
    /// <returns></returns>
    internal static AndroidPermission GetPermissionByName(string permissionName)
    {
        // Both storage names map to Files, so a result for read and a result for write fill the
        // same slot. Unknown names give NULL.
        switch (permissionName)
        {
            case "android.permission.CAMERA":
                return AndroidPermission.Camera;
            case "android.permission.READ_EXTERNAL_STORAGE":
                return AndroidPermission.Files;
            case "android.permission.WRITE_EXTERNAL_STORAGE":
                return AndroidPermission.Files;
            default:
                return AndroidPermission.NULL;
        }

    }

    /// <summary>
    /// нужно для выяснения есть ли у устройства камера. эти проверки надо сделать до запросов на доступ к камере
    /// </summary>
    /// <param name="androidFeature"></param>
    /// <returns></returns>
    private static string GetAndroidFeatureConstant(AndroidFeature androidFeature)
    {
        switch (androidFeature)
        {
            case AndroidFeature.Camera:
                return "android.hardware.camera";
        }

        return string.Empty;
    }

    /// <summary>
    /// Every mapped name must be granted; the first refusal returns false.
    /// </summary>
    internal static bool IsPermissionGranted(AndroidPermission permission)
    {
        // if Android version is less than M (23), so it doesn't have a permission system
        if (!IsAndroidMOrLater())
        {
            return true;
        }

        //получить коды разрешений, как строки
        string[] constAndroidPermissions = GetAndroidPermissionConstants(permission);

        // ПРоверить каждое по отдельности (например, для запись файлов надо 2 разрешения - чтение и запись или только чтение 
        foreach (string constAndroidPermission in constAndroidPermissions)
        {
            bool isPermissionGranted = AndroidPermissionsManager.IsPermissionGranted(constAndroidPermission);

            if (!isPermissionGranted)
            {
                return false;
            }
        }

        return true;
    }
}

//http://forum.unity3d.com/threads/androidjavaobject-call-cannot-find-method.76911/#post-1706845
//http://docs.unity3d.com/Manual/AndroidJavaObject.html
//http://stackoverflow.com/questions/33251243/programmatically-opening-android-application-settings-after-issuing-permissions/33252844#33252844
