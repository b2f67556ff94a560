/*
 * Taps the recognition button on a simulated Android device with scripted permission answers and,
 * if asked, the warning's settings button. Run reads answers through Answers, along with an
 * optional sdk level and the settings flag. Build wires the panel, and SetDevice resets
 * AndroidDevice and records either a scripted answer or an earlier grant for every permission name
 * behind the camera and the files. Each tap is followed by a host frame and Print, which reports
 * the warning, its text, whether Vuforia has initialised and the back scene.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

namespace Example
{
    /// <summary>
    /// `recognition &lt;grant|deny|never|granted&gt; [&lt;files answer&gt;] [settings] [sdk:&lt;level&gt;]`: the recognition
    /// button with the user's answers to the permission request (the first answer is the camera's, and the
    /// files' too unless a second is given; "granted" means granted before), then the warning's settings button.
    /// </summary>
    public static class RecognitionScene
    {
        /// <summary>
        /// A null value means the permission was granted before; TryGetValue still tells such a hit
        /// apart from an unknown word.
        /// </summary>
        private static readonly Dictionary<string, PermissionAnswer?> Answers = new Dictionary<string, PermissionAnswer?>
        {
            { "grant", PermissionAnswer.Grant }, { "deny", PermissionAnswer.Deny },
            { "never", PermissionAnswer.DenyAndDontAskAgain }, { "granted", null },
        };

        /// <summary>The recognition panel: its controller wired to the warning, its text and the close icon.</summary>
        public static AutoDetectLoadController Build()
        {
            Host.Clear();
            // BackScene starts empty so Print shows only what the taps set.
            DataTransferer.BackScene = null;
            var controller = new GameObject("AutoDetectPanel").AddComponent<AutoDetectLoadController>();
            controller.AutoDetectWarning = new GameObject("AutoDetectWarning");
            var text = new GameObject("WarningText");
            text.transform.parent = controller.AutoDetectWarning.transform;
            controller.WarningTextEl = text.AddComponent<Text>();
            controller.CloseIcon = new GameObject("CloseIcon").GetComponent<RectTransform>();
            return controller;
        }

        /// <summary>The device: its SDK level and what the user answers for the camera and the files (null: granted before).</summary>
        public static void SetDevice(int sdk, PermissionAnswer? camera, PermissionAnswer? files)
        {
            AndroidDevice.SdkLevel = sdk;
            // Both tables are emptied first so no grant or answer from an earlier setup is kept.
            AndroidDevice.GrantedPermissions.Clear();
            AndroidDevice.PermissionAnswers.Clear();
            Answer(AndroidPermission.Camera, camera);
            Answer(AndroidPermission.Files, files);
        }

        private static void Answer(AndroidPermission permission, PermissionAnswer? answer)
        {
            // One permission can stand for several constant names, and each gets the same answer
            // or grant.
            foreach (string name in AndroidPermissionHelper.GetAndroidPermissionConstants(permission))
            {
                if (answer.HasValue)
                {
                    // The indexer replaces any answer already set for that name.
                    AndroidDevice.PermissionAnswers[name] = answer.Value;
                }
                else
                {
                    AndroidDevice.GrantedPermissions.Add(name);
                }
            }
        }

        public static void Run(string[] args)
        {
            var given = new List<PermissionAnswer?>();
            // Without an sdk argument the device's current level is kept.
            int sdk = AndroidDevice.SdkLevel;
            bool settings = false;
            foreach (string arg in args)
            {
                if (Answers.TryGetValue(arg, out PermissionAnswer? answer))
                {
                    given.Add(answer);
                }
                else if (arg == "settings")
                {
                    settings = true;
                }
                else if (!arg.StartsWith("sdk:") || !int.TryParse(arg.Substring(4), out sdk))
                {
                    Console.WriteLine("usage: recognition <grant|deny|never|granted> [<files answer>] [settings] [sdk:<level>]");
                    return;
                }
            }
            // With no answer given, the camera and the files both answer Grant.
            if (given.Count == 0)
            {
                given.Add(PermissionAnswer.Grant);
            }

            AutoDetectLoadController controller = Build();
            // The first answer is the camera's; the files take the second if there is one, else
            // the first. For example, deny gives deny to both, and grant never gives the camera
            // grant and the files never; answers past the second are ignored.
            SetDevice(sdk, given[0], given[given.Count > 1 ? 1 : 0]);
            Host.Frame();

            Console.WriteLine("Tap: recognition (Android SDK " + sdk + ")");
            controller.OpenAutoDetectScene(Scenes.FirstScene);
            Host.Frame();
            Print(controller);

            if (settings)
            {
                Console.WriteLine("Tap: open settings");
                controller.OpenAppSettings();
                Host.Frame();
                Print(controller);
            }
        }

        private static void Print(AutoDetectLoadController controller)
        {
            Console.WriteLine("Warning shown: " + (controller.AutoDetectWarning.activeSelf ? "yes" : "no")
                              + (controller.WarningTextEl.text.Length > 0 ? ", text: " + controller.WarningTextEl.text : string.Empty));
            Console.WriteLine("Vuforia initialised: " + (VuforiaRuntime.Instance.HasInitialized ? "yes" : "no")
                              + ", back scene: " + (DataTransferer.BackScene?.ToString() ?? "none"));
        }
    }
}
