/*
 * Gates entry to the auto-detect scene behind camera and storage permissions. OpenAutoDetectScene
 * records the scene to return to, then loads PreRotateScreenScene at once if both are granted, or
 * requests all permission strings together and collects the answers in two nullable result fields.
 * Once both are known, a permanent refusal shows a warning, while a double grant sets a flag that
 * Update acts on next frame. Update also clears IsWarningActivated half a second after the warning
 * closes.
 */
using Assets.Scripts;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Vuforia;
using System;
using System.Collections.Generic;

public class AutoDetectLoadController : MonoBehaviour
{
    public Text   WarningTextEl;
    public GameObject AutoDetectWarning;
    public RectTransform CloseIcon;

    /// <summary>
    /// Set when the warning appears and cleared by Update only 500 ms after CloseWarning, so it
    /// stays true briefly after closing.
    /// </summary>
    public bool IsWarningActivated;
    /// <summary>
    /// Time the warning was last closed; null while the warning is shown or once the 500 ms delay
    /// has passed.
    /// </summary>
    private DateTime? _warningDeActivatedTime;
    /// <summary>
    /// Set from the permission callback so the scene load runs in the next Update instead of inside
    /// the callback.
    /// </summary>
    private bool _isNeedLoadAutoDetectScene;

    // new permission logic
    private PermissionState? cameraPermissionResult = null;
    /// <summary>
    /// Null means no answer yet for that group; both fields are reset before each request so
    /// answers from an earlier request do not count.
    /// </summary>
    private PermissionState? filesPermissionResult = null;

    /// <summary>
    /// Scene to return to, handed on through DataTransferer.BackScene when the auto-detect scene
    /// loads; defaults to FirstScene.
    /// </summary>
    private Scenes _backScene = Scenes.FirstScene; 


    // Use this for initialization
    void Start()
    {
        // Hides the warning at startup, which also starts the 500 ms timer that clears
        // IsWarningActivated.
        CloseWarning();
    }

    public void OpenAutoDetectScene(Scenes backScene) // из AutoDetectPanel
    {
        _backScene = backScene;

        OpenAutoDetectSceneForAndroid();
    }

    private void OpenAutoDetectSceneForAndroid()
    {
        // IsPermissionGranted returns true below Android 6.0, so older devices skip the request
        // and load directly.
        bool hasCameraPermission = AndroidPermissionHelper.IsPermissionGranted(AndroidPermission.Camera); 
        bool hasFilesPermission  = AndroidPermissionHelper.IsPermissionGranted(AndroidPermission.Files);

        // Если уже есть все разрешения, то загружаем сцену и выходим
        if (hasCameraPermission && hasFilesPermission)
        {
            LoadAutoDetectScene();

            return;
        }

        RequestAndroidPermissions();
    }

    /// <summary>
    ///  запросить разрешения для Андруоид
    /// </summary>
    private void RequestAndroidPermissions()
    {
        string[] cameraPermissionNames = AndroidPermissionHelper.GetAndroidPermissionConstants(AndroidPermission.Camera);
        string[] filesPermissionNames  = AndroidPermissionHelper.GetAndroidPermissionConstants(AndroidPermission.Files);

        // Camera and files strings are merged so one request covers all three permissions.
        List<string> allNamesList = new List<string>();
        allNamesList.AddRange(cameraPermissionNames);
        allNamesList.AddRange(filesPermissionNames);

        // Result checks
        cameraPermissionResult = null;
        filesPermissionResult = null;

        // Each callback tags the single permission name it receives with Accepted, NotAccepted or
        // NotPossible before passing it on.
        AndroidPermissionsManager.RequestPermission(allNamesList.ToArray(), new AndroidPermissionCallback(
            grantedPermission => { OnAndroidPermissionResult(grantedPermission, PermissionState.Accepted); },
            deniedPermission => { OnAndroidPermissionResult(deniedPermission, PermissionState.NotAccepted); },
            deniedPermissionAndDontAskAgain => { OnAndroidPermissionResult(deniedPermissionAndDontAskAgain, PermissionState.NotPossible); }));
    }

    /// <summary>
    /// новая реализация
    /// принимая результат выполнения запросов доступа к ресурсам
    /// </summary>
    /// <param name="permissionName"></param>
    /// <param name="permissionState"></param>
    private void OnAndroidPermissionResult(string permissionName, PermissionState permissionState)
    {
        // READ and WRITE storage both map to Files, so a later storage answer overwrites the
        // earlier one; unknown names map to NULL, change neither field, yet still run the checks
        // below.
        AndroidPermission permission = AndroidPermissionHelper.GetPermissionByName(permissionName);

        if (permission == AndroidPermission.Camera)
        {
            cameraPermissionResult = permissionState;
        }

        if (permission == AndroidPermission.Files)
        {
            filesPermissionResult = permissionState;
        }

        if (cameraPermissionResult == null || filesPermissionResult == null)
        {
            return; // result есть не по обоим разрешениям - выходим
        }

        // A permanent refusal on either group wins over any grant, and the warning text names
        // which groups were refused.
        if (cameraPermissionResult == PermissionState.NotPossible || filesPermissionResult == PermissionState.NotPossible)
        {
            ActivateWarning(cameraPermissionResult == PermissionState.NotPossible, filesPermissionResult == PermissionState.NotPossible);

            return; // есил хоть одно отклонено - показать предупреждение и выходим
        }

        // A plain denial with no permanent refusal falls through with no action, e.g. camera
        // Accepted and files NotAccepted, so the user can start the request again.
        if (cameraPermissionResult == PermissionState.Accepted && filesPermissionResult == PermissionState.Accepted)
        {
            LoadAutoDetectSceneInUpdate();

            return; // оба разрешения получены - загружаем сцену и выходим
        }
    }

    ////http://answers.unity3d.com/questions/1073616/parent-pivot-affects-childrens-position.html
    internal void UpdateOrientation(ScreenOrientation currentScreenOrientation)
    {
        // In landscape the close icon is placed by its top-left corner shifted 20 units right;
        // otherwise by its bottom-right corner shifted 20 units up.
        switch (currentScreenOrientation)
        {
            case ScreenOrientation.LandscapeLeft:
            case ScreenOrientation.LandscapeRight:

                CloseIcon.pivot = new Vector2(0f, 1f);
                CloseIcon.anchoredPosition = new Vector2(20f, 0f);

                break;
            default:

                CloseIcon.pivot = new Vector2(1f, 0f);
                CloseIcon.anchoredPosition = new Vector2(0f, 20f);

                break;
        }
    }

    private void OpenAutoDetectSceneForIOS()
    {
        // The callback method is named as a string, so renaming IOSCameraPermissionCallback
        // requires changing this argument as well.
        iOSCameraPermission.VerifyPermission(gameObject.name, "IOSCameraPermissionCallback");
    }

    /// <summary>
    /// для IOS
    /// </summary>
    /// <param name="permissionWasGranted"></param>
    private void IOSCameraPermissionCallback(string permissionWasGranted)
    {
        // Only the exact string "true" counts as granted; any other value shows the camera-only
        // warning.
        if (permissionWasGranted == "true")
        {
            LoadAutoDetectScene();
        }
        else
        {
            ActivateWarning(true, false);
        }
    }

    public void CloseWarning()
    {
        AutoDetectWarning.gameObject.SetActive(false);

        // Both flags false makes InitWarningText set the text to empty.
        InitWarningText(false, false);

        // Starts the 500 ms countdown in Update after which IsWarningActivated becomes false.
        _warningDeActivatedTime = DateTime.Now;
    }

    public void OpenAppSettings()
    {
        CloseWarning();

        AndroidPermissionHelper.OpenAppSettings();
    }

    /// <summary>
    /// отображение сообщения о невозможности выполнить проверку из-за ограничения доступа к запрошенным из кода ресурсам
    /// </summary>
    private void ActivateWarning(bool isCameraWarning, bool isFilesWarning)
    {
        InitWarningText(isCameraWarning, isFilesWarning);

        AutoDetectWarning.gameObject.SetActive(true);

        // Cancels any pending countdown so IsWarningActivated stays true while the warning is
        // visible.
        _warningDeActivatedTime = null;

        IsWarningActivated = true;
    }

    private void InitWarningText(bool isCameraWarning, bool isFilesWarning)
    {
        // The both-groups message is checked first, then camera only, then files only, and
        // otherwise the text is emptied.
        if (isCameraWarning && isFilesWarning)
        {
            WarningTextEl.text = StringResourcesHelper.GetResource(Assets.Resources.StringResources.StringResources.NotAccesToCameraAndFiles);

            return;
        }

        if (isCameraWarning)
        {
            WarningTextEl.text = StringResourcesHelper.GetResource(Assets.Resources.StringResources.StringResources.NotAccesToCamera);

            return;
        }

        if (isFilesWarning)
        {
            WarningTextEl.text = StringResourcesHelper.GetResource(Assets.Resources.StringResources.StringResources.NotAccesToFiles);

            return;
        }

        WarningTextEl.text = string.Empty;
    }

    private void LoadAutoDetectScene()
    {
        // Vuforia is initialized only if it has not been already, before the scene changes.
        if (!VuforiaRuntime.Instance.HasInitialized)
        {
            VuforiaRuntime.Instance.InitVuforia();
        }

        // Hands the back scene to the next scene through the shared DataTransferer before loading
        // it.
        DataTransferer.BackScene = _backScene;

        SceneManager.LoadScene("PreRotateScreenScene");
    }

    private void LoadAutoDetectSceneInUpdate()
    {
        _isNeedLoadAutoDetectScene = true;
    }

    public void Update()
    {
        if (_isNeedLoadAutoDetectScene)
        {
            // The flag is cleared before loading so each request triggers only one load.
            _isNeedLoadAutoDetectScene = false;

            LoadAutoDetectScene();
        }

        if (_warningDeActivatedTime.HasValue)
        {
            if ((DateTime.Now - _warningDeActivatedTime.Value).TotalMilliseconds > 500)
            {
                _warningDeActivatedTime = null;

                IsWarningActivated = false;
            }
        }
    }
} 
