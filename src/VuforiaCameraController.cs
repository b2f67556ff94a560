/*
 * Restarts the Vuforia camera once Vuforia reports it has started, and again each time the
 * application resumes. The restart registers the platform's pixel format, enables continuous
 * autofocus where supported, and asks the linked SignCheck script to refresh its flash.
 */
using Vuforia;
using UnityEngine;
using Assets.Scenes.SignCheck.Scripts;

public class VuforiaCameraController : MonoBehaviour
{
    private bool mVuforiaStarted = false;

    public SignCheck SignCheckScript;

    private void Start()
    {
        VuforiaARController vuforia = VuforiaARController.Instance;
        if (vuforia != null)
        {
            vuforia.RegisterVuforiaStartedCallback(StartAfterVuforia);
        }
    }

    private void StartAfterVuforia()
    {
        this.mVuforiaStarted = true;
        this.InitCamera();
    }

    private void OnApplicationPause(bool pause)
    {
        // A resume before Vuforia has started does nothing, because the start callback will set
        // the camera up.
        if (!pause && this.mVuforiaStarted)
        {
            this.InitCamera();
        }
    }

    private void InitCamera()
    {
        // Stopping and deinitialising first lets this sequence run on a camera that is already
        // running. The format matches the one that VuforiaToMat requests.
        CameraDevice.Instance.Stop();
        CameraDevice.Instance.Deinit();

        var format = (Application.platform == RuntimePlatform.WindowsEditor)
                         ? Image.PIXEL_FORMAT.RGBA8888
                         : Image.PIXEL_FORMAT.RGB888;

        CameraDevice.Instance.Init(CameraDevice.CameraDirection.CAMERA_DEFAULT);
        // The format is disabled and then enabled again, which re-registers it for the freshly
        // initialised camera.
        CameraDevice.Instance.SetFrameFormat(format, false);
        CameraDevice.Instance.SetFrameFormat(format, true);
        CameraDevice.Instance.Start();

        SetAutofocus();

        if (SignCheckScript != null)
        {
            this.SignCheckScript.UpdateFlashLed();
        }
    }

    private void SetAutofocus()
    {
        // When continuous autofocus is refused, only a log line is written and the camera keeps
        // its current focus mode.
        if (CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO))
        {
            
        }
        else
        {
            Debug.Log("this device doesn't support auto focus");
        }
    }
}
