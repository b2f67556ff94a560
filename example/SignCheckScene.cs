using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Assets.Resources.StringResources;
using Assets.Scenes.SignCheck.Scripts;
using Assets.Scenes.SignCheck.Scripts.Vuforia;
using Assets.Scripts;
using OpenCVForUnityExample;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

namespace Example
{
    /// <summary>
    /// `signcheck &lt;200|2000&gt; &lt;folder&gt; [webcam] [tap...]`: the sign check screen (scene
    /// SignCheckSceneVuforia, or with webcam its plain-camera variant) on the camera frames in
    /// folder/front and folder/angle. Taps, played in order: torch-on, torch-off, away (the note leaves
    /// the view), back (it comes back), filter, filter-back (the debug filter buttons), reset (played
    /// once a result is shown: the check starts again).
    /// `signcheck frames &lt;200|2000&gt; &lt;folder&gt; &lt;accept|notaccept&gt;` writes such frames.
    /// </summary>
    public static class SignCheckScene
    {
        /// <summary>The objects of the built screen that the host moves and reads.</summary>
        public sealed class View
        {
            public string Nominal;
            public SignCheck SignCheck;
            public TrackableBehaviour Target;
            public bool IsWebcam;
        }

        /// <summary>
        /// The poses of positions 1 and 2 for each nominal: position 1's position and rotation,
        /// then position 2's. The image target is put in them and the position checkers expect them.
        /// </summary>
        public static readonly Dictionary<string, Vector3[]> Poses = new Dictionary<string, Vector3[]>
        {
            ["2000"] = new[] { new Vector3(0, 0, 300), new Vector3(0, 0, 0), new Vector3(0, 0, 300), new Vector3(35, 0, 0) },
            ["200"] = new[] { new Vector3(0, 0, 300), new Vector3(0, 0, 0), new Vector3(0, 0, 300), new Vector3(0, 0, 180) }
        };

        /// <summary>
        /// The scene: the note's image targets with OnFindTarget, two position checkers and the
        /// BanknotePositionChecker holding them, and SignCheck with the UI objects it is wired to:
        /// SignCheck with VuforiaToMat on the camera object and the camera controller, or
        /// (isWebcam) SignCheck, the WebCamTextureToMatHelper with its events and the renderer on
        /// the OpenCV plane, the main camera, and debugging on (the filter button shown).
        /// </summary>
        public static View Build(string nominal, int waitTimeBeforeStop, bool isWebcam = false)
        {
            Host.Clear();
            DataTransferer.TransferObject.Nominal = nominal;
            DataTransferer.TransferObject.Modification = "2017";

            var view = new View { Nominal = nominal, IsWebcam = isWebcam };
            var front = Target("ImageTarget" + nominal);
            var back = Target("ImageTarget" + nominal + "Back");
            view.Target = front.TrackableBehaviour;
            var positionChecker = new GameObject("BanknotePositionChecker").AddComponent<BanknotePositionChecker>();
            positionChecker.Banknotes.Add(new BanknoteTargets
            {
                Nominal = nominal,
                FrontTarget = front,
                BackTarget = back,
                Position1Checker = PoseChecker("Position1Checker", front.gameObject, Poses[nominal][0], Poses[nominal][1]),
                Position2Checker = PoseChecker("Position2Checker", front.gameObject, Poses[nominal][2], Poses[nominal][3])
            });

            SignCheck signCheck;
            if (isWebcam)
            {
                new GameObject("Main Camera").AddComponent<Camera>();
                var plane = new GameObject("OpenCVPlane");
                plane.AddComponent<MeshRenderer>();
                signCheck = plane.AddComponent<SignCheck>();
                var helper = plane.AddComponent<WebCamTextureToMatHelper>();
                helper.onInitialized = signCheck.OnWebCamTextureToMatHelperInited;
                helper.onDisposed = signCheck.OnWebCamTextureToMatHelperDisposed;
                signCheck.IsDebug = true;
            }
            else
            {
                var camera = new GameObject("ARCamera");
                signCheck = camera.AddComponent<SignCheck>();
                camera.AddComponent<VuforiaToMat>();
                new GameObject("VuforiaCameraController").AddComponent<VuforiaCameraController>().SignCheckScript = signCheck;
            }

            view.SignCheck = signCheck;
            signCheck.BanknotePositionChecker = positionChecker;
            signCheck.WaitTimeBeforeStop = waitTimeBeforeStop;
            signCheck.BanknoteBorderImage = new GameObject("BanknoteBorderImage").AddComponent<RawImage>();
            signCheck.CheckResultImage = new GameObject("CheckResultImage").AddComponent<RawImage>();
            signCheck.CheckResultImage.color = new Color(255, 255, 255, 0);
            signCheck.DebugText = new GameObject("DebugText").AddComponent<Text>();
            signCheck.BanknoteNameText = new GameObject("BanknoteNameText");
            signCheck.BanknoteNameText.AddComponent<Text>();
            signCheck.FilterButton = new GameObject("FilterButton");
            SignInfoScene.Child("Text", signCheck.FilterButton.transform).AddComponent<Text>();
            if (!isWebcam)
            {
                signCheck.FindBanknoteText = new GameObject("FindBanknoteText");
                signCheck.RotateBanknote = new GameObject("RotateBanknote");
                signCheck.BnkGreenAngleWarningRawImage = new GameObject("BnkGreenAngleWarningRawImage");
                signCheck.LightOnButton = new GameObject("LightOnButton");
                signCheck.LightOffButton = new GameObject("LightOffButton");
            }

            signCheck.DebugColorsRawImages = new GameObject("DebugColorsRawImages");
            signCheck.NormalColorRawImage = ColorImages(signCheck.DebugColorsRawImages, "NormalColorRawImage");
            signCheck.ReverceColorRawImage = ColorImages(signCheck.DebugColorsRawImages, "ReverceColorRawImage");
            return view;
        }

        public static void Run(string[] args)
        {
            if (args.Length >= 4 && args[0] == "frames")
            {
                WriteFrames(args[1], args[2], args[3] == "accept");
                Console.WriteLine("Frames written to " + Path.Combine(args[2], "front") + " and " + Path.Combine(args[2], "angle"));
                return;
            }

            if (args.Length < 2 || !Poses.ContainsKey(args[0]))
            {
                Console.WriteLine("usage: signcheck <200|2000> <folder> [webcam] [torch-on|torch-off|away|back|filter|filter-back|reset ...]"
                                  + " | signcheck frames <200|2000> <folder> <accept|notaccept>");
                return;
            }

            foreach (var frames in new[] { "front", "angle" })
            {
                var path = Path.Combine(args[1], frames);
                if (!Directory.Exists(path) || !Directory.EnumerateFiles(path).Any())
                {
                    Console.WriteLine("No camera frames in " + path + " (front/: the note held flat, angle/: tilted)");
                    return;
                }
            }

            var isWebcam = args.Length > 2 && args[2] == "webcam";
            // The scene's wait before "banknote not found" is short, so the away run ends soon.
            var view = Build(args[0], 3, isWebcam);
            try
            {
                var result = Check(view, args[1], args.Skip(isWebcam ? 3 : 2));
                if (result == "no result")
                {
                    Console.WriteLine("Result: no result within a minute");
                }
            }
            finally
            {
                // Ends the detector threads (SignCheck.OnDestroy stops them), so the program can exit.
                Host.Clear();
            }
        }

        public static void WriteFrames(string nominal, string folder, bool isGenuine)
        {
            if (nominal == "200")
            {
                SignCheck200Frames.Write(folder, isGenuine);
            }
            else
            {
                SignCheck2000Frames.Write(folder, isGenuine);
            }
        }

        /// <summary>
        /// Plays the host: holds the note in view in position 1's pose on folder/front's frames,
        /// tilts it into position 2's pose on folder/angle's frames when the screen asks for the
        /// second position, plays the taps, and prints what the screen shows. Frames run in real
        /// time (the detectors work on their own threads). Returns the last result: "Accept",
        /// "NotAccept", "banknote not found", or "no result" after a minute.
        /// </summary>
        public static string Check(View view, string folder, IEnumerable<string> tapArgs)
        {
            var taps = new Queue<string>(tapArgs);
            var signCheck = view.SignCheck;
            HoldInPose(view, folder, 0);
            VuforiaARController.Instance.StartVuforia();
            Host.Frame();
            Console.WriteLine("Screen: banknote name \"" + signCheck.BanknoteNameText.GetComponent<Text>().text + "\"");
            Console.WriteLine("Host: the note is held in view in position 1's pose; camera serves front/");
            view.Target.SetStatus(TrackableBehaviour.Status.TRACKED);
            PlayTaps(view, folder, taps, false);

            var result = "no result";
            string lastScreen = null;
            BanknotePosition lastPosition = null;
            var isShown = false;
            var tiltFrame = -1;
            var end = DateTime.Now.AddMinutes(1);
            for (var frame = 0; DateTime.Now < end; frame++)
            {
                Thread.Sleep(30);
                Host.Frame();
                var position = signCheck.CurrentBanknotePosition;
                if (position != lastPosition)
                {
                    Console.WriteLine("Position: " + PositionName(position));
                    lastPosition = position;
                    // The user takes a moment (10 frames) to tilt the note as asked; with no pose
                    // check in the plain-camera variant, the frames change at once.
                    tiltFrame = position != null && position == BanknotePositions.AngleBanknote ? frame + (view.IsWebcam ? 0 : 10) : -1;
                }

                if (frame == tiltFrame)
                {
                    Console.WriteLine("Host: the note is tilted into position 2's pose; camera serves angle/");
                    HoldInPose(view, folder, 1);
                    if (view.IsWebcam)
                    {
                        // The detectors are not held back until the note is tilted: the camera's
                        // next frame comes at once, so they see no more of front/.
                        Host.Frame();
                    }
                }

                var screen = DescribeScreen(signCheck);
                if (screen != lastScreen)
                {
                    Console.WriteLine("Screen: " + screen);
                    lastScreen = screen;
                }

                var shown = signCheck.CheckResultImage.color.a > 0;
                if (shown && !isShown)
                {
                    result = signCheck.CurrentSignCheckResult == SignCheckResult.Accept ? "Accept"
                        : signCheck.CurrentSignCheckResult == SignCheckResult.NotAccept ? "NotAccept" : "banknote not found";
                    Console.WriteLine("Result: " + result + " (" + ChangesLog(signCheck) + ")");
                }

                isShown = shown;
                if (shown && taps.Count == 0)
                {
                    break;
                }

                if (shown)
                {
                    PlayTaps(view, folder, taps, true);
                }
            }

            return result;
        }

        /// <summary>Plays taps up to the next reset; that one only when it is due (a result is shown).</summary>
        private static void PlayTaps(View view, string folder, Queue<string> taps, bool isResetDue)
        {
            while (taps.Count > 0 && (taps.Peek() != "reset" || isResetDue))
            {
                var tap = taps.Dequeue();
                Console.WriteLine("Tap: " + tap);
                switch (tap)
                {
                    case "torch-on":
                        view.SignCheck.OnLightOnButtonClick();
                        break;
                    case "torch-off":
                        view.SignCheck.OnLightOffButtonClick();
                        break;
                    case "away":
                        view.Target.SetStatus(TrackableBehaviour.Status.NO_POSE);
                        break;
                    case "back":
                        view.Target.SetStatus(TrackableBehaviour.Status.TRACKED);
                        break;
                    case "filter":
                    case "filter-back":
                        if (tap == "filter")
                        {
                            view.SignCheck.OnFilterClick();
                        }
                        else
                        {
                            view.SignCheck.OnFilterBackClick();
                        }

                        // The next frame shows the filtered view and the filter's name.
                        Host.Frame();
                        Console.WriteLine("Screen: filter \"" + view.SignCheck.FilterButton.transform.Find("Text").GetComponent<Text>().text + "\"");
                        break;
                    case "reset":
                        HoldInPose(view, folder, 0);
                        view.SignCheck.OnResetClick();
                        isResetDue = false;
                        break;
                    default:
                        Console.WriteLine("Unknown tap: " + tap);
                        break;
                }
            }
        }

        /// <summary>Puts the image target in position 1's (index 0) or 2's pose, and the camera on that view's frames.</summary>
        public static void HoldInPose(View view, string folder, int index)
        {
            var pose = Poses[view.Nominal];
            view.Target.transform.position = pose[2 * index];
            view.Target.transform.eulerAngles = pose[2 * index + 1];
            CameraDevice.Instance.FrameFolder = Path.Combine(folder, index == 0 ? "front" : "angle");
        }

        private static string PositionName(BanknotePosition position)
        {
            if (position == null)
            {
                return "none (the check has ended)";
            }

            var name = position == BanknotePositions.FrontBanknote ? "1 (front)" : "2 (angle)";
            return name + ", border " + position.BorderImagePath;
        }

        /// <summary>The active objects and the images shown.</summary>
        private static string DescribeScreen(SignCheck signCheck)
        {
            var parts = new List<string>();
            if (IsShown(signCheck.FindBanknoteText))
            {
                parts.Add("\"find the banknote\"");
            }

            if (IsShown(signCheck.RotateBanknote))
            {
                parts.Add("\"turn the banknote over\"");
            }

            if (signCheck.BanknoteBorderImage.gameObject.activeSelf && signCheck.BanknoteBorderImage.color.a > 0)
            {
                parts.Add("border");
            }

            if (IsShown(signCheck.BnkGreenAngleWarningRawImage))
            {
                parts.Add("pose warning (hold the note as the border shows)");
            }

            if (signCheck.CheckResultImage.color.a > 0)
            {
                parts.Add("result image " + ImageFile(signCheck.CheckResultImage.texture,
                    StringResources.SignAcceptedImagePath, StringResources.SignNotAcceptedImagePath));
            }

            if (signCheck.LightOnButton != null)
            {
                parts.Add(signCheck.LightOffButton.activeSelf ? "torch-off button" : signCheck.LightOnButton.activeSelf ? "torch-on button" : "no torch button");
            }

            return string.Join(", ", parts);
        }

        /// <summary>Whether the scene has the object (the plain-camera variant lacks some) and it is active.</summary>
        private static bool IsShown(GameObject gameObject)
        {
            return gameObject != null && gameObject.activeSelf;
        }

        /// <summary>The file among the resources' images whose bytes the texture was loaded from.</summary>
        private static string ImageFile(Texture texture, params StringResources[] resources)
        {
            var bytes = (texture as Texture2D)?.LoadedBytes;
            foreach (var resource in resources)
            {
                var path = StringResourcesHelper.GetResource(resource);
                if (bytes != null && bytes.SequenceEqual(AssetPath.GetFileBytes(path)))
                {
                    return Path.GetFileName(path);
                }
            }

            return "?";
        }

        private static string ChangesLog(SignCheck signCheck)
        {
            if (signCheck.ExtremumChangesCascade != null)
            {
                return "stripe " + signCheck.ExtremumChangesCascade.GetTextLog();
            }

            return signCheck.AveredgeColorChangesCascade != null ? signCheck.AveredgeColorChangesCascade.GetTextLog() : string.Empty;
        }

        private static OnFindTarget Target(string name)
        {
            var go = new GameObject(name);
            var onFind = go.AddComponent<OnFindTarget>();
            onFind.TrackableBehaviour = go.AddComponent<TrackableBehaviour>();
            return onFind;
        }

        private static ImageTargetPositionChecker PoseChecker(string name, GameObject target, Vector3 position, Vector3 rotation)
        {
            var checker = new GameObject(name).AddComponent<ImageTargetPositionChecker>();
            checker.Name = name;
            checker.Target = target;
            checker.PosX = position.x;
            checker.PosY = position.y;
            checker.PosZ = position.z;
            checker.RotX = rotation.x;
            checker.RotY = rotation.y;
            checker.RotZ = rotation.z;
            return checker;
        }

        private static GameObject ColorImages(GameObject parent, string name)
        {
            var images = SignInfoScene.Child(name, parent.transform);
            foreach (var child in new[] { "Num0_2", "Num0_1", "Num2", "BgColor" })
            {
                SignInfoScene.Child(child, images.transform).AddComponent<RawImage>();
            }

            return images;
        }
    }
}
