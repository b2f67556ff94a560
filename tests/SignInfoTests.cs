/*
 * Drives the start scene and the sign info screen through the example's scene builders, and
 * queries the string, sign and banknote database helpers directly. xUnit runs the constructor
 * before each test: it sets up a fresh persistent data folder, Russian system language, a flat
 * face-up phone and no touches, and copies the database into that folder. Dispose deletes the
 * folder, restores the path and resets the transfer object. Screen tests build a scene for a sign
 * id, drive it with Tap and Swipe commands, and read the result back through DataTransferer and
 * the returned objects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scenes.SignInfoScreen.OVISign;
using Assets.Scripts;
using Assets.Scripts.Db;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The first scene, the sign info screen through the example's scene builder, and the database helpers.</summary>
public class SignInfoTests : IDisposable
{
    /// <summary>
    /// Saved so that Dispose can point Application.persistentDataPath back at its earlier value
    /// after the constructor replaces it.
    /// </summary>
    private readonly string _persistentDataPath = Application.persistentDataPath;

    public SignInfoTests()
    {
        // A fresh install on a Russian phone lying flat, face up.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "signinfo-tests-" + Guid.NewGuid().ToString("N"));
        Application.systemLanguage = SystemLanguage.Russian;
        Input.acceleration = new Vector3(0, 0, -1);
        Input.touches = new Touch[0];
        // Cleared per test so that checks such as Assert.Empty(Host.Errors) see only what the
        // current test logged.
        Host.Errors.Clear();
        // Copies the database into the new folder, so the helper tests can read it without first
        // building the start scene.
        DbConnection.CopyDbToLocal();
    }

    public void Dispose()
    {
        // The delete runs before the path is restored, because it reads the temporary folder from
        // Application.persistentDataPath.
        Directory.Delete(Application.persistentDataPath, true);
        Application.persistentDataPath = _persistentDataPath;
        // The type filter test changes TransferObject.Types on this static object, so it is reset
        // here to keep that state out of later tests.
        DataTransferer.TransferObject = default(BanknoteData);
    }

    /// <summary>
    /// Names of the demonstration objects under Elements in child order, so a test can compare the
    /// whole sequence, e.g. "LumenSign(Clone)" alone for sign 1.
    /// </summary>
    private static List<string> Elements(SignInfoScene.Objects o)
    {
        return Enumerable.Range(0, o.Elements.childCount).Select(i => o.Elements.GetChild(i).name).ToList();
    }

    /// <summary>
    /// The first child under Elements that has a T component; First throws if no child has one.
    /// </summary>
    private static T Element<T>(SignInfoScene.Objects o)
    {
        return Enumerable.Range(0, o.Elements.childCount).Select(i => o.Elements.GetChild(i).GetComponent<T>())
            .First(c => c != null);
    }

    [Fact]
    public void Start_WritesMissingDefaultsKeepsSavedOnesAndPutsTheDatabaseInPlace()
    {
        // A saved ReliefToggle of 0 must survive Start, while unset keys get defaults: RamkaToggle
        // 0 and ScaleValue 1.2.
        PlayerPrefs.SetInt("ReliefToggle", 0);
        // Removing the copied database makes Start put it in place again.
        File.Delete(AssetPath.GetAndroidFilePath("mscdb_v1_0_6.bytes"));

        StartScene.Build();
        Host.Frame();

        Assert.Equal(0, PlayerPrefs.GetInt("RamkaToggle"));
        Assert.Equal(0, PlayerPrefs.GetInt("ReliefToggle"));
        Assert.Equal(1.2f, PlayerPrefs.GetFloat("ScaleValue"));
        Assert.True(File.Exists(AssetPath.GetAndroidFilePath("mscdb_v1_0_6.bytes")));
        Assert.Equal("FirstScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Start_ReadsStreamingAssetsGivenAsAUrlAsInsideTheApk()
    {
        var streamingAssetsPath = Application.streamingAssetsPath;
        File.Delete(AssetPath.GetAndroidFilePath("mscdb_v1_0_6.bytes"));
        // Turns the streaming assets folder into a file URI, the form the path has inside an APK,
        // so Start has to read the database through the URL form.
        Application.streamingAssetsPath = new Uri(streamingAssetsPath).AbsoluteUri;
        try
        {
            StartScene.Build();
            Host.Frame();
            Assert.True(File.Exists(AssetPath.GetAndroidFilePath("mscdb_v1_0_6.bytes")));

            var o = SignInfoScene.Build(3);
            Assert.Equal("Микротекст", o.Name.text);
            Assert.Empty(Host.Errors);
        }
        finally
        {
            // Restored in finally because Application.streamingAssetsPath is shared with later
            // tests.
            Application.streamingAssetsPath = streamingAssetsPath;
        }
    }

    [Theory]
    [InlineData(1, "Водяной знак", "LumenSign(Clone)")]
    [InlineData(3, "Микротекст", "Canvas [Loupe](Clone)")]
    [InlineData(13, "Рельефные метки", "TouchSign(Clone)")]
    public void Screen_ShowsTheSignsTextsTypeMarksAndDemonstration(long signId, string name, string element)
    {
        var o = SignInfoScene.Build(signId);

        // The expected texts are read from the database for banknote 1, side "1".
        var sign = SignDbHelper.GetSignInfoItemsForBnkByType(1, "1", signId).Single(s => s.sign_id == signId);
        Assert.Equal(name, o.Name.text);
        Assert.Equal(sign.sign_description, o.Description.text);
        Assert.Equal(SignTypeConverters.GetSignTypeDescription(sign.SignType), o.Title.text);
        Assert.Equal(new[] { element }, Elements(o));
        // Marks holds one image per sign, 14 in all: 13 are grey 607D8B, and the one at index
        // signId - 1 takes the title's colour, so sign 3 colours the third mark.
        var marks = Enumerable.Range(0, o.Marks.childCount).Select(i => o.Marks.GetChild(i).GetComponent<RawImage>().color).ToList();
        Assert.Equal(14, marks.Count);
        Assert.Equal(13, marks.Count(c => SignInfoScene.Hex(c) == "607D8B"));
        Assert.Equal(SignInfoScene.Hex(o.Title.color), SignInfoScene.Hex(marks[(int)signId - 1]));
    }

    [Fact]
    public void Screen_InclineSignBuildsEveryInclineDemonstrationOfTheSide()
    {
        var o = SignInfoScene.Build(5);

        // Sign 5 builds one Kipp, one OVI, four security thread and two OVMI demonstrations in
        // that order, and starts the picture's animator in the right-going Kipp state.
        Assert.Equal(new[] { "KippSign(Clone)", "OVISign(Clone)" }.Concat(Enumerable.Repeat("SecurityThread(Clone)", 4))
            .Concat(Enumerable.Repeat("OVMISign(Clone)", 2)), Elements(o));
        Assert.Equal("SignInfo KippDemonstrationToRight", o.Picture.State);
    }

    [Fact]
    public void Screen_NextAndPrevWrapAround()
    {
        var o = SignInfoScene.Build(14);

        // Next from the last sign, 14, wraps to 1, and prev from 1 wraps back to 14.
        SignInfoScene.Tap(o, "next");
        Assert.Equal(1L, DataTransferer.SignInfoObject);
        Assert.Equal("Водяной знак", o.Name.text);

        SignInfoScene.Tap(o, "prev");
        Assert.Equal(14L, DataTransferer.SignInfoObject);
        Assert.Equal("Рельефная надпись", o.Name.text);
    }

    [Fact]
    public void Screen_OnlyASwipeStartingOnTheTextPages()
    {
        var o = SignInfoScene.Build(3);

        // A swipe of -300 moves to the next sign and +300 moves back. The last argument says
        // whether the swipe starts on the text pages; with false the id stays at 3.
        SignInfoScene.Swipe(o, -300, true);
        Assert.Equal(4L, DataTransferer.SignInfoObject);
        SignInfoScene.Swipe(o, 300, true);
        Assert.Equal(3L, DataTransferer.SignInfoObject);
        SignInfoScene.Swipe(o, 300, false);
        Assert.Equal(3L, DataTransferer.SignInfoObject);
    }

    [Fact]
    public void Screen_SameTypeKeepsTheDemonstrationAndUpdatesIt()
    {
        var o = SignInfoScene.Build(3);
        var loupe = Element<LoupeScript>(o);

        // Signs 3 and 4 share the loupe demonstration, so the same LoupeScript stays in place and
        // only its image scale changes, to 4.
        SignInfoScene.Tap(o, "next");

        Assert.Same(loupe, Element<LoupeScript>(o));
        Assert.Equal(4, loupe.CanvasScaledImage.transform.localScale.x);

        // Going from relief sign 13 to 14 keeps the same TouchSignDemonstration but turns the
        // finger's motion from horizontal (30,0,0) to vertical (0,30,0).
        o = SignInfoScene.Build(13);
        var touch = Element<TouchSignDemonstration>(o);
        Assert.Equal(new Vector3(30, 0, 0), touch.Finger.localPosition);
        SignInfoScene.Tap(o, "next");
        Assert.False(touch.HandMoveHorisontal);
        Assert.Equal(new Vector3(0, 30, 0), touch.Finger.localPosition);
    }

    [Fact]
    public void Screen_ActionModeTiltsTheDemonstrationRelativeToTheStartPose()
    {
        var o = SignInfoScene.Build(6);
        var ovi = Element<OVIDemonstration>(o);

        // Outside action mode a tilt does not turn the demonstration: RotationX stays 0.
        SignInfoScene.Tap(o, "tilt:0,-0.3,-0.95");
        Assert.Equal(0, o.Transformer.RotationX);

        SignInfoScene.Tap(o, "action");
        // Once action mode is on, a tilt turns the demonstration: RotationX becomes -27, the top
        // OVI image's alpha 27/50, the bottom one's alpha stays 0, and the help animation changes
        // state.
        SignInfoScene.Tap(o, "tilt:0,-0.6,-0.6");

        Assert.Equal(-27, o.Transformer.RotationX, 2);
        Assert.Equal(0.5f, o.Transformer.LumenValue, 2);
        Assert.Equal(27 / 50f, ovi.OVIRawImageTop.color.a, 2);
        Assert.Equal(0, ovi.OVIRawImageBottom.color.a);
        Assert.Equal("HelpAnimation3SlideWithReverce", o.Helps.State);

        // A second action tap leaves action mode: the next tilt keeps RotationX at -27 and the
        // help animation stops.
        SignInfoScene.Tap(o, "action");
        SignInfoScene.Tap(o, "tilt:0,0,-1");
        Assert.Equal(-27, o.Transformer.RotationX, 2);
        Assert.Equal("StopState", o.Helps.State);
    }

    [Fact]
    public void Screen_DescriptionButtonShowsAndHidesTheText()
    {
        var o = SignInfoScene.Build(1);
        var animator = o.TextDescription.GetComponent<Animator>();

        // Each tap on the description button flips the text's animator between its show and hide
        // states.
        SignInfoScene.Tap(o, "description");
        Assert.Equal("SignInfo Text Show", animator.State);
        SignInfoScene.Tap(o, "description");
        Assert.Equal("SignInfo Text Hide", animator.State);
    }

    [Fact]
    public void Screen_IdNotInTheListLeavesTheScreenAsItWas()
    {
        // Id 15 lies outside the side's 14 signs, so the screen stays empty, next leaves the id at
        // 15, and no error is logged.
        var o = SignInfoScene.Build(15);
        SignInfoScene.Tap(o, "next");

        Assert.Equal(15L, DataTransferer.SignInfoObject);
        Assert.Equal("", o.Name.text);
        Assert.Equal(0, o.Marks.childCount);
        Assert.Empty(Elements(o));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void StringDbHelper_ReturnsTheTextsOfBothLanguages()
    {
        Assert.Equal("Водяной знак", StringDbHelper.GetString(101L));
        Assert.Equal(new[] { "Водяной знак", "Кипп-эффект" },
            StringDbHelper.GetStringResourcesByIds(new List<long> { 109, 101 }).Select(r => r.Value).OrderBy(v => v));

        // The Language preference switches the helpers to English. An unknown id gives "" from
        // GetString and is left out of GetStringResourcesByIds.
        PlayerPrefs.SetInt("Language", (int)Language.Eng);
        Assert.Equal("Watermark", StringDbHelper.GetString(101L));
        Assert.Equal("", StringDbHelper.GetString(999L));
        Assert.Equal(new[] { "Latent image" }, StringDbHelper.GetStringResourcesByIds(new List<long> { 109, 999 }).Select(r => r.Value));
    }

    [Fact]
    public void SignDbHelper_ReadsTheSideOfTheModificationWithItsResources()
    {
        // An unknown id gives modification 0.
        Assert.Equal(1, SignDbHelper.GetSignModificationId(15));
        Assert.Equal(0, SignDbHelper.GetSignModificationId(999));

        var signs = SignDbHelper.GetSignInfoItemsForBnkByType(1, "1", 1);
        // Side "1" of banknote 1 lists signs 1 to 14 in id order; banknote 2 has none on it.
        Assert.Equal(Enumerable.Range(1, 14).Select(i => (long)i), signs.Select(s => s.sign_id));
        var ovmi = signs.Single(s => s.sign_id == 8);
        Assert.Equal(5, ovmi.NotNullSignResources.Count);
        Assert.Equal(0.35f, ovmi.sign_res5.move_max_x);
        var lumen = signs.Single(s => s.sign_id == 1);
        // Sign 1 has two non-null resources, on layers -1 and 0.
        Assert.Equal(new[] { -1, 0 }, lumen.NotNullSignResources.Select(r => r.GetLayer()));
        Assert.Null(lumen.sign_res3);
        Assert.Null(lumen.sign_view_rotate_angle);
        Assert.Empty(SignDbHelper.GetSignInfoItemsForBnkByType(2, "1", 1));
    }

    [Fact]
    public void SignDbHelper_TypeFilterKeepsTheMarkedTypesAndTheOpenedSign()
    {
        // With only the third type flag set, the filter keeps signs 3 and 4 and also the opened
        // sign 13.
        DataTransferer.TransferObject.Types = new[] { false, false, true, false, false };

        var signs = SignDbHelper.GetSignInfoItemsForBnkByType(1, "1", 13);

        Assert.Equal(new long[] { 3, 4, 13 }, signs.Select(s => s.sign_id));
    }

    [Fact]
    public void BanknoteDbHelper_ReadsTheSidesPictures()
    {
        // For side "2", ImagePath holds back.png and BackImagePath holds front.png; side "3" gives
        // null.
        var image = BanknoteDbHelper.GetBanknoteImage(1, "2");

        Assert.Equal("Image/Banknotes/200/2017/back.png", image.ImagePath);
        Assert.Equal("Image/Banknotes/200/2017/front.png", image.BackImagePath);
        Assert.Null(BanknoteDbHelper.GetBanknoteImage(1, "3"));
    }
}
