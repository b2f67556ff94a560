using System;
using System.IO;
using System.Runtime.InteropServices;
using Assets.Scenes.SignCheck.Scripts;
using Assets.Scenes.SignCheck.Scripts.BanknotesCascades;
using Assets.Scenes.SignCheck.Scripts.Cascades;
using Example;
using OpenCVForUnity;
using UnityEngine;
using Vuforia;
using Xunit;
using Cv = OpenCvSharp;

/// <summary>Drawn frames of a genuine (stripe moves) and a copied (stripe stays) sign, and of the copy alone on plain paper at 300,200, 4 px a unit, made once.</summary>
public sealed class SignCheck2000FramesFixture : IDisposable
{
    public readonly string Folder = Path.Combine(Path.GetTempPath(), "signcheck2000-" + Guid.NewGuid().ToString("N"));

    public SignCheck2000FramesFixture()
    {
        SignCheck2000Frames.Write(Path.Combine(Folder, "accept"), true);
        SignCheck2000Frames.Write(Path.Combine(Folder, "notaccept"), false);
        SignCheck2000Frames.Write(Path.Combine(Folder, "notaccept-at-300-200"), false, new Cv.Point2d(300, 200));
    }

    public void Dispose()
    {
        Directory.Delete(Folder, true);
    }
}

/// <summary>
/// The 2000-ruble sign check: the screen as the example builds it on drawn frames, then the stripe
/// scanner, the comparison of the two views and the "banknote not found" ends it rests on.
/// </summary>
public class SignCheck2000Tests : IClassFixture<SignCheck2000FramesFixture>, IDisposable
{
    private readonly SignCheck2000FramesFixture _frames;

    public SignCheck2000Tests(SignCheck2000FramesFixture frames)
    {
        _frames = frames;
        Host.Errors.Clear();
    }

    public void Dispose()
    {
        // Ends the detector threads (SignCheck.OnDestroy stops them).
        Host.Clear();
    }

    [Theory]
    [InlineData("accept", "Accept", false)]
    [InlineData("notaccept", "NotAccept", false)]
    [InlineData("accept", "Accept", true)]
    [InlineData("notaccept-at-300-200", "NotAccept", false)]
    public void Screen_AcceptsAStripeThatMovesWhenTiltedAndRejectsOneThatStays(string frames, string expected, bool isWebcam)
    {
        var view = SignCheckScene.Build("2000", 30, isWebcam);
        var result = SignCheckScene.Check(view, Path.Combine(_frames.Folder, frames), new string[0]);

        Assert.Equal(expected, result);
        Assert.Empty(Host.Errors);
        // The check went through the angled position: the angle cascade has its own stripe reading.
        var rule = view.SignCheck.ExtremumChangesCascade;
        Assert.InRange(rule.FrontCascade.ExtremumPos, 0.2, 0.3);
        Assert.InRange(rule.AngleCascade.ExtremumPos, expected == "Accept" ? 0.65 : 0.2, expected == "Accept" ? 0.75 : 0.3);
        Assert.Null(view.SignCheck.CurrentBanknotePosition);
        Assert.True(view.SignCheck.CheckResultImage.color.a > 0);
    }

    [Fact]
    public void Screen_EndsAsNotFoundWhenTheNoteStaysOutOfViewLongerThanWaitTimeBeforeStop()
    {
        var view = SignCheckScene.Build("2000", 1);
        var start = DateTime.Now;
        var result = SignCheckScene.Check(view, Path.Combine(_frames.Folder, "accept"), new[] { "away" });

        Assert.Equal("banknote not found", result);
        Assert.True(DateTime.Now - start > TimeSpan.FromSeconds(1));
        Assert.Equal(SignCheckResult.NotComplete, view.SignCheck.CurrentSignCheckResult);
        Assert.True(view.SignCheck.FindBanknoteText.activeSelf);
    }

    [Fact]
    public void Screen_StaysNotFoundAfterTheStripeWasMissedMoreThanNotFindMaxCountTimes()
    {
        var view = SignCheckScene.Build("2000", 30);
        SignCheckScene.HoldInPose(view, Path.Combine(_frames.Folder, "accept"), 0);
        VuforiaARController.Instance.StartVuforia();
        Host.Frame();
        // Earlier readings of both views that would accept, then one miss too many in the front view.
        var rule = view.SignCheck.ExtremumChangesCascade;
        rule.FrontCascade.ExtremumPos = 0.25;
        rule.AngleCascade.ExtremumPos = 0.7;
        rule.FrontCascade.NotFindCount = view.SignCheck.NotFindMaxCount + 1;

        Host.Frames(3);

        Assert.Equal(SignCheckResult.NotComplete, view.SignCheck.CurrentSignCheckResult);
        Assert.Null(view.SignCheck.CurrentBanknotePosition);
        Assert.True(view.SignCheck.CheckResultImage.color.a > 0);
    }

    [Fact]
    public void Run_SaysInOneLineThatTheAngledFramesAreMissing()
    {
        var folder = Path.Combine(_frames.Folder, "no-angle");
        Directory.CreateDirectory(Path.Combine(folder, "front"));
        File.Copy(Path.Combine(_frames.Folder, "accept", "front", "0.png"), Path.Combine(folder, "front", "0.png"));
        Assert.Equal("No camera frames in " + Path.Combine(folder, "angle") + " (front/: the note held flat, angle/: tilted)\n",
            ScreensTests.Printed(() => SignCheckScene.Run(new[] { "2000", folder })));
    }

    [Theory]
    [InlineData(false, SignCheck2000Frames.FrontStripe)]
    [InlineData(true, SignCheck2000Frames.MovedStripe)]
    public void Scanner_ReadsTheStripeHeightBetweenTheTopBandAndTheRightLine(bool isAngle, double stripe)
    {
        using (var sign = DrawSign(isAngle, stripe))
        {
            var position = isAngle
                ? Rub2000Scanner.GetLineInBottomPosition(ToMat(sign))
                : Rub2000Scanner.GetLineInNormalPosition(ToMat(sign));

            Assert.InRange(position, stripe - 0.05, stripe + 0.05);
        }
    }

    [Fact]
    public void Scanner_FindsNoStripeWhenTheBandBetweenTopAndLineIsPlain()
    {
        using (var sign = DrawSign(false, SignCheck2000Frames.FrontStripe))
        {
            // The stripe painted over in the plate's colour (units 10..43 x 8..26 of the 60x44 sign).
            var plate = sign.At<Cv.Vec3b>(sign.Height - 8, sign.Width / 2);
            Cv.Cv2.Rectangle(sign, new Cv.Rect(40, 32, 132, 72), new Cv.Scalar(plate.Item0, plate.Item1, plate.Item2), -1);

            Assert.Equal(-1, Rub2000Scanner.GetLineInNormalPosition(ToMat(sign)));
        }
    }

    [Fact]
    public void Extremum_AcceptsAMoveOfPositiveEpsilonEitherWayAndRejectsLess()
    {
        BanknotePositions.FrontBanknote = new BanknotePosition();
        BanknotePositions.AngleBanknote = new BanknotePosition();
        var rule = Cascades2000.Get2000HogCascades().ExtremumChangesCascade;

        Assert.Equal(SignCheckResult.NotComplete, rule.GetSignCheckResult());
        rule.FrontCascade.ExtremumPos = 0.25;
        Assert.Equal(SignCheckResult.NotComplete, rule.GetSignCheckResult());
        rule.AngleCascade.ExtremumPos = 0.25 + rule.PositiveEpsilon;
        Assert.Equal(SignCheckResult.Accept, rule.GetSignCheckResult());
        rule.AngleCascade.ExtremumPos = 0.25 + rule.PositiveEpsilon - 0.01;
        Assert.Equal(SignCheckResult.NotAccept, rule.GetSignCheckResult());
        rule.FrontCascade.ExtremumPos = 0.75;
        rule.AngleCascade.ExtremumPos = 0.75 - rule.PositiveEpsilon;
        Assert.Equal(SignCheckResult.Accept, rule.GetSignCheckResult());
    }

    [Fact]
    public void ExtremumFinder_FindsNoExtremumWhereEveryRowSumIsZero()
    {
        // An all-black sign, and a function that reads no channel (every value 0).
        using (var black = new Mat(40, 60, CvType.CV_8UC3, new Scalar(0, 0, 0)))
        {
            Assert.True(ExtremumFinder.GetVerticalExtrPosFromTop(black, new Size(60, 40)) < 0);

            var cascade = new HogCascade { ExtremumFindFunction = ExtremumFindFunction.LAB_L_Value };
            var rule = new ExtremumChangesCascade { ObjectSize = new Size(60, 40) };
            using (var sign = new Mat(40, 60, CvType.CV_8UC3, new Scalar(200, 100, 50)))
            {
                Assert.Equal(-100, ExtremumFinder.GetVerticalExtremum(cascade, sign, rule));
            }
        }
    }

    /// <summary>
    /// The sign's area, 4 pixels a unit, as HogRunnable hands it on: the frame's RGB turned into
    /// BGR, which is the drawing's own order.
    /// </summary>
    private static Cv.Mat DrawSign(bool isAngle, double stripe)
    {
        const int margin = SignCheck2000Frames.Margin * 4;
        using (var window = SignCheck2000Frames.DrawWindow(isAngle, stripe, 4))
        {
            return new Cv.Mat(window, new Cv.Rect(margin, margin, window.Width - 2 * margin, window.Height - 2 * margin)).Clone();
        }
    }

    /// <summary>The stand-in's Mat of a 3-channel OpenCvSharp image, channels in their order.</summary>
    internal static Mat ToMat(Cv.Mat bgr)
    {
        var bytes = new byte[bgr.Total() * 3];
        using (var packed = bgr.Clone())
        {
            Marshal.Copy(packed.Data, bytes, 0, bytes.Length);
        }

        var mat = new Mat(bgr.Rows, bgr.Cols, CvType.CV_8UC3);
        mat.put(0, 0, bytes);
        return mat;
    }
}
