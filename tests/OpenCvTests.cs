using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scenes.SignCheck.Scripts;
using Assets.Scenes.SignCheck.Scripts.Cascades;
using Example;
using OpenCVForUnity;
using UnityEngine;
using Vuforia;
using Xunit;
using Cv = OpenCvSharp;

/// <summary>
/// The sign check's colour maths through the OpenCV stand-in. Expected values are worked out by hand
/// from OpenCV's 8-bit conventions (hue 0..179, saturation and Lab scaled to 0..255, a and b offset by 128).
/// </summary>
public class OpenCvTests
{
    private static RGB Rgb(double r, double g, double b)
    {
        return new RGB { R = r, G = g, B = b };
    }

    private static HogCascade CascadeWithColors(params RGB[] colors)
    {
        return new HogCascade { AveredgeColors = colors.Select(c => new AveredgeColor { AvColor = c }).ToList() };
    }

    [Fact]
    public void AveredgeColorChanges_HueShiftWrapsAt180AndSaturationIsOn255Scale()
    {
        // Hue (OpenCV 8-bit) and saturation of each colour:
        // (255,0,85): 340°/2 = 170, S 255; (255,170,0): 40°/2 = 20, S 255;
        // (255,128,128): 0, S 127; (255,128,212): 320.3°/2 = 160, S 127.
        var cascade = new AveredgeColorChangesCascade
        {
            NormalCascade = CascadeWithColors(Rgb(255, 0, 85), Rgb(255, 128, 128), Rgb(255, 128, 212)),
            ReverceCascade = CascadeWithColors(Rgb(255, 170, 0), Rgb(255, 128, 212), Rgb(255, 128, 128)),
            NormalNumbersDiference = 128,
            ReverceNumbersDiference = 128,
            PositiveDiference = 15,
            PositiveBigDiference = 100
        };

        // Hue shifts: 170 vs 20 wraps to 30, 0 vs 160 wraps to 20 (both ways); saturation spreads 255-127 = 128.
        Assert.Equal("REZ:  [norm: diffMax=128, satMax=255] [reverce: diffMax=128, satMax=255] maxHUE=30 (30;20;20)",
            cascade.GetTextLog());
        Assert.Equal(SignCheckResult.Accept, cascade.GetSignCheckResult());
    }

    [Fact]
    public void SignCheckUtils_AveragesInEightBitLab()
    {
        // sRGB red is L* 53.24, a* 80.09, b* 67.20: 53.24 * 255/100 = 136, 128 + 80 = 208, 128 + 67 = 195.
        var red = SignCheckUtils.GetLabColorFromRgb(Rgb(255, 0, 0));
        Assert.Equal(new[] { 136.0, 208, 195 }, new[] { red.L, red.A, red.B });

        // Black (0,128,128) and white (255,128,128) meet at L 127.5, stored as 128: L* 50.2, a grey of
        // 119 in sRGB, darker than the RGB midpoint 127.5.
        var grey = SignCheckUtils.GetAveredgeRgb(Rgb(0, 0, 0), Rgb(255, 255, 255));
        Assert.Equal(new[] { 119.0, 119, 119 }, new[] { grey.R, grey.G, grey.B });
    }

    [Fact]
    public void FilterColors_GetFilterMatReturnsTheChannelOfEachColourSpace()
    {
        // R 200, G 100, B 50. Y = .299R + .587G + .114B = 124.2; HSV: hue 60°*(G-B)/(R-B) = 20° -> 10,
        // S = 150/200*255 = 191; XYZ: X = .4125R + .3576G + .1804B = 127.3, Y 117.7, Z = .0193R + .1192G
        // + .9502B = 63.3; Cr = .713(R-Y) + 128 = 182.0, Cb = .564(B-Y) + 128 = 86.2; Lab L* 53.6, a* 36.3,
        // b* 45.4: 53.6 * 255/100 = 137, 128 + 36 = 164, 128 + 45 = 173.
        var expected = new Dictionary<Filter, double>
        {
            [Filter.None] = 124, [Filter.Gray] = 124,
            [Filter.RGB_R] = 200, [Filter.RGB_G] = 100, [Filter.RGB_B] = 50,
            [Filter.HSV_H] = 10, [Filter.HSV_S] = 191, [Filter.HSV_V] = 200,
            [Filter.XYZ_X] = 127, [Filter.XYZ_Y] = 118, [Filter.XYZ_Z] = 63,
            [Filter.YUV_Y] = 124,
            [Filter.YCrCb_Y] = 124, [Filter.YCrCb_Cr] = 182, [Filter.YCrCb_Cb] = 86,
            [Filter.LAB_L] = 137, [Filter.LAB_A] = 164, [Filter.LAB_B] = 173
        };
        using (var rgb = new OpenCVForUnity.Mat(2, 3, CvType.CV_8UC3, new Scalar(200, 100, 50)))
        {
            foreach (var pair in expected)
            {
                using (var result = FilterColors.GetFilterMat(rgb, pair.Key, false))
                {
                    Assert.Equal($"{pair.Key} 3x2: {pair.Value}", $"{pair.Key} {result.cols()}x{result.rows()}: {string.Join(",", result.get(1, 2))}");
                }
            }
        }
    }

    [Fact]
    public void SignCheck_WebcamDebugFilters8And21SaturateAtEachStep()
    {
        // One camera frame of two pixels: A = (R 50, G 200, B 150), B = (R 10, G 240, B 20).
        var folder = Path.Combine(Path.GetTempPath(), "opencv-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        using (var frame = new Cv.Mat(1, 2, Cv.MatType.CV_8UC3))
        {
            frame.Set(0, 0, new Cv.Vec3b(150, 200, 50));
            frame.Set(0, 1, new Cv.Vec3b(20, 240, 10));
            Cv.Cv2.ImWrite(Path.Combine(folder, "frame.png"), frame);
        }

        Host.Errors.Clear();
        var signCheck = SignCheckScene.Build("200", 30, true).SignCheck;
        var renderer = signCheck.GetComponent<Renderer>();
        CameraDevice.Instance.FrameFolder = folder;
        try
        {
            for (var i = 0; i < 8; i++)
            {
                signCheck.OnFilterClick();
            }

            Host.Frame();
            Assert.Empty(Host.Errors);
            // "1.25G-B": A 250-150 = 100; B 1.25*240 saturates to 255 first, 255-20 = 235 (not 280 -> 255).
            Assert.Equal(new byte[] { 100, 235 }, Greys(renderer));

            for (var i = 8; i < 21; i++)
            {
                signCheck.OnFilterClick();
            }

            Host.Frame();
            // "0.6(G+B)-R": A 200+150 saturates to 255, 0.6*255 = 153, 153-50 = 103 (not 160);
            // B 240+20 -> 255 -> 153, 153-10 = 143 (not 146).
            Assert.Equal(new byte[] { 103, 143 }, Greys(renderer));
            Assert.Empty(Host.Errors);
        }
        finally
        {
            Host.Clear();
            CameraDevice.Instance.FrameFolder = null;
            Directory.Delete(folder, true);
        }
    }

    private static byte[] Greys(Renderer renderer)
    {
        var pixels = ((Texture2D)renderer.material.mainTexture).GetPixels32();
        Assert.All(pixels, p => Assert.True(p.r == p.g && p.g == p.b && p.a == 255));
        return pixels.Select(p => p.r).ToArray();
    }
}
