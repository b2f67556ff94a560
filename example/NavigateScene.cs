/*
 * Walks between the app's screens: Build wires the behaviours a named scene has, Play applies one
 * tap to them, and Run feeds taps in order, rebuilding after any tap that loads a scene. A load is
 * detected by SceneManager.LoadedScenes growing across the tap and a host frame. The active
 * scene's name then picks the screen, and a name Build doesn't know yields one that answers only
 * back and open. Show runs a frame and prints the shared selection and whatever parts the screen
 * has.
 */
using System;
using Assets.Scripts;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// `navigate &lt;tap…&gt;`: starts on the banknotes screen; each tap is played on the screen now shown and,
    /// when it loads a scene, that scene's screen is built. Taps: select:&lt;nominal&gt;,&lt;modification&gt;[,&lt;side&gt;],
    /// banknotes, signs, settings, back, menu, menu-hide, rotate:&lt;ScreenOrientation&gt;, open:&lt;scene&gt;.
    /// </summary>
    public static class NavigateScene
    {
        /// <summary>The behaviours of one scene's screen (null where the scene has none).</summary>
        public class ScreenObjects
        {
            /// <summary>
            /// Name is the scene Build was given; every other field stays null unless that scene's
            /// case sets it, and Play and Show use those nulls to decide which taps and lines
            /// apply.
            /// </summary>
            public string Name;
            public GoToSignsSceneFromBanknotes Banknote;
            public InitImage BanknoteImage;
            public GoToBanknotesScreen ToBanknotes;
            public GoToSignsSceneFromSignCheck ToSigns;
            public GoToSettingsScene ToSettings;
            public MenuPanel Menu;
            public Material Material;
            public RectTransform Rotated;
        }

        /// <summary>A menu panel as the screens wire it: an Animator, the MenuPanel and its Buttons.</summary>
        public static MenuPanel BuildMenu()
        {
            var go = new GameObject("MenuPanel");
            // The Animator sits on the panel object itself; Play prints its State after menu taps.
            go.AddComponent<Animator>();
            var menu = go.AddComponent<MenuPanel>();
            menu.Buttons = new GameObject("Buttons");
            menu.Buttons.transform.parent = go.transform;
            return menu;
        }

        public static string MenuLayout(MenuPanel menu)
        {
            // Reports the Buttons child's size and lower anchor, printed after frames and
            // orientation changes to show how the menu laid out.
            var rt = menu.Buttons.GetComponent<RectTransform>();
            return "buttons sizeDelta " + rt.sizeDelta + " anchorMin " + rt.anchorMin;
        }

        /// <summary>The screen of the scene `name`, as that scene wires it.</summary>
        public static ScreenObjects Build(string name)
        {
            Host.Clear();
            var s = new ScreenObjects { Name = name };
            switch (name)
            {
                case "BanknotesScreen":
                    // Only the banknotes screen gets InitPlayerPrefs, and only there does Show
                    // print the RamkaToggle, ReliefToggle and ScaleValue prefs.
                    new GameObject("InitPlayerPrefs").AddComponent<InitPlayerPrefs>();
                    // The select tap overwrites this button's nominal, modification and side
                    // before clicking it.
                    s.Banknote = new GameObject("Banknote200").AddComponent<GoToSignsSceneFromBanknotes>();
                    s.BanknoteImage = s.Banknote.gameObject.AddComponent<InitImage>();
                    s.BanknoteImage.RawImage = s.Banknote.gameObject.AddComponent<RawImage>();
                    s.BanknoteImage.ImagePath = "Image/Banknotes/200/2017/front.png";
                    new GameObject("Wave").AddComponent<Animator>().gameObject.AddComponent<WaveShower>();
                    // The current scene handed to AddMenu is what the settings button records;
                    // Play prints DataTransferer.BackScene after that tap.
                    AddMenu(s, Scenes.BanknotesScene);
                    break;
                case "AllSignsScreen":
                    s.ToBanknotes = new GameObject("BackButton").AddComponent<GoToBanknotesScreen>();
                    s.Material = new Material();
                    var init = new GameObject("Mask").AddComponent<InitTextureForMaterial>();
                    init.Material = s.Material;
                    // The mask texture goes into the _MaskTex slot of the shared material, the
                    // same key Show reads for its texture and scale.
                    init.TextureName = "_MaskTex";
                    init.TexturePath = "Image/Banknotes/200/2017/SignCheck/200_normal.png";
                    var scale = init.gameObject.AddComponent<SetTextureScale>();
                    scale.Material = s.Material;
                    scale.ScaleValue = 1.2f;
                    var rotated = new GameObject("RotatedImage");
                    rotated.transform.parent = s.ToBanknotes.transform;
                    // The parent gets a portrait 1080x1920 size before the frame, so the rotated
                    // child's size printed by Show can be compared with it.
                    s.ToBanknotes.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, 1920);
                    rotated.AddComponent<SetSizesFromParrent>().IsRotate = true;
                    s.Rotated = rotated.GetComponent<RectTransform>();
                    AddMenu(s, Scenes.AllSignsScene);
                    break;
                // This scene gets only a back button, so menu, rotate and settings taps are
                // refused there.
                case "SignCheckSceneVuforia":
                    s.ToSigns = new GameObject("BackButton").AddComponent<GoToSignsSceneFromSignCheck>();
                    break;
            }
            return s;
        }

        private static void AddMenu(ScreenObjects s, Scenes current)
        {
            s.ToSettings = new GameObject("SettingsButton").AddComponent<GoToSettingsScene>();
            s.ToSettings.CurrentScene = current;
            s.Menu = BuildMenu();
            new GameObject("MenuPanelImposer").AddComponent<MenuPanelImposer>().MenuPanel = s.Menu.gameObject;
        }

        public static void Run(string[] args)
        {
            ScreenObjects s = Show(Build("BanknotesScreen"));
            foreach (string tap in args)
            {
                Console.WriteLine("Tap: " + tap);
                int loads = SceneManager.LoadedScenes.Count;
                // A refused tap runs no frame and keeps the current screen.
                if (!Play(s, tap))
                {
                    Console.WriteLine("  (no such tap on " + s.Name + ")");
                    continue;
                }
                // The frame runs before the loaded-scene count is compared with the one taken
                // before the tap, so loads that happen during it are caught too.
                Host.Frame();
                if (SceneManager.LoadedScenes.Count > loads)
                {
                    // Build starts with Host.Clear, then wires the screen of whatever scene is now
                    // active.
                    s = Show(Build(SceneManager.GetActiveScene().name));
                }
            }
        }

        /// <summary>Plays one tap on the screen; false when the screen has nothing for it.</summary>
        public static bool Play(ScreenObjects s, string tap)
        {
            // Splitting at the first colon only keeps later colons in the argument: open:a:b gives
            // tap open and argument a:b, and a tap without a colon gets an empty argument.
            string[] parts = tap.Split(new[] { ':' }, 2);
            string arg = parts.Length > 1 ? parts[1] : string.Empty;
            switch (parts[0])
            {
                // A when guard that fails falls through to return false, so a tap the screen lacks
                // is reported rather than run. For select:200,2017 the nominal is 200, the
                // modification 2017 and the side 1.
                case "select" when s.Banknote != null:
                    // The banknote button's fields, as the scene wires them; an empty one is allowed.
                    string[] f = arg.Split(',');
                    s.Banknote.Nominal = f[0];
                    s.Banknote.Modificaion = f.Length > 1 ? f[1] : string.Empty;
                    s.Banknote.Side = f.Length > 2 ? f[2] : "1";
                    s.Banknote.GoToSignsSceneOnClick();
                    return true;
                case "banknotes" when s.ToBanknotes != null:
                    s.ToBanknotes.GoToBanknotesScreenOnClick();
                    return true;
                case "signs" when s.ToSigns != null:
                    s.ToSigns.GoToSignsSceneOnClick();
                    return true;
                case "settings" when s.ToSettings != null:
                    s.ToSettings.GoToSettingsSceneOnClick();
                    Console.WriteLine("  Back scene: " + DataTransferer.BackScene);
                    return true;
                // Back needs no button: it presses Escape on any screen.
                case "back":
                    Input.PressKey(KeyCode.Escape);
                    return true;
                case "menu" when s.Menu != null:
                    s.Menu.OnMenuButtonClick();
                    Console.WriteLine("  Menu animation: " + s.Menu.GetComponent<Animator>().State);
                    return true;
                case "menu-hide" when s.Menu != null:
                    s.Menu.MenuHiding();
                    Console.WriteLine("  Menu animation: " + s.Menu.GetComponent<Animator>().State);
                    return true;
                // Rotation is only played on screens with a menu and an orientation name that
                // parses; a frame runs so the menu can lay out before it is printed.
                case "rotate" when s.Menu != null && Enum.TryParse(arg, out ScreenOrientation o):
                    Screen.orientation = o;
                    Host.Frame();
                    Console.WriteLine("  Orientation " + o + ": menu " + MenuLayout(s.Menu));
                    return true;
                // Any name is loaded; Run then builds it, and an unknown name gives a screen with
                // only its Name.
                case "open":
                    SceneManager.LoadScene(arg);
                    return true;
            }
            return false;
        }

        private static ScreenObjects Show(ScreenObjects s)
        {
            Host.Frame();
            Console.WriteLine("Screen: " + s.Name);
            var t = DataTransferer.TransferObject;
            Console.WriteLine("  Selection: nominal " + t.Nominal + ", modification " + t.Modification + ", side " + t.Side + ", light " + t.Light);
            if (s.BanknoteImage != null)
            {
                Texture tex = s.BanknoteImage.RawImage.texture;
                Console.WriteLine("  Banknote image: " + s.BanknoteImage.ImagePath + " (" + tex.width + "x" + tex.height + ")");
                Console.WriteLine("  Settings: RamkaToggle " + PlayerPrefs.GetInt("RamkaToggle") + ", ReliefToggle " + PlayerPrefs.GetInt("ReliefToggle")
                                  + ", ScaleValue " + PlayerPrefs.GetFloat("ScaleValue"));
            }
            if (s.Material != null)
            {
                Console.WriteLine("  Mask texture: " + (s.Material.Textures.TryGetValue("_MaskTex", out Texture mask) ? mask.width + "x" + mask.height : "none")
                                  + ", scale " + s.Material.TextureScales["_MaskTex"]);
                Console.WriteLine("  Rotated image size: " + s.Rotated.sizeDelta);
            }
            if (s.Menu != null)
            {
                Console.WriteLine("  Orientation " + Screen.orientation + ": menu " + MenuLayout(s.Menu));
            }
            return s;
        }
    }
}
