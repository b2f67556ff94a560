/*
 * Drives the app's screens through the example's scene builders and checks what they show, store
 * and load. Each test builds a scene, advances it with Host.Frame so its objects start and update,
 * then acts by taps, key presses or scripted steps and asserts on texts, PlayerPrefs,
 * DataTransferer, Screen.orientation, the scenes SceneManager has loaded and the calls
 * AndroidDevice recorded. The constructor and Dispose reset that shared static state around each
 * test, which is why tests in the assembly run one at a time. Printed captures console output and
 * is also used by the sign-check tests.
 */
using System;
using System.IO;
using System.Linq;
using Assets.Resources;
using Assets.Scenes.SignCheckHelp;
using Assets.Scripts;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Vuforia;
using Xunit;

/// <summary>Help, recognition, language, navigation and mail, each through the example's scene builders.</summary>
public class ScreensTests : IDisposable
{
    /// <summary>
    /// Kept so Dispose can restore the process-wide path after each test swaps in its own temporary
    /// folder.
    /// </summary>
    private readonly string _persistentDataPath = Application.persistentDataPath;

    /// <summary>
    /// xUnit makes a new instance for each test, so every test starts from these values.
    /// </summary>
    public ScreensTests()
    {
        // A fresh install on a Russian Android 9 phone held upright.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "screens-tests-" + Guid.NewGuid().ToString("N"));
        Application.systemLanguage = SystemLanguage.Russian;
        Screen.orientation = ScreenOrientation.Portrait;
        // Clears what an earlier test handed between scenes, so navigation asserts see only this
        // test's values.
        DataTransferer.TransferObject = default(BanknoteData);
        DataTransferer.BackScene = null;
        // Permission and mail tests search this log, so entries from earlier tests must not be
        // left to match.
        AndroidDevice.Calls.Clear();
    }

    /// <summary>
    /// Deletes this test's data folder with its contents, then restores the path and an SDK level
    /// of 28, the value most tests here pass to OpenRecognition.
    /// </summary>
    public void Dispose()
    {
        if (Directory.Exists(Application.persistentDataPath))
        {
            Directory.Delete(Application.persistentDataPath, true);
        }
        Application.persistentDataPath = _persistentDataPath;
        AndroidDevice.SdkLevel = 28;
    }

    /// <summary>
    /// Name of the latest scene load, or null before any; LoadedScenes is not emptied here, so load
    /// tests compare its count before and after instead of expecting it empty.
    /// </summary>
    private static string LastScene
    {
        get { return SceneManager.LoadedScenes.LastOrDefault(); }
    }

    [Fact]
    public void Help_200ShowsItsTextsAndCheckSavesTheToggle()
    {
        SignCheckHelp help = HelpScene.Build("200");
        // Lets the screen start and fill its texts and images before the toggle is set and check
        // is pressed.
        Host.Frame();
        help.NotShowToggle.isOn = true;
        help.OnCheckBanknoteSignCall();

        Assert.Equal("200₽ (2017)", help.Title.text);
        Assert.Equal("Поверните банкноту на 180°", help.ActionBetweenPosition.text);
        Assert.Equal(1, help.Num1RawImage.GetComponent<RawImage>().texture.width);
        Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
        // A zero size is the landscape menu layout; portrait gives (0, 1600), as
        // MenuFollowsTheOrientation shows.
        Assert.Equal(new Vector2(0, 0), help.MenuPanel.Buttons.GetComponent<RectTransform>().sizeDelta);
        Assert.Equal(1, PlayerPrefs.GetInt("NotShowSignHelp"));
        Assert.Equal("SignCheckSceneVuforia", LastScene);
    }

    /// <summary>
    /// Each helper lookup falls back on its own for a nominal without help files: no rotation text,
    /// while number, front and camera images come from the 200 or 2000 notes.
    /// </summary>
    [Fact]
    public void Help_UnknownNominalFallsBackPerImage()
    {
        SignCheckHelp help = HelpScene.Build("500");
        Host.Frame();

        Assert.Equal(string.Empty, help.ActionBetweenPosition.text);
        Assert.Equal("Image/Banknotes/200/2017/SignCheck/green1.png", SignCheckHelper.GetSignHelpNum1ByNominal("500"));
        Assert.Equal("Image/Banknotes/2000/2017/SignCheck/2000_front.png", SignCheckHelper.GetSignHelpImage1ByNominal("500"));
        Assert.Equal("Image/Banknotes/200/2017/SignCheck/checkGreen.png", SignCheckHelper.GetCameraImageByNominal("500"));
    }

    /// <summary>
    /// Escape stands for Android's back key; the first frame starts the screen, the second lets it
    /// see the press.
    /// </summary>
    [Fact]
    public void Help_BackKeyGoesToTheRotateScene()
    {
        HelpScene.Build("2000");
        Host.Frame();
        Input.PressKey(KeyCode.Escape);
        Host.Frame();

        Assert.Equal("PreRotateScreenScene", LastScene);
    }

    /// <summary>The recognition button tapped for backScene on a device of that SDK level with those answers.</summary>
    private static AutoDetectLoadController OpenRecognition(int sdk, PermissionAnswer camera, PermissionAnswer files, Scenes backScene)
    {
        // The device is set before the first frame, so whatever the controller does on start
        // already sees that SDK level and those answers.
        AutoDetectLoadController controller = RecognitionScene.Build();
        RecognitionScene.SetDevice(sdk, camera, files);
        Host.Frame();
        controller.OpenAutoDetectScene(backScene);
        // One more frame after the tap lets what the tap started complete before callers assert.
        Host.Frame();
        return controller;
    }

    /// <summary>
    /// Both granted on Android 9: Vuforia is initialised, the return scene stored and the rotate
    /// screen loaded, with no warning shown.
    /// </summary>
    [Fact]
    public void Recognition_BothGrantedInitialisesVuforiaAndLoadsWithBackScene()
    {
        var controller = OpenRecognition(28, PermissionAnswer.Grant, PermissionAnswer.Grant, Scenes.BanknotesScene);

        Assert.True(VuforiaRuntime.Instance.HasInitialized);
        Assert.Equal(Scenes.BanknotesScene, DataTransferer.BackScene);
        Assert.Equal("PreRotateScreenScene", LastScene);
        Assert.False(controller.AutoDetectWarning.activeSelf);
    }

    /// <summary>
    /// After don't-ask-again Android no longer prompts, so the controller warns, naming the camera,
    /// the file system or both, and loads nothing.
    /// </summary>
    [Theory]
    [InlineData(PermissionAnswer.DenyAndDontAskAgain, PermissionAnswer.Grant, "Необходимо предоставить приложению доступ к камере в настройках устройства")]
    [InlineData(PermissionAnswer.Grant, PermissionAnswer.DenyAndDontAskAgain, "Необходимо предоставить приложению доступ к файловой системе в настройках устройства")]
    [InlineData(PermissionAnswer.DenyAndDontAskAgain, PermissionAnswer.DenyAndDontAskAgain, "Необходимо предоставить приложению доступ к камере и файловой системе в настройках устройства")]
    public void Recognition_NeverAskAgainShowsTheMatchingWarningAndDoesNotLoad(PermissionAnswer camera, PermissionAnswer files, string warning)
    {
        // Counted first because earlier tests' loads are still in the list.
        int loads = SceneManager.LoadedScenes.Count;
        var controller = OpenRecognition(28, camera, files, Scenes.FirstScene);

        Assert.True(controller.AutoDetectWarning.activeSelf);
        Assert.True(controller.IsWarningActivated);
        Assert.Equal(warning, controller.WarningTextEl.text);
        Assert.Equal(loads, SceneManager.LoadedScenes.Count);
    }

    /// <summary>
    /// A plain denial can still be asked again, so no warning appears and no scene loads.
    /// </summary>
    [Fact]
    public void Recognition_PlainDenialNeitherWarnsNorLoads()
    {
        int loads = SceneManager.LoadedScenes.Count;
        var controller = OpenRecognition(28, PermissionAnswer.Grant, PermissionAnswer.Deny, Scenes.FirstScene);

        Assert.False(controller.AutoDetectWarning.activeSelf);
        Assert.Equal(loads, SceneManager.LoadedScenes.Count);
    }

    /// <summary>
    /// Below SDK 23 (Android 6) permissions are granted at install, so even never-ask answers are
    /// ignored and no permission call reaches the device log.
    /// </summary>
    [Fact]
    public void Recognition_BelowAndroid6LoadsWithoutAsking()
    {
        var controller = OpenRecognition(22, PermissionAnswer.DenyAndDontAskAgain, PermissionAnswer.DenyAndDontAskAgain, Scenes.FirstScene);

        Assert.Equal("PreRotateScreenScene", LastScene);
        Assert.DoesNotContain(AndroidDevice.Calls, c => c.Contains("permission"));
    }

    /// <summary>
    /// Settings hides and empties the warning and sends an app-details settings intent for this
    /// package.
    /// </summary>
    [Fact]
    public void Recognition_SettingsClosesTheWarningAndOpensTheAppDetails()
    {
        var controller = OpenRecognition(28, PermissionAnswer.DenyAndDontAskAgain, PermissionAnswer.Grant, Scenes.FirstScene);
        controller.OpenAppSettings();

        Assert.False(controller.AutoDetectWarning.activeSelf);
        Assert.Equal(string.Empty, controller.WarningTextEl.text);
        Assert.Contains(AndroidDevice.Calls, c => c.Contains("APPLICATION_DETAILS_SETTINGS") && c.Contains("package:" + AndroidDevice.PackageName));
    }

    /// <summary>
    /// A stored English choice switches texts, the uppercase button label, each image to its -eng
    /// variant and sign-type descriptions; NULL has an empty description.
    /// </summary>
    [Fact]
    public void Language_EnglishChoiceGivesEnglishTextsCapsAndImages()
    {
        LanguageScene.Choose(Language.Eng);
        LanguageScene.ScreenObjects s = LanguageScene.Build(SignType.NULL, null);
        Host.Frame();

        Assert.Equal("Banknotes 2017", s.Texts[0].TextEl.text);
        Assert.Equal("CHECK", s.Texts[1].TextEl.text);
        Assert.Equal("Image/UI/AutoDetect/FindBanknoteTextWithoutSign-eng.png", StringResourcesHelper.GetResource(s.Images[0].StringResource));
        Assert.NotNull(s.Images[0].RawImage.texture);
        Assert.Equal("Tilted", SignTypeConverters.GetSignTypeDescription(SignType.InclineSign));
        Assert.Equal(string.Empty, SignTypeConverters.GetSignTypeDescription(SignType.NULL));
    }

    /// <summary>
    /// With no stored choice, English gives English while Russian and Unknown both give Russian.
    /// </summary>
    [Theory]
    [InlineData(SystemLanguage.English, Language.Eng)]
    [InlineData(SystemLanguage.Russian, Language.Rus)]
    [InlineData(SystemLanguage.Unknown, Language.Rus)]
    public void Language_WithNoStoredChoiceTheDeviceLanguageDecides(SystemLanguage system, Language expected)
    {
        LanguageScene.Choose(null);
        Application.systemLanguage = system;

        Assert.Equal(expected, AppResources.GetCurrentLanguage());
    }

    /// <summary>
    /// The stored Russian choice is read ahead of the English system language.
    /// </summary>
    [Fact]
    public void Language_StoredChoiceWinsOverTheDeviceLanguage()
    {
        Application.systemLanguage = SystemLanguage.English;
        LanguageScene.Choose(Language.Rus);
        LanguageScene.ScreenObjects s = LanguageScene.Build(SignType.NULL, null);
        Host.Frame();

        Assert.Equal("Банкноты 2017", s.Texts[0].TextEl.text);
    }

    /// <summary>
    /// The first image and second text share one colour: a sign type's own (orange for the loupe)
    /// overrides the nominal's, and without one 2000 gives blue and 500 green.
    /// </summary>
    [Theory]
    [InlineData(SignType.LoupeSign, "2000", "OrangeColor")]
    [InlineData(SignType.NULL, "2000", "BlueColor")]
    [InlineData(SignType.NULL, "500", "GreenColor")]
    public void Language_SignTypeColourWinsOverTheNominal(SignType type, string nominal, string colour)
    {
        LanguageScene.ScreenObjects s = LanguageScene.Build(type, nominal);
        Host.Frame();

        Assert.Equal(colour, LanguageScene.ColorName(s.Images[0].RawImage.color));
        Assert.Equal(colour, LanguageScene.ColorName(s.Texts[1].TextEl.color));
    }

    [Fact]
    public void Navigate_SelectingABanknoteStoresItAndOpensItsSigns()
    {
        NavigateScene.ScreenObjects s = NavigateScene.Build("BanknotesScreen");
        Host.Frame();
        // Set beforehand so the null afterwards shows that selecting clears it.
        DataTransferer.TransferObject.Types = new bool[4];
        // Selection also stores light vl, relief on (1) and scale 1.2, asserted below.
        NavigateScene.Play(s, "select:200,2017");

        Assert.Equal("AllSignsScreen", LastScene);
        Assert.Equal("200", DataTransferer.TransferObject.Nominal);
        Assert.Equal("2017", DataTransferer.TransferObject.Modification);
        Assert.Equal("vl", DataTransferer.TransferObject.Light);
        Assert.Null(DataTransferer.TransferObject.Types);
        Assert.Equal(1, PlayerPrefs.GetInt("ReliefToggle"));
        Assert.Equal(1.2f, PlayerPrefs.GetFloat("ScaleValue"));
    }

    /// <summary>
    /// A selection missing its modification is dropped: 2000 from the first one stays and the
    /// latest load is still the signs screen.
    /// </summary>
    [Fact]
    public void Navigate_ASelectionWithAnEmptyFieldKeepsThePreviousOne()
    {
        NavigateScene.ScreenObjects s = NavigateScene.Build("BanknotesScreen");
        Host.Frame();
        NavigateScene.Play(s, "select:2000,2017");
        NavigateScene.Play(s, "select:200,");

        Assert.Equal("2000", DataTransferer.TransferObject.Nominal);
        Assert.Equal("AllSignsScreen", LastScene);
    }

    /// <summary>
    /// Settings records the current screen as the back scene so it can return there.
    /// </summary>
    [Fact]
    public void Navigate_SettingsStoresTheSceneToComeBackTo()
    {
        NavigateScene.ScreenObjects s = NavigateScene.Build("AllSignsScreen");
        Host.Frame();
        NavigateScene.Play(s, "settings");

        Assert.Equal(Scenes.AllSignsScene, DataTransferer.BackScene);
        Assert.Equal("SettingsScene", LastScene);
    }

    /// <summary>
    /// Back from the signs list gives the banknote list in landscape; back from the Vuforia check
    /// gives the rotate screen and portrait.
    /// </summary>
    [Theory]
    [InlineData("AllSignsScreen", "BanknotesScreen", ScreenOrientation.LandscapeLeft)]
    [InlineData("SignCheckSceneVuforia", "PreRotateScreenScene", ScreenOrientation.Portrait)]
    public void Navigate_BackKeyLeavesTheScreen(string from, string to, ScreenOrientation orientation)
    {
        // Starting in landscape makes the switch to portrait in the second case visible.
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        NavigateScene.Build(from);
        Host.Frame();
        Input.PressKey(KeyCode.Escape);
        Host.Frame();

        Assert.Equal(to, LastScene);
        Assert.Equal(orientation, Screen.orientation);
    }

    /// <summary>
    /// Each tap flips between showing and hiding; after MenuHiding the next tap shows again, so
    /// hiding resets the toggle.
    /// </summary>
    [Fact]
    public void Navigate_MenuTogglesAndHidingResetsIt()
    {
        NavigateScene.ScreenObjects s = NavigateScene.Build("BanknotesScreen");
        Animator animator = s.Menu.GetComponent<Animator>();
        s.Menu.OnMenuButtonClick();
        Assert.Equal("MenuShowing", animator.State);
        s.Menu.MenuHiding();
        s.Menu.OnMenuButtonClick();
        Assert.Equal("MenuShowing", animator.State);
        s.Menu.OnMenuButtonClick();
        Assert.Equal("MenuHiding", animator.State);
    }

    /// <summary>
    /// Portrait gives a 1600-high button column with anchorMin (0, 1); after a landscape frame size
    /// and anchor fall to zero.
    /// </summary>
    [Fact]
    public void Navigate_MenuFollowsTheOrientation()
    {
        NavigateScene.ScreenObjects s = NavigateScene.Build("AllSignsScreen");
        RectTransform buttons = s.Menu.Buttons.GetComponent<RectTransform>();
        Host.Frame();
        Assert.Equal(new Vector2(0, 1600), buttons.sizeDelta);
        Assert.Equal(new Vector2(0, 1), buttons.anchorMin);

        Screen.orientation = ScreenOrientation.LandscapeRight;
        Host.Frame();
        Assert.Equal(new Vector2(0, 0), buttons.sizeDelta);
        Assert.Equal(new Vector2(0, 0), buttons.anchorMin);
    }

    /// <summary>
    /// The signs screen sets a _MaskTex texture scaled 1.2 on both axes and a 1920x1080 rotated
    /// panel.
    /// </summary>
    [Fact]
    public void Navigate_SignsScreenSetsTheMaskAndTheRotatedSize()
    {
        NavigateScene.ScreenObjects s = NavigateScene.Build("AllSignsScreen");
        Host.Frame();

        Assert.True(s.Material.Textures.ContainsKey("_MaskTex"));
        Assert.Equal(new Vector2(1.2f, 1.2f), s.Material.TextureScales["_MaskTex"]);
        Assert.Equal(new Vector2(1920, 1080), s.Rotated.sizeDelta);
    }

    /// <summary>
    /// SendMail gives the plugin call its caption last; EmailUs percent-encodes subject and body,
    /// so space becomes %20, &amp; %26, # %23 and + %2b, and an empty body leaves body= with
    /// nothing after.
    /// </summary>
    [Fact]
    public void Mail_PluginGetsTheCaptionLastAndTheLinkEscapesSubjectAndBody()
    {
        Mail.SendMail("Caption", "a@b.example", "Q", "Hi there");
        Mail.EmailUs("a@b.example", "Q & A #1", "1 + 1");
        Mail.EmailUs("a@b.example", "Q", string.Empty);

        Assert.Contains(AndroidDevice.Calls, c => c.Contains("com.mycompany.mail.Plugin") && c.Contains("\"Hi there\", \"Caption\")"));
        // Second to last because the empty-body link was opened after it.
        Assert.Equal("mailto:a@b.example?subject=Q%20%26%20A%20%231&body=1%20%2b%201", Application.OpenedUrls[Application.OpenedUrls.Count - 2]);
        Assert.Equal("mailto:a@b.example?subject=Q&body=", Application.OpenedUrls.Last());
    }

    /// <summary>
    /// A name with Front and a year prints the nominal and year with a checkable sign; a bare
    /// nominal prints no year and no check.
    /// </summary>
    [Fact]
    public void Banknote_NamesTheTypeAndSaysWhetherItsSignCanBeChecked()
    {
        Assert.Equal("Name: 5000 (2010)\nSign check available: yes\n", Printed(() => BanknoteCommand.Run(new[] { "Bnk5000_Front_2010" })));
        Assert.Equal("Name: 200\nSign check available: no\n", Printed(() => BanknoteCommand.Run(new[] { "Bnk200" })));
    }

    /// <summary>What the command prints.</summary>
    internal static string Printed(Action command)
    {
        var console = Console.Out;
        // A \n line ending keeps expected text the same on every OS.
        var output = new StringWriter { NewLine = "\n" };
        Console.SetOut(output);
        try
        {
            command();
        }
        finally
        {
            // Restored in finally so a throwing command does not leave later output captured.
            Console.SetOut(console);
        }

        return output.ToString();
    }
}
