/*
 * Runs a banknote sign check in Unity, using camera frames from either an OpenCV webcam helper or
 * Vuforia and a set of HOG detectors built for the nominal chosen earlier. The check moves the
 * banknote through a front stage and then an angle stage. Each frame, Update publishes the newest
 * frame under a mutex (RgbaMat or VuforiaImage), and GetMat hands out copies of it, while detector
 * results, find counts and average colors are read under their own locks. ChangeBanknotePosition
 * moves to the next stage once the current stage's detectors all report a find, or ends the check
 * as NotComplete on timeout or too many misses. A result stops the detectors and shows a result
 * image; reset and resume rebuild the detectors through InitCascades.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using OpenCVForUnity;
using OpenCVForUnityExample;
using Assets.Resources.StringResources;
using Assets.Scenes.SignCheck.Scripts.Cascades;
using Assets.Scenes.SignCheck.Scripts.BanknotesCascades;
using Assets.Scenes.SignCheck.Scripts.Vuforia;
using Assets.Scripts;

namespace Assets.Scenes.SignCheck.Scripts
{
    public class SignCheck : MonoBehaviour
    {
        /// <summary>
        /// Guards RgbaMat; each access in this class takes it and releases it on every path,
        /// including the early null return in GetMat.
        /// </summary>
        public Mutex RgbaMatMutex = new Mutex();
        /// <summary>
        /// Guards VuforiaImage; it is taken by GetMat, the Vuforia update loop and the stage
        /// change, which clears the image.
        /// </summary>
        public Mutex VuforiaImageMutex = new Mutex();
        public RawImage BanknoteBorderImage;
        public RawImage CheckResultImage;
        public Text DebugText;
        public GameObject FindBanknoteText;
        public GameObject BanknoteNameText;
        public GameObject RotateBanknote;
        public GameObject BnkGreenAngleWarningRawImage;
        public GameObject FilterButton;

        public GameObject LightOnButton;

        public GameObject LightOffButton;

        /// <summary>
        /// Latest webcam frame from the helper, replaced by UpdateWithOpenCvCamera; the previous
        /// Mat is disposed there unless the helper returned the same object.
        /// </summary>
        public Mat RgbaMat;
        /// <summary>
        /// Latest Vuforia image. It is set to null whenever the front of the banknote is not
        /// detected in an allowed position, and GetMat then returns null.
        /// </summary>
        public global::Vuforia.Image VuforiaImage;

        public GameObject DebugColorsRawImages;
        public GameObject NormalColorRawImage;
        public GameObject ReverceColorRawImage;
        /// <summary>
        /// Seconds allowed without a find in the current stage before the check ends as
        /// NotComplete, measured from the cascade's last find time or from DetectStartTime.
        /// </summary>
        public int WaitTimeBeforeStop = 30;
        /// <summary>
        /// Miss limit for the active extremum or average color cascade; a count above it ends the
        /// check, so with 10 the eleventh miss ends it.
        /// </summary>
        public int NotFindMaxCount = 10;
        private BanknotePosition _currentBanknotePosition;

        /// <summary>
        /// Setting the stage also hands the new value, including null after a result, to the
        /// position checker, so the target that decides IsEnabledPosition follows the stage.
        /// </summary>
        public BanknotePosition CurrentBanknotePosition
        {
            get { return _currentBanknotePosition; }
            set

            {
                _currentBanknotePosition = value;
                if (BanknotePositionChecker != null)
                {
                    BanknotePositionChecker.ActivateCurrentPositionChecker(value);
                }
            }
        }

        private bool _isFlashLedActivate;

        /// <summary>
        /// Only a real change calls UpdateFlashLed, so assigning the same value again leaves the
        /// torch and the buttons alone.
        /// </summary>
        public bool IsFlashLedActivate
        {
            get { return _isFlashLedActivate; }
            set
            {
                if (value != _isFlashLedActivate)
                {
                    _isFlashLedActivate = value;
                    UpdateFlashLed();
                }
            }
        }

        /// <summary>
        /// Does nothing without the Vuforia helper, because the torch is driven through the Vuforia
        /// camera device; otherwise it applies the flag and shows only the button that would flip
        /// it.
        /// </summary>
        public void UpdateFlashLed()
        {
            if (vuforiaToMatHelper == null)
            {
                return;
            }

            global::Vuforia.CameraDevice.Instance.SetFlashTorchMode(IsFlashLedActivate);
            LightOnButton.gameObject.SetActive(!IsFlashLedActivate);
            LightOffButton.gameObject.SetActive(IsFlashLedActivate);
        }


        /// <summary>
        /// Source of the per-stage target checkers and the front and back informers; if it is
        /// unassigned, the stage stays null and Vuforia frames are never published.
        /// </summary>
        public BanknotePositionChecker BanknotePositionChecker;

        /// <summary>
        /// Either of these cascades may be null; when both exist, the average color cascade decides
        /// the last find time and the result, and its log replaces the extremum log.
        /// </summary>
        public ExtremumChangesCascade ExtremumChangesCascade;
        public AveredgeColorChangesCascade AveredgeColorChangesCascade;
        private BanknoteCascades BanknoteCascades;
        private string BnkName;
        public bool IsDebug;
        private bool isPlay;
        /// <summary>
        /// Front and back targets taken from the position checker in Start; the back target only
        /// drives the hint to rotate the banknote.
        /// </summary>
        private OnFindTarget OnFindBanknoteInformer;
        private OnFindTarget OnFindBackBanknoteInformer;

        /// <summary>
        ///     The texture.
        /// </summary>
        private Texture2D texture;

        /// <summary>
        /// Start of the current stage; it stands in for the last find time while the active cascade
        /// has none, so the timeout counts from the start of the stage.
        /// </summary>
        private DateTime DetectStartTime;

        /// <summary>
        ///     The webcam texture to mat helper.
        /// </summary>
        private WebCamTextureToMatHelper webCamTextureToMatHelper;

        private VuforiaToMat vuforiaToMatHelper;

        /// <summary>
        /// Box blur kernel size for the OpenCV preview; values of 0.0001 or below skip the blur.
        /// </summary>
        public float BlureSize;
        /// <summary>
        /// Null while checking. Any value means the check is over, which stops stage changes and
        /// detector reads in both update loops.
        /// </summary>
        public SignCheckResult? CurrentSignCheckResult;

        public GameObject OpenCVPlane;

        /// <summary>
        ///     The hog descriptor.
        /// </summary>
        private HOGDescriptor hogDescriptor;

        /// <summary>
        /// Preview filter index cycled by the buttons from 0 to 21; 0, and any value without a case
        /// in FilterColors, shows the frame unchanged.
        /// </summary>
        public int CurrentFilter;

        private int Val;

        /// <summary>
        /// False until a resume has run a full reset; a pause sets it back to false so the next
        /// resume resets again.
        /// </summary>
        private bool detectorsStarted;
        /// <summary>
        /// One detector per top level HOG cascade, replaced as a whole by InitHog; it starts empty,
        /// so the stop and clear loops do nothing before setup.
        /// </summary>
        private List<HogDetector> hogDetectors = new List<HogDetector>();

        private void Start()
        {
            // Keeps the screen awake and locks it to landscape left before any UI is laid out.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            Screen.autorotateToLandscapeLeft = true;
            Screen.autorotateToPortrait = Screen.autorotateToLandscapeRight = Screen.autorotateToPortraitUpsideDown = false;

            Screen.orientation = ScreenOrientation.LandscapeLeft;
            // Any nominal other than 2000 is treated as 200.
            BnkName = Assets.Scripts.DataTransferer.TransferObject.Nominal == "2000" ? "2000" : Assets.Scripts.DataTransferer.TransferObject.Nominal == "200" ? "200" : "200";
            var rub = StringResourcesHelper.GetResource(StringResources.Rub).ToLower();
            if (BanknoteNameText != null)
            {
                BanknoteNameText.GetComponent<Text>().text = string.Format("{0} {1}", BnkName, rub);
            }

            // Border setup needs the checker for the per-stage target checkers, so without one no
            // stage is ever set.
            if (BanknotePositionChecker != null)
            {
                BanknotePositionChecker.InitTargetEnabledState(BnkName);

                InitBanknoteBorder();

                OnFindBanknoteInformer = BanknotePositionChecker.GetOnFindBanknoteInformer();
                OnFindBackBanknoteInformer = BanknotePositionChecker.GetOnFindBackBanknoteInformer();
            }

            // On the webcam path the cascades are built later, in
            // OnWebCamTextureToMatHelperInited; on the Vuforia path they are built here.
            webCamTextureToMatHelper = gameObject.GetComponent<WebCamTextureToMatHelper>();
            if (webCamTextureToMatHelper != null)
            {
                webCamTextureToMatHelper.Initialize();
            }

            vuforiaToMatHelper = gameObject.GetComponent<VuforiaToMat>();
            if (vuforiaToMatHelper != null)
            {
                InitCascades();
            }

            // The filter button follows the inspector IsDebug flag, while the debug text and color
            // swatches follow the stored preference, so the two can differ.
            FilterButton.gameObject.SetActive(IsDebug);

            // A missing preference reads as 0, which hides the debug text and swatches.
            var isDebug = PlayerPrefs.GetInt("IsDebug") == 1;
            if (DebugText != null)
            {
                DebugText.gameObject.SetActive(isDebug);
            }

            if (DebugColorsRawImages != null)
            {
                DebugColorsRawImages.gameObject.SetActive(isDebug);
            }
        }

        /// <summary>
        /// Returns to the front stage with no result. The old runnables are told to stop and their
        /// detectors are cleared before InitCascades replaces the list.
        /// </summary>
        public void OnResetClick()
        {
            InitBanknoteBorder();
            ClearSignResultImage();

            StopAllDetectors();
            ClearAllDetectors();
            InitCascades();
        }

        /// <summary>
        /// Torch buttons only work on the Vuforia path; without that helper the click does nothing.
        /// </summary>
        public void OnLightOnButtonClick()
        {
            if (vuforiaToMatHelper != null)
            {
                IsFlashLedActivate = true;
            }
        }

        public void OnLightOffButtonClick()
        {
            if (vuforiaToMatHelper != null)
            {
                IsFlashLedActivate = false;
            }
        }

        /// <summary>
        /// Replays each detector's runnable, skipping detectors that have none.
        /// </summary>
        private void StartAllDetectors()
        {
            foreach (var hogDetector in hogDetectors)
            {
                if (hogDetector.HogRunnable == null)
                {
                    continue;
                }

                hogDetector.HogRunnable.RePlay();
            }
        }

        /// <summary>
        /// Resets every detector and drops the result so the update loops resume, then blacks out
        /// both color swatch panels.
        /// </summary>
        private void ClearAllDetectors()
        {
            foreach (var hogDetector in hogDetectors)
            {
                hogDetector.ClearDetector();
            }

            CurrentSignCheckResult = null;

            ClearColorsInRawImages(NormalColorRawImage);
            ClearColorsInRawImages(ReverceColorRawImage);
        }

        /// <summary>
        /// Defines the two stages for the nominal with their border images, binds each stage to its
        /// target checker and starts at the front stage. Without an image or a checker, nothing
        /// changes.
        /// </summary>
        private void InitBanknoteBorder()
        {
            if (BanknoteBorderImage == null || BanknotePositionChecker == null)
            {
                return;
            }

            if (BnkName == "200")
            {
                BanknotePositions.FrontBanknote = new BanknotePosition()
                {
                    BorderImagePath = "Image/Banknotes/200/2017/SignCheck/200-Angle-1.png"
                };

                BanknotePositions.AngleBanknote = new BanknotePosition()
                {
                    BorderImagePath = "Image/Banknotes/200/2017/SignCheck/200-Angle-2.png"
                };
            }
            else if (BnkName == "2000")
            {
                BanknotePositions.FrontBanknote = new BanknotePosition()
                {
                    BorderImagePath = "Image/Banknotes/2000/2017/SignCheck/2000-Front.png"
                };

                BanknotePositions.AngleBanknote = new BanknotePosition()
                {
                    BorderImagePath = "Image/Banknotes/2000/2017/SignCheck/2000-Angle.png"
                };
            }
            else
            {
                // Any other name falls back to the 2000 border images.
                BanknotePositions.FrontBanknote = new BanknotePosition()
                {
                    BorderImagePath = "Image/Banknotes/2000/2017/SignCheck/2000-Front.png"
                };

                BanknotePositions.AngleBanknote = new BanknotePosition()
                {
                    BorderImagePath = "Image/Banknotes/2000/2017/SignCheck/2000-Angle.png"
                };
            }
            // The position 1 checker belongs to the front stage and the position 2 checker to the
            // angle stage; the stage setter then activates the front checker.
            BanknotePositions.FrontBanknote.ImageTargetPositionChecker = BanknotePositionChecker.GetPosition1Checker();
            BanknotePositions.AngleBanknote.ImageTargetPositionChecker = BanknotePositionChecker.GetPosition2Checker();

            CurrentBanknotePosition = BanknotePositions.FrontBanknote;

            UpdateBanknoteBorder();
        }

        private void UpdateBanknoteBorder()
        {
            // A null stage, as after a result, hides the border by making it fully transparent
            // rather than removing its texture.
            if (CurrentBanknotePosition == null)
            {
                BanknoteBorderImage.color = new Color(255, 255, 255, 0);
                return;
            }

            BanknoteBorderImage.texture = TextureManager.GetTexture(CurrentBanknotePosition.BorderImagePath);
            BanknoteBorderImage.color = new Color(255, 255, 255, 255);
        }

        /// <summary>
        ///     Raises the webcam texture to mat helper inited event.
        /// </summary>
        public void OnWebCamTextureToMatHelperInited()
        {
            // Builds the detectors, sizes the texture and the quad to the frame, and fits the
            // orthographic camera. For example, a 640x480 frame on a 1920x1080 screen gives scales
            // of 3 and 2.25, so the else branch sets the size to 240, half the frame height.
            InitCascades();

            var mat = webCamTextureToMatHelper.GetMat();

            texture = new Texture2D(mat.cols(), mat.rows(), TextureFormat.RGBA32, false);
            gameObject.GetComponent<Renderer>().material.mainTexture = texture;

            gameObject.transform.localScale = new Vector3(mat.cols(), mat.rows(), 1);

            float width = mat.width();
            float height = mat.height();

            var widthScale = (float) Screen.width / width;
            var heightScale = (float) Screen.height / height;
            if (widthScale < heightScale)
            {
                Camera.main.orthographicSize = width * (float) Screen.height / (float) Screen.width / 2;
            }
            else
            {
                Camera.main.orthographicSize = height / 2;
            }
        }

        private void InitCascades()
        {
            InitHog();
        }

        /// <summary>
        /// Restarts the stage timer, loads the cascade set for the nominal and applies its torch
        /// setting. Each top level HOG cascade then gets its SVM weights and a detector whose
        /// runnable is bound to this component.
        /// </summary>
        private void InitHog()
        {
            DetectStartTime = DateTime.Now;

            BanknoteCascades = BnkName == "2000"
                ? Cascades2000.Get2000HogCascades()
                : BnkName == "200" ? Cascades200.Get200HogCascades() : Cascades2000.Get2000HogCascades();
            // If the set is null, the return keeps the previous detector list and cascades.
            if (BanknoteCascades == null)
            {
                return;
            }

            IsFlashLedActivate = BanknoteCascades.IsFlashLedActivate;

            var initedCascades = BanknoteCascades.HogCascades;
            ExtremumChangesCascade = BanknoteCascades.ExtremumChangesCascade;
            AveredgeColorChangesCascade = BanknoteCascades.AveredgeColorChangesCascade;

            hogDetectors = new List<HogDetector>();

            foreach (var hogCascade in initedCascades)
            {
                InitHogCascade(hogCascade);

                var hogDetector = new HogDetector();
                hogDetector.Color = hogCascade.Color;
                hogDetector.HogCascade = hogCascade;
                var runnable = new HogRunnable(hogDetector, this);
                hogDetector.HogRunnable = runnable;

                hogDetectors.Add(hogDetector);
            }

            // The color swatches are shown only when the set has an average color cascade.
            SetActiveForAvColorDebugRawImages(AveredgeColorChangesCascade != null);
        }

        private void SetActiveForAvColorDebugRawImages(bool isActive)
        {
            if (NormalColorRawImage != null)
            {
                NormalColorRawImage.gameObject.SetActive(isActive);
            }

            if (ReverceColorRawImage != null)
            {
                ReverceColorRawImage.gameObject.SetActive(isActive);
            }
        }

        /// <summary>
        /// Builds a HOG descriptor from the cascade's geometry and sets its linear SVM detector
        /// from a text file of numbers. Nested cascades that are HOG cascades are set up
        /// recursively; other nested kinds are skipped.
        /// </summary>
        private void InitHogCascade(HogCascade hogCascade)
        {
            var hogDescriptor = new HOGDescriptor(hogCascade.WinSize, hogCascade.BlockSize,
                hogCascade.BlockStride,
                hogCascade.CellSize, hogCascade.Nbins);

            var cascadeText = AssetPath.GetFileText(hogCascade.CascadePath);

            var hogSvmDetectors = new List<float>();

            // A null separator array splits on any whitespace, and RemoveEmptyEntries drops runs
            // of blanks and trailing newlines; each token is parsed with the invariant culture, so
            // it must use a dot as the decimal point.
            var cascadeSplit = cascadeText.Split((char[]) null, StringSplitOptions.RemoveEmptyEntries);
            foreach (var cascadeW in cascadeSplit)
            {
                var weight = Convert.ToDouble(cascadeW, CultureInfo.InvariantCulture);
                hogSvmDetectors.Add((float) weight);
            }

            var matOfSvmDectetor = new MatOfFloat();
            matOfSvmDectetor.fromArray(hogSvmDetectors.ToArray());
            hogDescriptor.setSVMDetector(matOfSvmDectetor);

            hogCascade.HogDescriptor = hogDescriptor;

            foreach (var insideCascade in hogCascade.InsideCascades)
            {
                if (!(insideCascade.Cascade is HogCascade))
                {
                    continue;
                }

                InitHogCascade((HogCascade) insideCascade.Cascade);
            }
        }

        /// <summary>
        ///     Raises the webcam texture to mat helper disposed event.
        /// </summary>
        public void OnWebCamTextureToMatHelperDisposed()
        {
            RgbaMatMutex.WaitOne();
            if (RgbaMat != null && !RgbaMat.IsDisposed)
            {
                RgbaMat.Dispose();
            }
            RgbaMatMutex.ReleaseMutex();

            isPlay = false;
        }

        /// <summary>
        /// Returns an independent copy of the latest frame, which the caller owns, or null if there
        /// is none; the webcam path is used when both helpers exist. On the Vuforia path the pixels
        /// are copied under the lock and converted after it is released, which keeps the lock
        /// short.
        /// </summary>
        public Mat GetMat()
        {
            if (webCamTextureToMatHelper != null)
            {
                RgbaMatMutex.WaitOne();
                if (RgbaMat == null || RgbaMat.IsDisposed)
                {
                    RgbaMatMutex.ReleaseMutex();
                    return null;
                }

                var result = RgbaMat.clone();
                RgbaMatMutex.ReleaseMutex();
                return result;
            }

            if (vuforiaToMatHelper != null)
            {
                VuforiaImageMutex.WaitOne();

                if (VuforiaImage == null)
                {
                    VuforiaImageMutex.ReleaseMutex();
                    return null;
                }

                int currentWidth = VuforiaImage.Width;
                int currentHeight = VuforiaImage.Height;
                global::Vuforia.Image.PIXEL_FORMAT currentPixelFormat = VuforiaImage.PixelFormat;

                byte[] pixels = new byte[VuforiaImage.Pixels.Length];
                VuforiaImage.Pixels.CopyTo(pixels, 0);
                VuforiaImageMutex.ReleaseMutex();

                return VuforiaToMat.ConvertImageToMat(pixels, currentWidth, currentHeight, currentPixelFormat);
            }

            return null;
        }

        // Update is called once per frame
        private void Update()
        {
            // Escape leaves the scene through the same path as the back button.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                GoToSignsSceneOnClick();
            }

            if (webCamTextureToMatHelper != null)
            {
                UpdateWithOpenCvCamera();
            }

            if (vuforiaToMatHelper != null)
            {
                UpdateWithVuforiaCamera();
            }
        }

        /// <summary>
        /// Pausing stops the detectors. Resuming after that runs a full reset, which discards any
        /// shown result, then calls UpdateFlashLed directly, because the reset sets the flag
        /// through its setter, which skips the camera when the value is unchanged.
        /// </summary>
        private void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                StopAllDetectors();
                detectorsStarted = false;
            }
            if (!pause && !detectorsStarted)
            {
                OnResetClick();
                detectorsStarted = true;

                UpdateFlashLed();
            }
        }

        private void OnDestroy()
        {
            // Stops the detector runnables; on the Vuforia path it also deinitializes and stops
            // the camera device.
            StopAllDetectors();

            if (vuforiaToMatHelper != null)
            {
                global::Vuforia.CameraDevice.Instance.Deinit();
                global::Vuforia.CameraDevice.Instance.Stop();
            }
        }

        public void GoToSignsSceneOnClick()
        {
            // Stops the detectors before unloading this scene and loading the rotate screen scene.
            StopAllDetectors();

            SceneManager.UnloadScene(SceneManager.GetActiveScene().name);
            SceneManager.LoadScene("PreRotateScreenScene");
        }

        /// <summary>
        /// Vuforia path for each frame: updates the hints from the front and back targets,
        /// publishes the frame only when the front is detected in an allowed position, advances the
        /// stage and fills the debug text.
        /// </summary>
        private void UpdateWithVuforiaCamera()
        {
            var image = vuforiaToMatHelper.GetVuforiaImage();

            if (image == null)
            {
                return;
            }

            // Before a result and with the front not detected, shows the rotate hint if the back
            // is detected and the find prompt otherwise; once the front is detected or a result
            // exists, only the border shows.
            if (!CurrentSignCheckResult.HasValue &&
                (OnFindBanknoteInformer == null || !OnFindBanknoteInformer.enabled || !OnFindBanknoteInformer.IsDetected))
            {
                if (OnFindBackBanknoteInformer != null && OnFindBackBanknoteInformer.enabled &&
                    OnFindBackBanknoteInformer.IsDetected)
                {
                    RotateBanknote.gameObject.SetActive(true);
                    FindBanknoteText.gameObject.SetActive(false);
                    BanknoteBorderImage.gameObject.SetActive(false);
                }
                else
                {
                    RotateBanknote.gameObject.SetActive(false);
                    FindBanknoteText.gameObject.SetActive(true);
                    BanknoteBorderImage.gameObject.SetActive(false);
                }
            }
            else
            {
                RotateBanknote.gameObject.SetActive(false);
                FindBanknoteText.gameObject.SetActive(false);
                BanknoteBorderImage.gameObject.SetActive(true);
            }

            // The angle warning shows only when the front is detected but its stage checker
            // reports a position that is not allowed.
            if (!CurrentSignCheckResult.HasValue &&
                OnFindBanknoteInformer != null && OnFindBanknoteInformer.enabled && OnFindBanknoteInformer.IsDetected &&
                CurrentBanknotePosition != null &&
                CurrentBanknotePosition.ImageTargetPositionChecker != null &&
                CurrentBanknotePosition.ImageTargetPositionChecker.enabled &&
                !CurrentBanknotePosition.ImageTargetPositionChecker.IsEnabledPosition)
            {
                BnkGreenAngleWarningRawImage.gameObject.SetActive(true);
            }
            else
            {
                BnkGreenAngleWarningRawImage.gameObject.SetActive(false);
            }

            // Clearing the image makes GetMat return null, so frames without a valid front
            // position are never handed out.
            if (OnFindBanknoteInformer == null || !OnFindBanknoteInformer.enabled || !OnFindBanknoteInformer.IsDetected ||
                CurrentBanknotePosition == null || CurrentBanknotePosition.ImageTargetPositionChecker == null ||
                !CurrentBanknotePosition.ImageTargetPositionChecker.enabled ||
                !CurrentBanknotePosition.ImageTargetPositionChecker.IsEnabledPosition)
            {
                image = null;
            }

            VuforiaImageMutex.WaitOne();
            VuforiaImage = image;
            VuforiaImageMutex.ReleaseMutex();

            // Stage changes run only while there is no result; ChangeBanknotePosition may set one,
            // which the next check then sees.
            if (!CurrentSignCheckResult.HasValue)
            {
                ChangeBanknotePosition();
            }

            // After a result only the cascade log is shown, and the average color log replaces the
            // extremum log when both cascades exist.
            if (CurrentSignCheckResult.HasValue)
            {
                string debugGeneralStr = string.Empty;
                if (ExtremumChangesCascade != null)
                {
                    debugGeneralStr = ExtremumChangesCascade.GetTextLog();
                }

                if (AveredgeColorChangesCascade != null)
                {
                    debugGeneralStr = AveredgeColorChangesCascade.GetTextLog();
                }

                SetDebugText(debugGeneralStr);
                return;
            }

            string debugStr = string.Empty;

            // Reads only the current stage's detectors; each result is cloned under its lock so
            // that formatting runs without holding it.
            foreach (var hogDetector in hogDetectors)
            {
                if (hogDetector.HogCascade.BanknotePosition != CurrentBanknotePosition)
                {
                    continue;
                }

                hogDetector.DetectorResultMutex.WaitOne();
                if (hogDetector.DetectorResult == null)
                {
                    hogDetector.DetectorResultMutex.ReleaseMutex();
                    continue;
                }

                var detectResult = hogDetector.DetectorResult.Clone();
                hogDetector.DetectorResultMutex.ReleaseMutex();

                debugStr += GetDebugStr(detectResult);
            }

            string resultDebugStr = string.Empty;
            resultDebugStr += debugStr;

            if (ExtremumChangesCascade != null && IsDebug)
            {
                resultDebugStr += ExtremumChangesCascade.GetTextLog();
            }

            if (AveredgeColorChangesCascade != null && IsDebug)
            {
                resultDebugStr += AveredgeColorChangesCascade.GetTextLog();
                SetColorToRawImage(AveredgeColorChangesCascade.NormalCascade);
                SetColorToRawImage(AveredgeColorChangesCascade.ReverceCascade);
            }

            SetDebugText(resultDebugStr);
        }

        /// <summary>
        /// Webcam path, run only on frames the helper updated this frame. It advances the stage,
        /// publishes the frame as RgbaMat, and draws a filtered and optionally blurred copy into
        /// the preview texture.
        /// </summary>
        private void UpdateWithOpenCvCamera()
        {
            if (!webCamTextureToMatHelper.IsPlaying() || !webCamTextureToMatHelper.DidUpdateThisFrame())
            {
                return;
            }

            if (!CurrentSignCheckResult.HasValue)
            {
                ChangeBanknotePosition();
            }

            var rgbaMat = webCamTextureToMatHelper.GetMat();
            // With a result the frame is not published, but a clone still gets the debug overlays
            // and the filter and is drawn, so the preview stays live.
            if (CurrentSignCheckResult.HasValue)
            {
                var localRgbaMat = rgbaMat.clone();
                PrintDebugInsideMatForCascade(localRgbaMat);

                localRgbaMat = FilterColors(localRgbaMat);

                Utils.matToTexture2D(localRgbaMat, texture, webCamTextureToMatHelper.GetBufferColors());

                if (!localRgbaMat.IsDisposed)
                {
                    localRgbaMat.Dispose();
                }

                string signResultDebugGeneralStr = string.Empty;
                if (ExtremumChangesCascade != null)
                {
                    signResultDebugGeneralStr = ExtremumChangesCascade.GetTextLog();
                }

                if (AveredgeColorChangesCascade != null)
                {
                    signResultDebugGeneralStr = AveredgeColorChangesCascade.GetTextLog();
                }

                SetDebugText(signResultDebugGeneralStr);

                return;
            }

            RgbaMatMutex.WaitOne();
            // Skips disposal when the helper returns the same Mat object, which would otherwise
            // dispose the frame just stored.
            if (rgbaMat != RgbaMat && RgbaMat != null && !RgbaMat.IsDisposed)
            {
                RgbaMat.Dispose();
            }
            RgbaMat = rgbaMat;
            RgbaMatMutex.ReleaseMutex();

            // Overlays and filters work on a clone, so they never alter the Mat that GetMat
            // copies.
            var localRgbMat = rgbaMat.clone();

            string debugGeneralStr = string.Empty;
            foreach (var hogDetector in hogDetectors)
            {
                if (hogDetector.HogCascade.BanknotePosition != CurrentBanknotePosition)
                {
                    continue;
                }

                hogDetector.DetectorResultMutex.WaitOne();
                if (hogDetector.DetectorResult == null)
                {
                    hogDetector.DetectorResultMutex.ReleaseMutex();
                    continue;
                }

                var detectResult = hogDetector.DetectorResult.Clone();
                hogDetector.DetectorResultMutex.ReleaseMutex();

                debugGeneralStr += GetDebugStr(detectResult);
            }

            string resultDebugStr = string.Empty;
            resultDebugStr += debugGeneralStr;

            if (ExtremumChangesCascade != null && IsDebug)
            {
                resultDebugStr += PrintExtremumLineForCascade(localRgbMat, ExtremumChangesCascade.FrontCascade);
                resultDebugStr += PrintExtremumLineForCascade(localRgbMat, ExtremumChangesCascade.AngleCascade);
                resultDebugStr += ExtremumChangesCascade.GetTextLog();
            }

            if (AveredgeColorChangesCascade != null && IsDebug)
            {
                resultDebugStr += AveredgeColorChangesCascade.GetTextLog();
            }

            SetDebugText(resultDebugStr);

            PrintDebugInsideMatForCascade(localRgbMat);

            // FilterColors may dispose its input and return a new Mat, so the variable must take
            // the returned value.
            localRgbMat = FilterColors(localRgbMat);


            // The blur runs in place after the filter, so single-channel views are blurred too.
            if (BlureSize > 0.0001)
            {
                Imgproc.blur(localRgbMat, localRgbMat, new Size(BlureSize, BlureSize));
            }

            Utils.matToTexture2D(localRgbMat, texture, webCamTextureToMatHelper.GetBufferColors());

            if (!localRgbMat.IsDisposed)
            {
                localRgbMat.Dispose();
            }
        }

        

        /// <summary>
        /// In debug mode only, draws the found regions at x 10 and 300 and the average color
        /// swatches at x 500 and 600, for whichever cascade set is present.
        /// </summary>
        private void PrintDebugInsideMatForCascade(Mat localRgbaMat)
        {
            if (ExtremumChangesCascade != null && IsDebug)
            {
                PrintDebugFindedMatForCascade(localRgbaMat, ExtremumChangesCascade.FrontCascade, 10, 10);
                PrintDebugFindedMatForCascade(localRgbaMat, ExtremumChangesCascade.AngleCascade, 300, 10);

                PrintDebugInsideMatForCascade(localRgbaMat, ExtremumChangesCascade.FrontCascade, 500, 10);
                PrintDebugInsideMatForCascade(localRgbaMat, ExtremumChangesCascade.AngleCascade, 600, 10);
            }

            if (AveredgeColorChangesCascade != null && IsDebug)
            {
                PrintDebugFindedMatForCascade(localRgbaMat, AveredgeColorChangesCascade.NormalCascade, 10, 10);
                PrintDebugFindedMatForCascade(localRgbaMat, AveredgeColorChangesCascade.ReverceCascade, 300, 10);

                PrintDebugInsideMatForCascade(localRgbaMat, AveredgeColorChangesCascade.NormalCascade, 500, 10);
                PrintDebugInsideMatForCascade(localRgbaMat, AveredgeColorChangesCascade.ReverceCascade, 600, 10);
            }
        }

        /// <summary>
        /// Copies the cascade's last found region under its lock, scales it to twice the window
        /// size and pastes it at (stX, stY). For example, a 64x128 window gives a 128x256 patch
        /// that covers columns stX to stX+128 and rows stY to stY+256 of the frame.
        /// </summary>
        private void PrintDebugFindedMatForCascade(Mat localRgbaMat, HogCascade cascade, int stX, int stY)
        {
            cascade.FindedMatMutex.WaitOne();
            //выходим если finded mat пуста
            if (cascade.FindedMat == null)
            {
                cascade.FindedMatMutex.ReleaseMutex();
                return;
            }

            // The lock is released right after the copy, so the resize and paste run without it.
            using (var newCopy = new Mat())
            {
                cascade.FindedMat.copyTo(newCopy);
                cascade.FindedMatMutex.ReleaseMutex();

                using (var newResized = new Mat())
                {
                    var width = Convert.ToInt32(cascade.WinSize.width * 2);
                    var height = Convert.ToInt32(cascade.WinSize.height * 2);
                    var dsize = new Size
                    {
                        width = width,
                        height = height
                    };

                    Imgproc.resize(newCopy, newResized, dsize);

                    // The column and row ranges form a view into the frame, so copyTo writes the
                    // patch straight into the preview image.
                    var submat = localRgbaMat.colRange(stX, stX + width).rowRange(stY, stY + height);
                    newResized.copyTo(submat);
                }
            }
        }

        /// <summary>
        /// Draws a 50x50 swatch for each average color in a column at stX; swatch i starts at row
        /// stY+20+70*i, so with stY 10 the first three start at rows 30, 100 and 170. A null color
        /// still advances the index, which leaves a gap.
        /// </summary>
        private void PrintDebugInsideMatForCascade(Mat localRgbaMat, HogCascade cascade, int stX, int stY)
        {
            var index = 0;

            if (cascade.IsComputeAveredgeColor)
            {
                SetColorToRawImage(cascade);
            }

            foreach (var aveColor in cascade.AveredgeColors)
            {
                aveColor.AvColorMutex.WaitOne();

                if (aveColor.AvColor == null)
                {
                    aveColor.AvColorMutex.ReleaseMutex();
                    index++;
                    continue;
                }

                var r = aveColor.AvColor.R;
                var g = aveColor.AvColor.G;
                var b = aveColor.AvColor.B;
                aveColor.AvColorMutex.ReleaseMutex();


                var lineMat = new Mat(50, 50, CvType.CV_8UC4, new Scalar(r, g, b, 255));

                lineMat.copyTo(localRgbaMat.colRange(stX, stX + lineMat.width())
                    .rowRange(stY + 20 + (lineMat.height() + 20) * index,
                        stY + 20 + (lineMat.height() + 20) * index + lineMat.height()));

                lineMat.Dispose();
                index++;
            }
        }

        /// <summary>
        /// Reverse cascades fill the reverse swatch panel; all others fill the normal panel.
        /// </summary>
        private void SetColorToRawImage(HogCascade cascade)
        {
            if (cascade.IsReverseCascade)
            {
                InitColorsToRawImages(ReverceColorRawImage, cascade.AveredgeColors, cascade.BgColor);
            }
            else
            {
                InitColorsToRawImages(NormalColorRawImage, cascade.AveredgeColors, cascade.BgColor);
            }
        }

        /// <summary>
        /// Expects children named Num0_2, Num0_1, Num2 and BgColor, each with a RawImage, and sets
        /// all four to black.
        /// </summary>
        private void ClearColorsInRawImages(GameObject gameObject)
        {
            var num0_2 = gameObject.transform.Find("Num0_2").GetComponent<RawImage>();
            var num0_1 = gameObject.transform.Find("Num0_1").GetComponent<RawImage>();
            var num2 = gameObject.transform.Find("Num2").GetComponent<RawImage>();
            var bg = gameObject.transform.Find("BgColor").GetComponent<RawImage>();

            num0_2.color = Color.black;
            num0_1.color = Color.black;
            num2.color = Color.black;
            bg.color = Color.black;
        }

        /// <summary>
        /// Fills the three number swatches in order from the first three average colors, scaling
        /// channels from 0–255 to 0–1 (R 128 becomes about 0.502). It stops at the first missing or
        /// null color, so the background swatch is set only when all three exist.
        /// </summary>
        private void InitColorsToRawImages(GameObject gameObject, List<AveredgeColor> averedgeColors,
            AveredgeColor bgAvColor)
        {
            var num0_2 = gameObject.transform.Find("Num0_2").GetComponent<RawImage>();
            var num0_1 = gameObject.transform.Find("Num0_1").GetComponent<RawImage>();
            var num2 = gameObject.transform.Find("Num2").GetComponent<RawImage>();
            var bg = gameObject.transform.Find("BgColor").GetComponent<RawImage>();

            var images = new[] {num0_2, num0_1, num2};

            for (var i = 0; i < 3; i++)
            {
                if (averedgeColors.Count <= i)
                {
                    return;
                }

                var avColor = averedgeColors[i];
                avColor.AvColorMutex.WaitOne();
                if (avColor.AvColor == null)
                {
                    avColor.AvColorMutex.ReleaseMutex();
                    return;
                }

                var color = new Color(
                    (float) (avColor.AvColor.R/255d),
                    (float) (avColor.AvColor.G/255d),
                    (float) (avColor.AvColor.B/255d));
                avColor.AvColorMutex.ReleaseMutex();

                images[i].color = color;
            }

            if (bgAvColor == null)
            {
                return;
            }

            bgAvColor.AvColorMutex.WaitOne();
            if (bgAvColor.AvColor == null)
            {
                bgAvColor.AvColorMutex.ReleaseMutex();
                return;
            }

            var bgColor = new Color(
                (float) (bgAvColor.AvColor.R/255d),
                (float) (bgAvColor.AvColor.G/255d),
                (float) (bgAvColor.AvColor.B/255d));
            bgAvColor.AvColorMutex.ReleaseMutex();


            bg.color = bgColor;
        }

        /// <summary>
        /// Takes ownership of its input: every case disposes the input, any converted Mat and the
        /// unused channels, and returns a new single-channel Mat. Any index without a case returns
        /// the input unchanged, so callers must always use the returned Mat.
        /// </summary>
        private Mat FilterColors(Mat rgbaMat)
        {
            switch (CurrentFilter)
            {
                case 1:
                {
                    SetFilterText("gray");
                    var grayMat = new Mat();
                    Imgproc.cvtColor(rgbaMat, grayMat, Imgproc.COLOR_RGBA2GRAY);
                    rgbaMat.Dispose();
                    return grayMat;
                }
                case 2:
                {
                    SetFilterText("RGB R");
                    var spl = new List<Mat>();
                    Core.split(rgbaMat, spl);
                    rgbaMat.Dispose();
                    spl[1].Dispose();
                    spl[2].Dispose();
                    return spl[0];
                }
                case 3:
                {
                    SetFilterText("RGB G");
                    var spl = new List<Mat>();
                    Core.split(rgbaMat, spl);
                    rgbaMat.Dispose();
                    spl[0].Dispose();
                    spl[2].Dispose();
                    return spl[1];
                }
                case 4:
                {
                    SetFilterText("RGB B");
                    var spl = new List<Mat>();
                    Core.split(rgbaMat, spl);
                    rgbaMat.Dispose();
                    spl[0].Dispose();
                    spl[1].Dispose();
                    return spl[2];
                }
                case 5:
                {
                    SetFilterText("HSV H");
                    var spl = new List<Mat>();
                    var hsv = new Mat();
                    Imgproc.cvtColor(rgbaMat, hsv, Imgproc.COLOR_RGB2HSV);
                    Core.split(hsv, spl);
                    rgbaMat.Dispose();
                    hsv.Dispose();
                    spl[1].Dispose();
                    spl[2].Dispose();
                    return spl[0];
                }
                case 6:
                {
                    SetFilterText("HSV S");
                    var spl = new List<Mat>();
                    var hsv = new Mat();
                    Imgproc.cvtColor(rgbaMat, hsv, Imgproc.COLOR_RGB2HSV);
                    Core.split(hsv, spl);
                    rgbaMat.Dispose();
                    hsv.Dispose();
                    spl[0].Dispose();
                    spl[2].Dispose();
                    return spl[1];
                }
                case 7:
                {
                    SetFilterText("HSV V");
                    var spl = new List<Mat>();
                    var hsv = new Mat();
                    Imgproc.cvtColor(rgbaMat, hsv, Imgproc.COLOR_RGB2HSV);
                    Core.split(hsv, spl);
                    rgbaMat.Dispose();
                    hsv.Dispose();
                    spl[0].Dispose();
                    spl[1].Dispose();
                    return spl[2];
                }
                case 8:
                {
                    SetFilterText("1.25G-B");
                    var spl = new List<Mat>();
                    Core.split(rgbaMat, spl);

                    // Computes 1.25·G − B per pixel; the output is 8-bit, so a negative result
                    // such as G 100 and B 150 (125 − 150) clamps to 0.
                    var newMat = (1.25*spl[1]) - spl[2];

                    rgbaMat.Dispose();
                    spl[0].Dispose();
                    spl[1].Dispose();
                    spl[2].Dispose();

                    return newMat;
                }
                case 9:
                {
                    SetFilterText("LAB L");
                    var spl = new List<Mat>();
                    var lab = new Mat();
                    Imgproc.cvtColor(rgbaMat, lab, Imgproc.COLOR_RGB2Lab);
                    Core.split(lab, spl);
                    rgbaMat.Dispose();
                    lab.Dispose();
                    spl[1].Dispose();
                    spl[2].Dispose();
                    return spl[0];
                }
                case 10:
                {
                    SetFilterText("LAB A");
                    var spl = new List<Mat>();
                    var lab = new Mat();
                    Imgproc.cvtColor(rgbaMat, lab, Imgproc.COLOR_RGB2Lab);
                    Core.split(lab, spl);
                    rgbaMat.Dispose();
                    lab.Dispose();
                    spl[0].Dispose();
                    spl[2].Dispose();
                    return spl[1];
                }
                case 11:
                {
                    SetFilterText("LAB B");
                    var spl = new List<Mat>();
                    var lab = new Mat();
                    Imgproc.cvtColor(rgbaMat, lab, Imgproc.COLOR_RGB2Lab);
                    Core.split(lab, spl);
                    rgbaMat.Dispose();
                    lab.Dispose();
                    spl[0].Dispose();
                    spl[1].Dispose();
                    return spl[2];
                }
                case 12:
                {
                    SetFilterText("XYZ X");
                    var spl = new List<Mat>();
                    var xyz = new Mat();
                    Imgproc.cvtColor(rgbaMat, xyz, Imgproc.COLOR_RGB2XYZ);
                    Core.split(xyz, spl);
                    rgbaMat.Dispose();
                    xyz.Dispose();
                    spl[1].Dispose();
                    spl[2].Dispose();
                    return spl[0];
                }
                case 13:
                {
                    SetFilterText("XYZ Y");
                    var spl = new List<Mat>();
                    var xyz = new Mat();
                    Imgproc.cvtColor(rgbaMat, xyz, Imgproc.COLOR_RGB2XYZ);
                    Core.split(xyz, spl);
                    rgbaMat.Dispose();
                    xyz.Dispose();
                    spl[0].Dispose();
                    spl[2].Dispose();
                    return spl[1];
                }
                case 14:
                {
                    SetFilterText("XYZ Z");
                    var spl = new List<Mat>();
                    var xyz = new Mat();
                    Imgproc.cvtColor(rgbaMat, xyz, Imgproc.COLOR_RGB2XYZ);
                    Core.split(xyz, spl);
                    rgbaMat.Dispose();
                    xyz.Dispose();
                    spl[0].Dispose();
                    spl[1].Dispose();
                    return spl[2];
                }
                case 15:
                {
                    SetFilterText("YUV Y");
                    var spl = new List<Mat>();
                    var yuv = new Mat();
                    Imgproc.cvtColor(rgbaMat, yuv, Imgproc.COLOR_RGB2YUV);
                    Core.split(yuv, spl);
                    rgbaMat.Dispose();
                    yuv.Dispose();
                    spl[1].Dispose();
                    spl[2].Dispose();
                    return spl[0];
                }
                case 16:
                {
                    SetFilterText("YUV U");
                    var spl = new List<Mat>();
                    var yuv = new Mat();
                    Imgproc.cvtColor(rgbaMat, yuv, Imgproc.COLOR_RGB2YUV);
                    Core.split(yuv, spl);
                    rgbaMat.Dispose();
                    yuv.Dispose();
                    spl[0].Dispose();
                    spl[2].Dispose();
                    return spl[1];
                }
                case 17:
                {
                    SetFilterText("YUV V");
                    var spl = new List<Mat>();
                    var yuv = new Mat();
                    Imgproc.cvtColor(rgbaMat, yuv, Imgproc.COLOR_RGB2YUV);
                    Core.split(yuv, spl);
                    rgbaMat.Dispose();
                    yuv.Dispose();
                    spl[0].Dispose();
                    spl[1].Dispose();
                    return spl[2];
                }
                case 18:
                {
                    SetFilterText("YCrCb Y");
                    var spl = new List<Mat>();
                    var ycrcb = new Mat();
                    Imgproc.cvtColor(rgbaMat, ycrcb, Imgproc.COLOR_RGB2YCrCb);
                    Core.split(ycrcb, spl);
                    rgbaMat.Dispose();
                    ycrcb.Dispose();
                    spl[1].Dispose();
                    spl[2].Dispose();
                    return spl[0];
                }
                case 19:
                {
                    SetFilterText(" YCrCb Cr");
                    var spl = new List<Mat>();
                    var ycrcb = new Mat();
                    Imgproc.cvtColor(rgbaMat, ycrcb, Imgproc.COLOR_RGB2YCrCb);
                    Core.split(ycrcb, spl);
                    rgbaMat.Dispose();
                    ycrcb.Dispose();
                    spl[0].Dispose();
                    spl[2].Dispose();
                    return spl[1];
                }
                case 20:
                {
                    SetFilterText(" YCrCb Cb");
                    var spl = new List<Mat>();
                    var ycrcb = new Mat();
                    Imgproc.cvtColor(rgbaMat, ycrcb, Imgproc.COLOR_RGB2YCrCb);
                    Core.split(ycrcb, spl);
                    rgbaMat.Dispose();
                    ycrcb.Dispose();
                    spl[0].Dispose();
                    spl[1].Dispose();
                    return spl[2];
                }
                case 21:
                {
                    SetFilterText("1.25(G+B)-R");
                    var spl = new List<Mat>();
                    Core.split(rgbaMat, spl);

                    // Computes 0.6·(G+B) − R per pixel, and negative results clamp to 0 in the
                    // 8-bit output.
                    var newMat = (0.6*(spl[1] + spl[2])) - spl[0];

                    rgbaMat.Dispose();
                    spl[0].Dispose();
                    spl[1].Dispose();
                    spl[2].Dispose();

                    return newMat;
                }
            }

            return rgbaMat;
        }

        /// <summary>
        /// A filter label is written only when a filter case runs, replacing the "Filter N" text
        /// set by the buttons.
        /// </summary>
        private void SetFilterText(string text)
        {
            FilterButton.transform.Find("Text").GetComponent<Text>().text = text;
        }

        /// <summary>
        /// Steps forward through 0 to 21 and wraps from 21 back to 0.
        /// </summary>
        public void OnFilterClick()
        {
            CurrentFilter++;

            int lastIndex = 21;
            if (CurrentFilter > lastIndex)
            {
                CurrentFilter = 0;
            }

            FilterButton.transform.Find("Text").GetComponent<Text>().text = string.Format("Filter {0}", CurrentFilter);
        }

        /// <summary>
        /// Steps backward and wraps from 0 to 21.
        /// </summary>
        public void OnFilterBackClick()
        {
            CurrentFilter--;

            int lastIndex = 21;
            if (CurrentFilter < 0)
            {
                CurrentFilter = lastIndex;
            }

            FilterButton.transform.Find("Text").GetComponent<Text>().text = string.Format("Filter {0}", CurrentFilter);
        }

        /// <summary>
        /// Joins one detector's weights with commas; the callers concatenate the strings from
        /// several detectors with no separator between them.
        /// </summary>
        private string GetDebugStr(DetectorResult detectorResult)
        {
            if (detectorResult == null)
            {
                return string.Empty;
            }

            var weightTexts = new List<string>();
            foreach (var weight in detectorResult.Weights)
            {
                weightTexts.Add(weight.ToString());
            }

            return string.Join(", ", weightTexts.ToArray());
        }

        /// <summary>
        /// Writes only in debug mode and only when the text has changed.
        /// </summary>
        private void SetDebugText(string newText)
        {
            if (DebugText == null || !IsDebug)
            {
                return;
            }

            if (DebugText.text == newText)
            {
                return;
            }

            DebugText.text = newText;
        }

        /// <summary>
        /// Advances the stage once every detector of the current stage reports a find; a stage with
        /// no detectors counts as found. Otherwise it ends the check as NotComplete when the active
        /// cascade has gone more than WaitTimeBeforeStop seconds without a find (31 s with the
        /// default of 30) or its miss count exceeds NotFindMaxCount.
        /// </summary>
        private void ChangeBanknotePosition()
        {
            var allFind = true;
            foreach (var hogDetector in hogDetectors)
            {
                if (hogDetector.HogCascade.BanknotePosition == CurrentBanknotePosition)
                {
                    if (!hogDetector.HogCascade.IsFind())
                    {
                        allFind = false;
                    }
                }
            }

            if (allFind)
            {
                ChangeCurrentBanknotePosition();
                return;
            }

            DateTime? lastTime = null;
            if (ExtremumChangesCascade != null)
            {
                // Any stage other than the front stage, including null, reads the angle or reverse
                // cascade.
                lastTime = CurrentBanknotePosition == BanknotePositions.FrontBanknote
                    ? ExtremumChangesCascade.FrontCascade.GetLastFindTime()
                    : ExtremumChangesCascade.AngleCascade.GetLastFindTime();
            }

            if (AveredgeColorChangesCascade != null)
            {
                lastTime = CurrentBanknotePosition == BanknotePositions.FrontBanknote
                    ? AveredgeColorChangesCascade.NormalCascade.GetLastFindTime()
                    : AveredgeColorChangesCascade.ReverceCascade.GetLastFindTime();
            }

            if (!lastTime.HasValue)
            {
                lastTime = DetectStartTime;
            }

            if ((DateTime.Now - lastTime.Value).TotalSeconds > WaitTimeBeforeStop)
            {
                UpdateSignCheckResultToNotComplete();
            }

            if (ExtremumChangesCascade != null)
            {
                var notFindCount = CurrentBanknotePosition == BanknotePositions.FrontBanknote
                    ? ExtremumChangesCascade.FrontCascade.GetNotFindCount()
                    : ExtremumChangesCascade.AngleCascade.GetNotFindCount();

                if (notFindCount > NotFindMaxCount)
                {
                    UpdateSignCheckResultToNotComplete();
                }
            }

            if (AveredgeColorChangesCascade != null)
            {
                var notFindCount = CurrentBanknotePosition == BanknotePositions.FrontBanknote
                    ? AveredgeColorChangesCascade.NormalCascade.GetNotFindCount()
                    : AveredgeColorChangesCascade.ReverceCascade.GetNotFindCount();

                if (notFindCount > NotFindMaxCount)
                {
                    UpdateSignCheckResultToNotComplete();
                }
            }
        }

        /// <summary>
        /// Sets NotComplete, shows the not-found image, which also clears the stage, and stops the
        /// detectors.
        /// </summary>
        private void UpdateSignCheckResultToNotComplete()
        {
            CurrentSignCheckResult = SignCheckResult.NotComplete;
            UpdateSignResultImage(SignCheckResult.NotComplete);
            StopAllDetectors();
        }

        /// <summary>
        /// Restarts the stage timer and clears the find counts of every cascade, then either
        /// finishes the check or moves from the front stage to the angle stage.
        /// </summary>
        private void ChangeCurrentBanknotePosition()
        {
            DetectStartTime = DateTime.Now;
            foreach (var hogDetector in hogDetectors)
            {
                ClearCascadeFindCount(hogDetector.HogCascade);
            }

            // On the front stage with exactly three normal average colors, the check ends here,
            // without the angle stage, when the largest pairwise saturation difference is below
            // NormalNumbersDiference; for example, differences of 4, 9 and 6 with a limit of 10
            // give a maximum of 9, so the result is taken at once.
            if (CurrentBanknotePosition == BanknotePositions.FrontBanknote && AveredgeColorChangesCascade != null &&
                AveredgeColorChangesCascade.NormalCascade != null &&
                AveredgeColorChangesCascade.NormalCascade.AveredgeColors != null &&
                AveredgeColorChangesCascade.NormalCascade.AveredgeColors.Count == 3)
            {
                List<RGB> normalColors = new List<RGB>();
                for (var i = 0; i < 3; i++)
                {
                    var avColor = AveredgeColorChangesCascade.NormalCascade.AveredgeColors[i];
                    avColor.AvColorMutex.WaitOne();
                    normalColors.Add(avColor.AvColor);
                    avColor.AvColorMutex.ReleaseMutex();
                }

                List<int> diferences = new List<int>()
                {
                    Convert.ToInt32(AveredgeColorChangesCascade.GetSaturationDifrence(normalColors[0], normalColors[1])),
                    Convert.ToInt32(AveredgeColorChangesCascade.GetSaturationDifrence(normalColors[0], normalColors[2])),
                    Convert.ToInt32(AveredgeColorChangesCascade.GetSaturationDifrence(normalColors[1], normalColors[2]))
                };

                if (diferences.Max() < AveredgeColorChangesCascade.NormalNumbersDiference)
                {
                    UpdateSignCheckResult();
                    Handheld.Vibrate();
                    UpdateBanknoteBorder();

                    return;
                }
            }

            if (CurrentBanknotePosition == BanknotePositions.FrontBanknote)
            {
                // Clearing the image before the switch keeps GetMat from serving a front stage
                // frame during the angle stage.
                VuforiaImageMutex.WaitOne();
                VuforiaImage = null;
                VuforiaImageMutex.ReleaseMutex();
                CurrentBanknotePosition = BanknotePositions.AngleBanknote;
            }
            else
            {
                UpdateSignCheckResult();
            }

            // Both the stage change and the final result vibrate and refresh the border, which
            // hides the border once a result has cleared the stage.
            Handheld.Vibrate();
            UpdateBanknoteBorder();
        }

        /// <summary>
        /// Without either cascade the result stays NotComplete; when both exist, the average color
        /// cascade's verdict wins.
        /// </summary>
        private void UpdateSignCheckResult()
        {
            var result = SignCheckResult.NotComplete;

            if (ExtremumChangesCascade != null)
            {
                result = ExtremumChangesCascade.GetSignCheckResult();
            }

            if (AveredgeColorChangesCascade != null)
            {
                result = AveredgeColorChangesCascade.GetSignCheckResult();
            }

            CurrentSignCheckResult = result;
            UpdateSignResultImage(result);
            StopAllDetectors();
        }

        /// <summary>
        /// Only sets each runnable's IsPlay flag to false; it does not wait for the runnables.
        /// </summary>
        private void StopAllDetectors()
        {
            foreach (var hogDetector in hogDetectors)
            {
                if (hogDetector.HogRunnable == null)
                {
                    continue;
                }

                hogDetector.HogRunnable.IsPlay = false;
            }
        }

        private void UpdateSignResultImage(SignCheckResult result)
        {
            // Clears the stage first, which also passes null to the position checker, then shows
            // the accept or reject image; any other result gets the not-found image.
            CurrentBanknotePosition = null;

            CheckResultImage.texture = result == SignCheckResult.Accept
                ? TextureManager.GetTexture(StringResourcesHelper.GetResource(StringResources.SignAcceptedImagePath))
                : result == SignCheckResult.NotAccept
                    ? TextureManager.GetTexture(StringResourcesHelper.GetResource(
                        StringResources.SignNotAcceptedImagePath))
                    : TextureManager.GetTexture(StringResourcesHelper.GetResource(
                        StringResources.BanknoteNotFoundImagePath));

            CheckResultImage.color = new Color(255, 255, 255, 255);
        }

        private void ClearSignResultImage()
        {
            CheckResultImage.texture = null;
            CheckResultImage.color = new Color(255, 255, 255, 0);
        }

        /// <summary>
        /// Clears the counts and the last find time under the cascade's lock, then recurses through
        /// nested cascades of every kind.
        /// </summary>
        private void ClearCascadeFindCount(SimpleCascade cascade)
        {
            cascade.FindCountMutex.WaitOne();
            cascade.FindCount = 0;
            cascade.NotFindCount = 0;
            cascade.LastFindTime = null;
            cascade.FindCountMutex.ReleaseMutex();

            foreach (var insideCascade in cascade.InsideCascades)
            {
                ClearCascadeFindCount(insideCascade.Cascade);
            }
        }

        /// <summary>
        /// Draws the extremum line when the position is 0 or more and both points exist, and
        /// returns a text fragment either way. The points are cloned under the lock so that drawing
        /// runs after it is released.
        /// </summary>
        private string PrintExtremumLineForCascade(Mat rgbaMat, HogCascade cascade)
        {
            cascade.ExtremumPosMutex.WaitOne();
            if (cascade.ExtremumPos < 0 || cascade.ExtremumStartPoint == null || cascade.ExtremumEndPoint == null)
            {
                var result = "(" + cascade.Name + ") Null Extremum ";
                cascade.ExtremumPosMutex.ReleaseMutex();
                return result;
            }

            var posX = cascade.ExtremumPos;
            var start = cascade.ExtremumStartPoint.clone();
            var end = cascade.ExtremumEndPoint.clone();
            cascade.ExtremumPosMutex.ReleaseMutex();

            Imgproc.line(rgbaMat, start, end, new Scalar(125, 0, 255, 255), 3);
            return string.Format(" Extremum={0}", posX);
        }

        private void UpdateImages()
        {
        }

        private void OnDisable()
        {
            // Disposes the webcam helper when this component is disabled; the Vuforia path has
            // nothing to release here.
            if (webCamTextureToMatHelper != null)
            {
                webCamTextureToMatHelper.Dispose();
            }
        }
    }
}
