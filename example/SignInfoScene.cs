/*
 * Builds the 2017 200-ruble note's sign info screen on the host, plays taps against it and prints
 * what it shows after each one. RegisterPrefabs registers the objects the screen loads from
 * Resources. Build clears the host, registers those prefabs, and stores the banknote and sign in
 * DataTransferer. It then makes the canvas tree, wiring each SignInfoScreen field to the part made
 * for it, and runs the frames of one tap. Run reads the sign id and key=value options, calls
 * Build, and for each remaining argument calls Tap and then Print. Tap and Swipe drive the screen
 * through its click handlers and the static Input touches and acceleration; Print reads the wired
 * parts back.
 */
using System;
using System.Globalization;
using System.Linq;
using Assets.Scenes.SignInfoScreen.KippSign;
using Assets.Scenes.SignInfoScreen.LumenSign;
using Assets.Scenes.SignInfoScreen.OVISign;
using Assets.Scenes.SignInfoScreen.OVMISign;
using Assets.Scenes.SignInfoScreen.SecurityThread;
using Assets.Scripts;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// `signinfo &lt;sign-id&gt; [lang=rus|eng] [side=1|2] &lt;tap…&gt;`: the sign info screen of the 200-ruble
    /// note of 2017, opened on a sign. Taps: next, prev, swipe-left, swipe-right (starting on the
    /// text), description, action, tilt:&lt;x&gt;,&lt;y&gt;,&lt;z&gt; (the accelerometer), back.
    /// </summary>
    public static class SignInfoScene
    {
        /// <summary>Frames run after each tap: half a second.</summary>
        public const int FramesPerTap = 15;

        /// <summary>Where a swipe on the text starts.</summary>
        public static readonly Vector2 TextPoint = new Vector2(540, 500);

        /// <summary>What the screen shows and what the host taps.</summary>
        public class Objects
        {
            /// <summary>
            /// The screen component on the root canvas; the other fields are the parts Tap drives
            /// and Print reads back, kept here so neither has to search the tree.
            /// </summary>
            public SignInfoScreen Screen;
            public Text Name;
            public Text Description;
            public Text Title;
            public Transform Marks;
            public Transform Elements;
            public BanknoteTransformer Transformer;
            public SignInfoModeSwitcher Switcher;
            public GameObject TextDescription;
            public Animator Picture;
            public Animator Helps;
            public Text HelpText;
        }

        /// <summary>
        /// Makes the named child through Child and adds T to it; the out object lets a caller add
        /// more components to the same child or wire the object itself.
        /// </summary>
        private static T Add<T>(string name, Transform parent, out GameObject go) where T : Component
        {
            go = Child(name, parent);
            return go.AddComponent<T>();
        }

        private static T Add<T>(string name, Transform parent) where T : Component
        {
            // Same as the overload above, for callers that need only the component.
            return Add<T>(name, parent, out _);
        }

        /// <summary>A new object under parent, as the other scene builders make them too.</summary>
        internal static GameObject Child(string name, Transform parent)
        {
            var go = new GameObject(name);
            // With worldPositionStays false the new object keeps its local position, rotation and
            // scale, so it sits at the parent's origin and is not shifted to keep a world pose.
            go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>The prefabs SignInfoScreen loads from Resources, as the project's prefabs are made.</summary>
        public static void RegisterPrefabs()
        {
            // Each object is registered under the Resources path the screen loads it by; the key
            // must match that path exactly.
            var mark = new GameObject("Button [Sign mark]");
            mark.AddComponent<RawImage>();
            mark.AddComponent<Button>();
            Host.RegisterPrefab("Prefabs/Button [Sign mark]", mark);

            var loupe = new GameObject("Canvas [Loupe]").AddComponent<LoupeScript>();
            // The scaled banknote canvas sits inside the loupe canvas, so moving the loupe moves
            // the magnified image with it.
            loupe.CanvasLoupe = Add<Canvas>("Canvas", loupe.transform);
            loupe.CanvasScaledImage = Add<Canvas>("Canvas [ScaledBanknote]", loupe.CanvasLoupe.transform);
            // 600 by 270 is also the sign picture's size in Build, so the magnified copy matches
            // the picture it enlarges.
            loupe.CanvasScaledImage.GetComponent<RectTransform>().sizeDelta = new Vector2(600, 270);
            Add<RawImage>("RawImage [Banknote]", loupe.CanvasScaledImage.transform);
            loupe.MoveSpeed = 100;
            // The screen size is 1080 by 1920; TextPoint and the other swipe start, both at x 540,
            // lie on its vertical centre line.
            loupe.ScreenWidth = 1080;
            loupe.ScreenHeight = 1920;
            Host.RegisterPrefab("Prefabs/Sign/Canvas [Loupe]", loupe.gameObject);

            var kipp = new GameObject("KippSign").AddComponent<KippDemonstration>();
            // Describe reads these two images' alpha back to report the kipp demonstration.
            kipp.KippRawImageX = Add<RawImage>("RawImage [X]", kipp.transform);
            kipp.KippRawImageY = Add<RawImage>("RawImage [Y]", kipp.transform);
            Host.RegisterPrefab("Prefabs/Sign/KippSign", kipp.gameObject);

            var ovi = new GameObject("OVISign").AddComponent<OVIDemonstration>();
            // Describe reports the alpha of these two images for the OVI demonstration.
            ovi.OVIRawImageTop = Add<RawImage>("RawImage [Top]", ovi.transform);
            ovi.OVIRawImageBottom = Add<RawImage>("RawImage [Bottom]", ovi.transform);
            Host.RegisterPrefab("Prefabs/Sign/OVISign", ovi.gameObject);

            var ovmi = new GameObject("OVMISign").AddComponent<OVMIDemonstration>();
            ovmi.EmptyBackgroundRawImage = Add<RawImage>("RawImage [Empty]", ovmi.transform);
            ovmi.BackgroundOVMIRawImage = Add<RawImage>("RawImage [Background]", ovmi.transform);
            // Describe reads the _AlphaX and _AlphaY floats of this image's material to place the
            // gloss.
            ovmi.GlossyOVMIRawImage = Add<RawImage>("RawImage [Glossy]", ovmi.transform);
            Host.RegisterPrefab("Prefabs/Sign/OVMISign", ovmi.gameObject);

            var thread = new GameObject("SecurityThread").AddComponent<SecurityThreadDemonstration>();
            thread.BgRawImage = Add<RawImage>("RawImage [Bg]", thread.transform);
            thread.MaskRawImage = Add<RawImage>("RawImage [Mask]", thread.transform);
            // Describe reports the local positions of set 1 and set 2, and set 3's alpha while set
            // 3 is active.
            thread.Set1RawImage = Add<RawImage>("RawImage [Set1]", thread.transform);
            thread.Set2RawImage = Add<RawImage>("RawImage [Set2]", thread.transform);
            thread.Set3RawImage = Add<RawImage>("RawImage [Set3]", thread.transform);
            Host.RegisterPrefab("Prefabs/Sign/SecurityThread", thread.gameObject);

            var lumen = new GameObject("LumenSign").AddComponent<LumenDemonstration>();
            lumen.BackBanknote = Add<RawImage>("RawImage [BackBanknote]", lumen.transform);
            // BackImages and FrontImages start empty; Describe counts their children and reads a
            // RawImage from each child, so any child put there needs one.
            lumen.BackImages = Child("BackImages", lumen.transform);
            lumen.GrayMask = Add<RawImage>("RawImage [GrayMask]", lumen.transform);
            lumen.FrontImages = Child("FrontImages", lumen.transform);
            Host.RegisterPrefab("Prefabs/Sign/LumenSign", lumen.gameObject);

            var touch = new GameObject("TouchSign").AddComponent<TouchSignDemonstration>();
            touch.SignImage = Child("Image", touch.transform).GetComponent<RectTransform>();
            touch.SignRawImage = Add<RawImage>("RawImage", touch.SignImage).rectTransform;
            touch.SignRawImage.anchorMin = new Vector2(0, 0);
            // Anchors at 0 and 1 stretch the sign's raw image over the Image object that holds it.
            touch.SignRawImage.anchorMax = new Vector2(1, 1);
            touch.Finger = Add<RawImage>("Finger", touch.transform).rectTransform;
            Host.RegisterPrefab("Prefabs/Sign/TouchSign", touch.gameObject);
        }

        /// <summary>
        /// The scene as it is wired, opened on sign signId of the given side (the signs screen sets
        /// the banknote and side), after the frames of a tap.
        /// </summary>
        public static Objects Build(long signId, string side = "1")
        {
            // Host.Clear removes the previous scene's objects, so each Build starts from an empty
            // host; the prefabs are registered only after it.
            Host.Clear();
            // The database is copied before any component is added, so it is in place when the
            // frames at the end of Build start the screen's components.
            DbConnection.CopyDbToLocal();
            RegisterPrefabs();
            DataTransferer.TransferObject = new BanknoteData { Nominal = "200", Modification = "2017", Side = side };
            // Print reads SignInfoObject back after each tap, so it reports whichever sign id is
            // stored there at that moment.
            DataTransferer.SignInfoObject = signId;
            var o = new Objects();

            var root = new GameObject("Canvas [Actions]");
            root.AddComponent<Canvas>();
            // The accelerometer input, the imposer and the screen all share the root canvas; the
            // imposer is also handed to the helps controller below.
            root.AddComponent<AccelerometerInput>();
            var imposer = root.AddComponent<SignInfoScreenImposer>();
            var s = o.Screen = root.AddComponent<SignInfoScreen>();

            var bottom = Child("Canvas [Bottom]", root.transform).transform;
            foreach (var name in new[] { "Button [Description]", "Button [Action]" })
            {
                // Both buttons get the same children, an image and a label, which is why one loop
                // makes them.
                Add<Button>(name, bottom, out var button);
                Add<RawImage>("RawImage", button.transform);
                Add<Text>("Text [lbl]", button.transform);
            }
            // The slider's two labels and its handle are the parts the switcher changes when Tap
            // plays "action" through ToggleSliderValue.
            var switcher = o.Switcher = Add<SignInfoModeSwitcher>("Slider [Mode]", bottom, out var slider);
            slider.AddComponent<Slider>();
            switcher.ActionsCanvas = root.GetComponent<Canvas>();
            switcher.Text1 = Add<Text>("Text [View]", slider.transform);
            switcher.Text2 = Add<Text>("Text [Action]", slider.transform);
            switcher.Handle = Add<Image>("Handle", slider.transform).gameObject;
            switcher.ColorInactive = Color.white;
            s.SignInfoModeSwitcher = switcher;

            s.ContentCanvas = Add<Canvas>("Canvas [Content]", root.transform, out var content);
            // The changer, the content animator and the orientation component sit together on the
            // content canvas above the picture and the text.
            var changer = content.AddComponent<BanknoteSignChanger>();
            content.AddComponent<Animator>();
            content.AddComponent<SignInfoOrientation>();

            var pictureArea = Child("Canvas [PictureArea]", content.transform);
            s.SignPictureCanvas = Add<Canvas>("Canvas [SignPicture]", pictureArea.transform, out var picture);
            picture.GetComponent<RectTransform>().sizeDelta = new Vector2(600, 270);
            o.Picture = picture.AddComponent<Animator>();
            var transformer = o.Transformer = s.BanknoteTransformer = picture.AddComponent<BanknoteTransformer>();
            transformer.SignPicture = s.SignPictureCanvas;
            // Tilt is limited to 30 degrees on each axis; Print shows the transformer's current
            // RotationX and RotationY.
            transformer.MaxAngleX = transformer.MaxAngleY = 30;
            // The "SignInfo TouchSignShow" clip drives these; the host holds one of its frames.
            transformer.TouchSignImageSize = transformer.TouchSignFingerScale = 1;
            transformer.TouchSignBorderSize = 4;
            transformer.TouchSignFingerPosition = 30;
            // The "ChangeSign" clip ends with the picture moved onto the new sign: the host holds that end.
            changer.SignPicture = s.SignPictureCanvas;
            changer.IsMove = true;
            changer.MoveValue = 1;
            Add<RawImage>("RawImage [Banknote]", picture.transform);
            o.Elements = Child("BanknoteElements", picture.transform).transform;
            s.SignSelectionBackground = Add<Image>("Image [SelectionBackground]", picture.transform);
            s.SignSelectionImage = Add<Image>("Image [Selection]", picture.transform);
            // Anchors at 0 and 1 with a zero sizeDelta make each selection image exactly cover the
            // sign picture.
            foreach (var image in new[] { s.SignSelectionBackground, s.SignSelectionImage })
            {
                image.rectTransform.anchorMin = new Vector2(0, 0);
                image.rectTransform.anchorMax = new Vector2(1, 1);
                image.rectTransform.sizeDelta = new Vector2(0, 0);
            }
            s.CanvasForSignMarks = Add<Canvas>("Canvas [SignMarks]", picture.transform);
            o.Marks = s.CanvasForSignMarks.transform;

            o.TextDescription = Child("Canvas [TextDescription]", content.transform);
            o.TextDescription.AddComponent<Animator>();
            o.TextDescription.AddComponent<VerticalLayoutGroup>();
            var shadow = Child("Shadow", o.TextDescription.transform);
            var scroll = Child("Scroll View", o.TextDescription.transform);
            s.DescriptionContent = Child("Content", scroll.transform);
            // The padding is 20 on the left and right and 15 at the top; the bottom stays at its
            // default.
            s.DescriptionContent.AddComponent<VerticalLayoutGroup>().padding = new RectOffset { left = 20, right = 20, top = 15 };
            // The screen's Name and Description fields get the text objects, while Objects keeps
            // their Text components for Print.
            o.Name = Add<Text>("Text [Name]", s.DescriptionContent.transform, out s.Name);
            o.Description = Add<Text>("Text [Description]", s.DescriptionContent.transform, out s.Description);
            var scaler = s.DescriptionContent.AddComponent<DescriptionContentScaler>();
            scaler.Name = s.Name;
            scaler.Description = s.Description;
            scaler.DescriptionContent = s.DescriptionContent;
            var panel = o.TextDescription.AddComponent<SignDescriptionPanelController>();
            panel.TextSignName = s.Name;
            panel.TextSignDescription = s.Description;
            panel.ScrollView = scroll;
            panel.Shadow = shadow;
            panel.DescriptionContent = s.DescriptionContent;
            panel.ObjectTextDescription = o.TextDescription;
            // The panel is given the picture area as its content canvas, so opening the text panel
            // can act on the picture above it.
            panel.CanvasContent = pictureArea;

            o.Title = Add<Text>("Text [Title]", content.transform, out s.TextTitle);
            // The title's colour is set from the sign type, and Print shows it in hex, so the
            // title colour follows the sign.
            var colors = s.UIColorChangeScript = s.TextTitle.AddComponent<InitColorBySignType>();
            colors.Images = new[] { s.TextTitle };
            colors.IsInitBySignType = true;

            s.Helps = Child("Canvas [Helps]", root.transform);
            o.Helps = s.Helps.AddComponent<Animator>();
            var helps = s.Helps.AddComponent<HelpsController>();
            helps.Slide1 = Add<RawImage>("Slide1", s.Helps.transform).gameObject;
            helps.Slide2 = Add<RawImage>("Slide2", s.Helps.transform).gameObject;
            helps.Slide3 = Add<RawImage>("Slide3", s.Helps.transform).gameObject;
            // The helps text goes to both the controller and Objects; Print quotes it only when it
            // is not empty.
            o.HelpText = Add<Text>("Text [Info]", s.Helps.transform, out helps.InfoText);
            helps.SignInfoScreenImposer = imposer;

            // Runs one tap's worth of frames so that the screen's start-up has run before the
            // first Print.
            Host.Frames(FramesPerTap);
            return o;
        }

        /// <summary>
        /// A one-finger swipe by dx pixels, pressed first on the text (the text's pointer-down event
        /// fires) or elsewhere; the gesture plug-in sees it frame by frame.
        /// </summary>
        public static void Swipe(Objects o, float dx, bool onText)
        {
            // The other start point, y 1500 on a 1920-high screen, lies well below the text, so
            // that swipe does not begin on it.
            var start = onText ? TextPoint : new Vector2(540, 1500);
            Input.touches = new[] { new Touch { position = start, phase = TouchPhase.Began } };
            if (onText)
            {
                // Called in the same frame as the Began touch, as the text's own pointer-down
                // event would fire.
                o.Screen.OnTextInfoPointerDown();
            }
            Host.Frame();
            // Three steps of dx/3 each: with dx -300 the finger moves to 440, 340 and then 240,
            // each time with a delta of -100, and the third step ends the touch.
            for (int i = 1; i <= 3; i++)
            {
                var phase = i == 3 ? TouchPhase.Ended : TouchPhase.Moved;
                var position = new Vector2(start.x + dx * i / 3, start.y);
                Input.touches = new[] { new Touch { position = position, deltaPosition = new Vector2(dx / 3, 0), phase = phase } };
                Host.Frame();
            }
            // Clearing the touches leaves no finger down for the frames that follow.
            Input.touches = new Touch[0];
        }

        public static void Tap(Objects o, string tap)
        {
            switch (tap)
            {
                // Each case calls the handler the matching button or gesture would call; every tap
                // except an unknown one then runs FramesPerTap frames.
                case "next": o.Screen.OnNextBntClick(); break;
                case "prev": o.Screen.OnPrevBntClick(); break;
                case "swipe-left": Swipe(o, -300, true); break;
                case "swipe-right": Swipe(o, 300, true); break;
                case "description": o.Screen.OnSignDescriptionClicked(o.TextDescription); break;
                case "action": o.Switcher.ToggleSliderValue(); break;
                case "back": Input.PressKey(KeyCode.Escape); break;
                default:
                    if (!tap.StartsWith("tilt:"))
                    {
                        Console.WriteLine("Unknown tap: " + tap);
                        return;
                    }
                    // Skips the five characters of "tilt:" and parses with the invariant culture,
                    // so "0.1,-0.5,0" gives (0.1, -0.5, 0); fewer than three values make v[2]
                    // throw.
                    var v = tap.Substring(5).Split(',').Select(p => float.Parse(p, CultureInfo.InvariantCulture)).ToArray();
                    Input.acceleration = new Vector3(v[0], v[1], v[2]);
                    break;
            }
            Host.Frames(FramesPerTap);
        }

        private static string F(float v)
        {
            // Values under 0.005 in size print as 0, so tiny or negative near-zero values show no
            // "-0"; otherwise up to two decimals, for example 1.236 gives "1.24".
            return (Math.Abs(v) < 0.005f ? 0 : v).ToString("0.##", CultureInfo.InvariantCulture);
        }

        public static string Hex(Color c)
        {
            // Each channel is capped at 1 and scaled to 0..255 before rounding, and alpha is left
            // out: (1, 0.5, 0) gives 255, 128, 0, so "FF8000".
            return string.Concat(new[] { c.r, c.g, c.b }.Select(v => ((int)Math.Round(Math.Min(v, 1) * 255)).ToString("X2")));
        }

        /// <summary>One line for a demonstration object: what it shows now.</summary>
        public static string Describe(Transform element)
        {
            var go = element.gameObject;
            string Alpha(RawImage image) => F(image.color.a);
            // The components are checked in a fixed order and the first match decides the line; an
            // element with none of them gives an empty string.
            if (go.GetComponent<LoupeScript>() is LoupeScript loupe)
                return "loupe at " + loupe.CanvasLoupe.GetComponent<RectTransform>().anchoredPosition
                       + ", magnified x" + F(loupe.CanvasScaledImage.transform.localScale.x)
                       + (loupe.IsAutoMove ? ", moving by itself" : ", moved by touch");
            if (go.GetComponent<KippDemonstration>() is KippDemonstration kipp)
                return "kipp image X alpha " + Alpha(kipp.KippRawImageX) + ", Y alpha " + Alpha(kipp.KippRawImageY);
            if (go.GetComponent<OVIDemonstration>() is OVIDemonstration ovi)
                return "OVI top alpha " + Alpha(ovi.OVIRawImageTop) + ", bottom alpha " + Alpha(ovi.OVIRawImageBottom);
            if (go.GetComponent<OVMIDemonstration>() is OVMIDemonstration ovmi)
            {
                var floats = ovmi.GlossyOVMIRawImage.material.Floats;
                // A float the material does not hold prints as "-", so an unset gloss still gives
                // a full line.
                return ovmi.SignShowType + " gloss at (" + string.Join(", ", new[] { "_AlphaX", "_AlphaY" }
                    .Select(k => floats.TryGetValue(k, out var f) ? F(f) : "-")) + ")";
            }
            if (go.GetComponent<SecurityThreadDemonstration>() is SecurityThreadDemonstration thread)
                return thread.SignShowType + " set1 at " + thread.Set1RawImage.transform.localPosition
                       + ", set2 at " + thread.Set2RawImage.transform.localPosition
                       + (thread.Set3RawImage.gameObject.activeSelf ? ", image alpha " + Alpha(thread.Set3RawImage) : "");
            // Alphas of the back images come before those of the front ones, and each distinct
            // value appears once, so six images at 1 and 0.5 print as "1/0.5".
            if (go.GetComponent<LumenDemonstration>() is LumenDemonstration lumen)
                return "lumen back note alpha " + Alpha(lumen.BackBanknote) + ", " + lumen.BackImages.transform.childCount
                       + " images behind and " + lumen.FrontImages.transform.childCount + " in front, alpha "
                       + string.Join("/", new[] { lumen.BackImages, lumen.FrontImages }.SelectMany(g => Enumerable
                           .Range(0, g.transform.childCount).Select(i => Alpha(g.transform.GetChild(i).GetComponent<RawImage>())))
                           .Distinct());
            if (go.GetComponent<TouchSignDemonstration>() is TouchSignDemonstration touch)
                return "finger moves " + (touch.HandMoveHorisontal ? "horizontally" : "vertically") + ", at "
                       + touch.Finger.localPosition;
            return "";
        }

        public static void Print(Objects o, string step)
        {
            var s = o.Screen;
            Console.WriteLine("[" + step + "] sign " + DataTransferer.SignInfoObject + ", " + s.CurrentSignShowType);
            Console.WriteLine("  Name: " + o.Name.text);
            Console.WriteLine("  Description: " + o.Description.text);
            Console.WriteLine("  Title: " + o.Title.text + " (" + Hex(o.Title.color) + ")");
            // Each mark is shown by the hex colour of its RawImage, in child order, separated by
            // spaces.
            Console.WriteLine("  Marks: " + string.Join(" ", Enumerable.Range(0, o.Marks.childCount)
                .Select(i => Hex(o.Marks.GetChild(i).GetComponent<RawImage>().color))));
            var rect = s.SignPictureCanvas.GetComponent<RectTransform>();
            var t = o.Transformer;
            // A null animator state prints as "-"; a disabled picture animator is reported as
            // action mode.
            Console.WriteLine("  Picture: " + (o.Picture.State ?? "-") + ", pivot " + rect.pivot + ", tilt x " + F(t.RotationX)
                              + " y " + F(t.RotationY) + ", lumen " + F(t.LumenValue)
                              + (o.Picture.enabled ? "" : ", action mode"));
            for (int i = 0; i < o.Elements.childCount; i++)
            {
                Console.WriteLine("  " + o.Elements.GetChild(i).name + ": " + Describe(o.Elements.GetChild(i)));
            }
            Console.WriteLine("  Text panel: " + (o.TextDescription.GetComponent<Animator>().State ?? "-")
                              + ", helps: " + (o.Helps.State ?? "-") + (o.HelpText.text == "" ? "" : " \"" + o.HelpText.text + "\""));
        }

        public static void Run(string[] args)
        {
            // The first argument must be a whole-number sign id; without it only the usage line is
            // printed.
            if (args.Length == 0 || !long.TryParse(args[0], out var signId))
            {
                Console.WriteLine("usage: signinfo <sign-id> [lang=rus|eng] [side=1|2] <tap...>");
                return;
            }
            // Any later argument holding '=' is an option, split into a key and the part after the
            // first '='; a repeated key makes ToDictionary throw. The rest are taps, played in
            // order.
            var options = args.Skip(1).Where(a => a.Contains('=')).ToDictionary(a => a.Split('=')[0], a => a.Split('=')[1]);
            if (options.TryGetValue("lang", out var lang))
            {
                // Stored before Build so the screen finds it when it starts; any value other than
                // "eng" selects Russian.
                PlayerPrefs.SetInt("Language", (int)(lang == "eng" ? Language.Eng : Language.Rus));
            }
            var o = Build(signId, options.TryGetValue("side", out var side) ? side : "1");
            Print(o, "open");
            foreach (var tap in args.Skip(1).Where(a => !a.Contains('=')))
            {
                Tap(o, tap);
                Print(o, tap);
            }
        }
    }
}
