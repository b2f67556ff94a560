/*
 * Builds the sign-check help screen for one nominal from bare GameObjects, runs one host frame,
 * then prints the title, the rotate text, and each image's expected path beside the size of the
 * texture that was loaded, before tapping the check button. Build clears the host and seeds
 * DataTransferer.TransferObject before creating the behaviour, so the frame sees the nominal and
 * modification. Run sets the not-show toggle from the arguments before the tap and reads the
 * NotShowSignHelp player pref afterwards.
 */
using System;
using System.Linq;
using Assets.Scenes.SignCheckHelp;
using Assets.Scripts;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// `help &lt;nominal&gt; [dont-show]`: the sign-check help screen for a nominal, then its check button.
    /// </summary>
    public static class HelpScene
    {
        /// <summary>The help scene: its SignCheckHelp wired to a title, a toggle, the images and the menu.</summary>
        public static SignCheckHelp Build(string nominal)
        {
            Host.Clear();
            // The banknotes screen stores the chosen note before the help opens.
            DataTransferer.TransferObject.Nominal = nominal;
            // The modification is fixed at 2017, the same one NavigateScene's image paths use.
            DataTransferer.TransferObject.Modification = "2017";

            var help = new GameObject("SignCheckHelp").AddComponent<SignCheckHelp>();
            help.Title = new GameObject("Title").AddComponent<Text>();
            help.NotShowToggle = new GameObject("NotShowToggle").AddComponent<Toggle>();
            help.ActionBetweenPosition = new GameObject("ActionBetweenPosition").AddComponent<Text>();
            // The image fields hold GameObjects; ImageObject gives each one a RawImage, which
            // PrintImage reads back.
            help.Num1RawImage = ImageObject("Num1RawImage");
            help.Num2RawImage = ImageObject("Num2RawImage");
            help.HelpImage1RawImage = ImageObject("HelpImage1RawImage");
            help.HelpImage2RawImage = ImageObject("HelpImage2RawImage");
            help.SignCheckButtonRawImage = ImageObject("SignCheckButtonRawImage");
            // The menu comes from NavigateScene.BuildMenu, so MenuLayout can read its Buttons
            // child.
            help.MenuPanel = NavigateScene.BuildMenu();
            return help;
        }

        public static void Run(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("usage: help <nominal> [dont-show]");
                return;
            }

            string nominal = args[0];
            SignCheckHelp help = Build(nominal);
            // The screen's texts and textures are read after this frame, not straight after Build.
            Host.Frame();

            Console.WriteLine("Title: " + help.Title.text);
            Console.WriteLine("Rotate text: \"" + help.ActionBetweenPosition.text + "\"");
            PrintImage("Number 1", help.Num1RawImage, SignCheckHelper.GetSignHelpNum1ByNominal(nominal));
            PrintImage("Number 2", help.Num2RawImage, SignCheckHelper.GetSignHelpNum2ByNominal(nominal));
            PrintImage("Help image 1", help.HelpImage1RawImage, SignCheckHelper.GetSignHelpImage1ByNominal(nominal));
            PrintImage("Help image 2", help.HelpImage2RawImage, SignCheckHelper.GetSignHelpImage2ByNominal(nominal));
            PrintImage("Check button", help.SignCheckButtonRawImage, SignCheckHelper.GetCameraImageByNominal(nominal));
            Console.WriteLine("Orientation: " + Screen.orientation + ", menu " + NavigateScene.MenuLayout(help.MenuPanel));

            // Contains looks at every argument, so dont-show counts in any position; without it
            // the toggle is set off explicitly.
            help.NotShowToggle.isOn = args.Contains("dont-show");
            Console.WriteLine("Tap: check (\"don't show again\" " + (help.NotShowToggle.isOn ? "on" : "off") + ")");
            // The tap comes after the toggle is set, so it sees the chosen state; the pref is
            // printed after it.
            help.OnCheckBanknoteSignCall();
            Console.WriteLine("NotShowSignHelp = " + PlayerPrefs.GetInt("NotShowSignHelp"));
        }

        private static GameObject ImageObject(string name)
        {
            var go = new GameObject(name);
            go.AddComponent<RawImage>();
            return go;
        }

        /// <summary>The path is the one SignCheckHelper gives; the size is that of the texture the screen loaded.</summary>
        private static void PrintImage(string label, GameObject go, string path)
        {
            Texture texture = go.GetComponent<RawImage>().texture;
            Console.WriteLine(label + ": " + path + " (" + texture.width + "x" + texture.height + ")");
        }
    }
}
