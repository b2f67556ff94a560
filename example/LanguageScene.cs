/*
 * Stores a language choice, builds a screen of localising behaviours, runs one frame and prints
 * what they produced. Run takes the choice from the first argument and sorts the rest into a
 * nominal, a SignType or a device SystemLanguage. Choose then stores the choice, and Build seeds
 * DataTransferer and wires the labels, the images and the sign-type colour. After the frame it
 * prints the texts, the images, every sign type's description, one database string and the two
 * coloured targets' colours, named by ColorName.
 */
using System;
using System.IO;
using System.Linq;
using Assets.Resources;
using Assets.Resources.StringResources;
using Assets.Scripts;
using Assets.Scripts.Db;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// `language &lt;rus|eng|system&gt; [&lt;SystemLanguage&gt;] [&lt;SignType&gt;] [&lt;nominal&gt;]`: the choice the settings
    /// screen stores ("system" is a fresh install with no stored choice, on a device in the given language),
    /// then a screen of localised texts, images and the sign-type colour.
    /// </summary>
    public static class LanguageScene
    {
        /// <summary>
        /// Holds the behaviours Build creates so Run can read their results after the frame; Colors
        /// is pointed at Images[0] and Texts[1].
        /// </summary>
        public class ScreenObjects
        {
            public InitStringValue[] Texts;
            public InitLocalizateImage[] Images;
            public InitColorBySignType Colors;
        }

        /// <summary>Stores the language as the settings screen does; null leaves no stored choice.</summary>
        public static void Choose(Language? language)
        {
            if (language.HasValue)
            {
                // The choice is stored as the enum's integer value under the Language key.
                PlayerPrefs.SetInt("Language", (int)language.Value);
            }
            else
            {
                // A fresh install: an empty data folder, so no stored choice.
                Application.persistentDataPath = Path.Combine(AppContext.BaseDirectory, "persistent-fresh");
                // The folder is deleted with its contents and not recreated here; the Rus and Eng
                // branch leaves persistentDataPath as it was.
                if (Directory.Exists(Application.persistentDataPath))
                {
                    Directory.Delete(Application.persistentDataPath, true);
                }
            }
        }

        public static ScreenObjects Build(SignType selected, string nominal)
        {
            Host.Clear();
            // Both values are set before the frame runs, so the colour behaviour reads this sign
            // type and nominal.
            DataTransferer.TransferObject.SelectedSignType = selected;
            DataTransferer.TransferObject.Nominal = nominal;
            var s = new ScreenObjects
            {
                Texts = new[]
                {
                    Label(StringResources.AppName, false), Label(StringResources.CheckSign, true),
                    Label(StringResources.NotShowAny, false), Label(StringResources.NotAccesToCamera, false),
                },
                Images = new[] { Picture(StringResources.MoveCameraOnBanknoteImagePath), Picture(StringResources.GalrimexLogoImage) },
                Colors = new GameObject("SignTypeColors").AddComponent<InitColorBySignType>(),
            };
            s.Colors.IsInitBySignType = true;
            s.Colors.IsInitByNominal = true;
            // The colour goes onto the camera-hint image and the caps CheckSign label, the two
            // colours Run names at the end.
            s.Colors.Images = new[] { s.Images[0].gameObject, s.Texts[1].gameObject };
            return s;
        }

        private static InitStringValue Label(StringResources key, bool caps)
        {
            var label = new GameObject(key.ToString()).AddComponent<InitStringValue>();
            label.TextEl = label.gameObject.AddComponent<Text>();
            label.StringResource = key;
            label.IsCaps = caps;
            return label;
        }

        private static InitLocalizateImage Picture(StringResources key)
        {
            var picture = new GameObject(key.ToString()).AddComponent<InitLocalizateImage>();
            picture.RawImage = picture.gameObject.AddComponent<RawImage>();
            picture.StringResource = key;
            return picture;
        }

        public static void Run(string[] args)
        {
            Language? language;
            // FirstOrDefault gives null when there are no arguments, which reaches the usage
            // branch.
            switch (args.FirstOrDefault())
            {
                case "rus": language = Language.Rus; break;
                case "eng": language = Language.Eng; break;
                case "system": language = null; break;
                default:
                    Console.WriteLine("usage: language <rus|eng|system> [<SystemLanguage>] [<SignType>] [<nominal>]");
                    return;
            }

            SignType selected = SignType.NULL;
            string nominal = null;
            foreach (string arg in args.Skip(1))
            {
                // Digits are tried first, since Enum.TryParse also accepts a numeric string as a
                // SignType, so 200 becomes the nominal. An empty argument passes All too and
                // becomes an empty nominal; a later argument of the same kind replaces an earlier
                // one.
                if (arg.All(char.IsDigit))
                {
                    nominal = arg;
                }
                else if (Enum.TryParse(arg, out SignType type))
                {
                    selected = type;
                }
                else if (Enum.TryParse(arg, out SystemLanguage system))
                {
                    // The device language is set before Choose and GetCurrentLanguage run, so the
                    // system case resolves from it.
                    Application.systemLanguage = system;
                }
                else
                {
                    Console.WriteLine("Ignored: " + arg);
                }
            }

            Choose(language);
            Console.WriteLine("Stored choice: " + (language?.ToString() ?? "none") + ", device language: " + Application.systemLanguage
                              + " -> language " + AppResources.GetCurrentLanguage());
            ScreenObjects s = Build(selected, nominal);
            Host.Frame();

            foreach (InitStringValue t in s.Texts)
            {
                Console.WriteLine(t.StringResource + (t.IsCaps ? " (caps)" : string.Empty) + ": " + t.TextEl.text);
            }
            foreach (InitLocalizateImage i in s.Images)
            {
                Console.WriteLine(i.StringResource + ": " + StringResourcesHelper.GetResource(i.StringResource)
                                  + " (" + i.RawImage.texture.width + "x" + i.RawImage.texture.height + ")");
            }
            // Every SignType value is listed, NULL included, whatever was selected.
            foreach (SignType type in Enum.GetValues(typeof(SignType)))
            {
                Console.WriteLine("Sign type " + type + ": \"" + SignTypeConverters.GetSignTypeDescription(type) + "\"");
            }
            // The first scene puts the database in place; the signs' names come from it in the language.
            DbConnection.CopyDbToLocal();
            Console.WriteLine("Database string 101: " + StringDbHelper.GetString(101L));
            Console.WriteLine("Colour for sign type " + selected + ", nominal " + (nominal ?? "none") + ": "
                              + ColorName(s.Images[0].RawImage.color) + " (image), " + ColorName(s.Texts[1].TextEl.color) + " (text)");
        }

        /// <summary>The AppResources colour field that holds this colour.</summary>
        public static string ColorName(Color c)
        {
            // Returns the name of the first public Color field of AppResources whose value equals
            // c, in the order GetFields yields them; with no match it falls back to the colour's
            // own ToString.
            return typeof(AppResources).GetFields().Where(f => f.FieldType == typeof(Color) && c.Equals(f.GetValue(null)))
                .Select(f => f.Name).FirstOrDefault() ?? c.ToString();
        }
    }
}
