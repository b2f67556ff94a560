using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Assets.Scenes.SignCheck.Scripts;
using Assets.Scenes.SignCheck.Scripts.BanknotesCascades;
using Assets.Scenes.SignCheck.Scripts.Cascades;
using Example;
using OpenCVForUnity;
using UnityEngine;
using Xunit;
using Cv = OpenCvSharp;

/// <summary>
/// The 200-ruble sign check: the screen as the example builds it on drawn frames, then the number
/// finder and the colour rules the result rests on.
/// </summary>
public class SignCheck200Tests
{
    private static string RunScreen(bool isHueShift, double[] reverceLight = null, double[][] normalNumbers = null)
    {
        return RunScreen(isHueShift, out _, reverceLight, normalNumbers);
    }

    private static string RunScreen(bool isHueShift, out SignCheckScene.View view, double[] reverceLight = null, double[][] normalNumbers = null)
    {
        var folder = Path.Combine(Path.GetTempPath(), "signcheck200-" + Guid.NewGuid().ToString("N"));
        // The culture of the app's first language, whose decimal comma the cascade files must not meet.
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("ru-RU");
        try
        {
            SignCheck200Frames.Write(folder, isHueShift, reverceLight, normalNumbers);
            Host.Errors.Clear();
            view = SignCheckScene.Build("200", 30);
            var result = SignCheckScene.Check(view, folder, new string[0]);
            Assert.Empty(Host.Errors);
            return result;
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
            Host.Clear();
            Directory.Delete(folder, true);
        }
    }

    [Theory]
    [InlineData(true, "Accept")]
    [InlineData(false, "NotAccept")]
    public void Screen_AcceptsNumbersWhoseHuesShiftBetweenTheViewsAndRejectsKeptHues(bool isHueShift, string expected)
    {
        Assert.Equal(expected, RunScreen(isHueShift, out var view));

        // The numbers are read unblurred (the cascade's blur must not reach the frame), and the kept
        // sign area is the hit at the frame's scale, not at the cascade's half scale.
        var rules = view.SignCheck.AveredgeColorChangesCascade;
        for (var i = 0; i < 3; i++)
        {
            var avColor = rules.ReverceCascade.AveredgeColors[i].AvColor;
            AssertColor((isHueShift ? SignCheck200Frames.ShiftedNumbers : SignCheck200Frames.NormalNumbers)[i],
                new[] { avColor.R, avColor.G, avColor.B });
        }

        var window = SignCheck200Frames.WindowSize(false);
        Assert.Equal(window.Width * SignCheck200Frames.PixelsPerUnit, rules.NormalCascade.FindedMat.cols());
        Assert.Equal(window.Height * SignCheck200Frames.PixelsPerUnit, rules.NormalCascade.FindedMat.rows());
    }

    [Fact]
    public void Screen_UndoesAnotherLightOnTheReversedViewThroughTheBackgroundColour()
    {
        // The light turns the background's hue by 25 degrees; seen raw, two of the kept numbers'
        // hues move past PositiveDiference, which would accept.
        var light = SignCheck200Frames.RotatedLight(25);
        var rules = Cascades200.Get200HogCascades().AveredgeColorChangesCascade;
        var rawShifts = SignCheck200Frames.NormalNumbers.Select(n => rules.GetHueDifrence(Rgb(n),
            new RGB { R = Math.Round(n[0] * light[0]), G = Math.Round(n[1] * light[1]), B = Math.Round(n[2] * light[2]) }));
        Assert.Equal(2, rawShifts.Count(shift => shift > rules.PositiveDiference));

        Assert.Equal("NotAccept", RunScreen(false, light));
    }

    [Fact]
    public void Screen_CountsNoSightingWhileTheNormalNumbersShareOneSaturation()
    {
        // Three hues, each of saturation 204: every pass is a miss, so the check ends as "banknote
        // not found" after NotFindMaxCount misses, not with a verdict on the colours.
        var sameSaturation = new[] { new double[] { 100, 30, 20 }, new double[] { 100, 60, 20 }, new double[] { 100, 90, 20 } };
        Assert.Equal("banknote not found", RunScreen(true, null, sameSaturation));
    }

    private static RGB Rgb(double[] rgb)
    {
        return new RGB { R = rgb[0], G = rgb[1], B = rgb[2] };
    }

    /// <summary>A frame-area Mat (RGB, as HogRunnable hands it on) of a BGR drawing.</summary>
    private static Mat ToRgbMat(Cv.Mat bgr)
    {
        using (var rgb = bgr.CvtColor(Cv.ColorConversionCodes.BGR2RGB))
        {
            return SignCheck2000Tests.ToMat(rgb);
        }
    }

    /// <summary>The drawing's mean RGB in rect, measured with OpenCV itself.</summary>
    private static double[] MeanRgb(Cv.Mat bgr, OpenCVForUnity.Rect rect)
    {
        using (var area = new Cv.Mat(bgr, new Cv.Rect(rect.x, rect.y, rect.width, rect.height)))
        {
            var mean = Cv.Cv2.Mean(area);
            return new[] { mean.Val2, mean.Val1, mean.Val0 };
        }
    }

    private static void AssertColor(double[] expected, double[] actual)
    {
        for (var i = 0; i < 3; i++)
        {
            Assert.InRange(actual[i], expected[i] - 2, expected[i] + 2);
        }
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void NumbersFinder_PutsTheNumbersInTheNormalOrderAndTheBackgroundOnTheSign(bool isReverce)
    {
        // The reversed drawing has the normal view's top number at the bottom: the finder lists the
        // reversed numbers bottom to top, so index i is the same number in both views.
        using (var bgr = SignCheck200Frames.DrawSign(isReverce, SignCheck200Frames.ShiftedNumbers, 2))
        using (var area = ToRgbMat(bgr))
        {
            var result = isReverce
                ? Rub200NumbersFinder.GetNumbersRectsForRevercePosition(area)
                : Rub200NumbersFinder.GetNumbersRectsForNormalPosition(area);

            Assert.NotNull(result);
            Assert.Equal(3, result.NumberRects.Count);
            for (var i = 0; i < 3; i++)
            {
                AssertColor(SignCheck200Frames.ShiftedNumbers[i], MeanRgb(bgr, result.NumberRects[i]));
            }

            Assert.Equal(6, result.BgRects.Count);
            foreach (var bgRect in result.BgRects)
            {
                AssertColor(SignCheck200Frames.Shape, MeanRgb(bgr, bgRect));
            }
        }
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void NumbersFinder_RejectsASignOfTheOtherViewsProportions(bool isReverce)
    {
        // The normal sign narrows to the top, the reversed one widens to the bottom by up to 1.3:
        // the normal finder gets the normal sign upside down (wider at the top), the reversed
        // finder the normal sign (1.34 times wider at the bottom).
        using (var bgr = SignCheck200Frames.DrawSign(false, SignCheck200Frames.NormalNumbers, 2))
        {
            if (!isReverce)
            {
                Cv.Cv2.Flip(bgr, bgr, Cv.FlipMode.X);
            }

            using (var area = ToRgbMat(bgr))
            {
                Assert.Null(isReverce
                    ? Rub200NumbersFinder.GetNumbersRectsForRevercePosition(area)
                    : Rub200NumbersFinder.GetNumbersRectsForNormalPosition(area));
            }
        }
    }

    [Fact]
    public void ColourRules_ABackgroundWithoutAChannelStillGivesNumberColours()
    {
        // A pure red reversed background, turned to the normal view's bluish one: G and B have no ratio.
        var normalBackground = Rgb(SignCheck200Frames.Shape);
        var reverceBackground = new RGB { R = 255, G = 0, B = 0 };
        var cfs = LpyColors.GetRgCfs(normalBackground, reverceBackground);

        foreach (var color in new[] { reverceBackground, Rgb(SignCheck200Frames.NormalNumbers[2]) })
        {
            var scaled = LpyColors.GetScaledRgb(cfs, color);
            Assert.All(new[] { scaled.R, scaled.G, scaled.B }, c => Assert.InRange(c, 0, 255));
        }
    }

    /// <summary>An RGB colour of OpenCV 8-bit hue (0..179) and saturation, value 200.</summary>
    private static RGB Hsv(double hue, double saturation)
    {
        using (var hsv = new Cv.Mat(1, 1, Cv.MatType.CV_8UC3, new Cv.Scalar(hue, saturation, 200)))
        using (var rgb = new Cv.Mat())
        {
            Cv.Cv2.CvtColor(hsv, rgb, Cv.ColorConversionCodes.HSV2RGB);
            var c = rgb.Get<Cv.Vec3b>(0, 0);
            return new RGB { R = c.Item0, G = c.Item1, B = c.Item2 };
        }
    }

    public static IEnumerable<object[]> ColorCases()
    {
        // Hue shifts of the three numbers, the normal view's saturations, whether a reversed colour
        // is missing, the result (thresholds: PositiveDiference 10, PositiveBigDiference 30,
        // NormalNumbersDiference 30, ReverceNumbersDiference 20).
        yield return new object[] { new[] { 0, 0, 35 }, new[] { 200, 120, 40 }, false, SignCheckResult.Accept };
        yield return new object[] { new[] { 15, 0, 0 }, new[] { 200, 120, 40 }, false, SignCheckResult.NotAccept };
        yield return new object[] { new[] { 15, 15, 35 }, new[] { 200, 190, 180 }, false, SignCheckResult.NotAccept };
        yield return new object[] { new[] { 15, 15, 35 }, new[] { 200, 120, 40 }, true, SignCheckResult.NotComplete };
    }

    [Theory]
    [MemberData(nameof(ColorCases))]
    public void ColourRules_OneBigShiftAcceptsOneModerateDoesNotFlatNormalSaturationsRejectAMissingColourIsIncomplete(
        int[] hueShifts, int[] normalSaturations, bool isReverceColorMissing, SignCheckResult expected)
    {
        var rules = Cascades200.Get200HogCascades().AveredgeColorChangesCascade;
        var hues = new[] { 20, 60, 100 };
        for (var i = 0; i < 3; i++)
        {
            rules.NormalCascade.AveredgeColors[i].AvColor = Hsv(hues[i], normalSaturations[i]);
            rules.ReverceCascade.AveredgeColors[i].AvColor = Hsv(hues[i] + hueShifts[i], new[] { 200, 120, 40 }[i]);
        }

        if (isReverceColorMissing)
        {
            rules.ReverceCascade.AveredgeColors[0].AvColor = null;
        }

        Assert.Equal(expected, rules.GetSignCheckResult());
    }
}
