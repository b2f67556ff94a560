/*
 * Converts colors between RGB and an LPY space, made of a luminance L and two opponent axes P and
 * Y, using fixed linear matrices. Hue is measured as the angle of the (P, Y) vector. GetRgCfs
 * rotates an input's (P, Y) vector to a target's hue, keeping its length and L, converts the
 * result back, and divides by the input channels to get per-channel factors. GetScaledRgb applies
 * such factors to a pixel and clamps the result to 0..255.
 */
using System;

namespace Assets.Scenes.SignCheck.Scripts
{
    /// <summary>
    /// Lieber color model https://civilgeo.com/civil3d-colors-lieber-color-model/
    /// </summary>
    public static class LpyColors
    {
        public static LPY ConvertRgbToLpy(RGB rgb)
        {
            double lumConst = 0.2126 * rgb.R + 0.7151 * rgb.G + 0.0722 * rgb.B;
            double purpleConst = 0.6468 * rgb.R + (-0.6468) * rgb.G + 0 * rgb.B;
            double yellowConst = 0.7325 * rgb.R + 0.2649 * rgb.G + (-0.9974) * rgb.B;
            LPY lpy = new LPY
            {
                L = lumConst,
                P = purpleConst,
                Y = yellowConst,
            };
            return lpy;
        }

        public static RGB ConvertLPYToRGB(LPY lpy)
        {
            // Each channel is clamped to 0..255, so LPY values outside that range do not survive a
            // round trip.
            double r = 1 * lpy.L + 1.1355 * lpy.P + 0.0724 * lpy.Y;
            double g = 1 * lpy.L + (-0.4107) * lpy.P + 0.0724 * lpy.Y;
            double b = 1 * lpy.L + 0.7248 * lpy.P + (-0.9302) * lpy.Y;
            if (r > 255) r = 255;
            if (r < 0) r = 0;
            if (g > 255) g = 255;
            if (g < 0) g = 0;
            if (b > 255) b = 255;
            if (b < 0) b = 0;

            RGB rgb = new RGB
            {
                R = r,
                G = g,
                B = b,
            };
            return rgb;
        }

        public static double GetHue(LPY lpy)
        {
            var oneRadIsDegree = 180 / Math.PI;
            // Returns the angle of (P, Y) in degrees, in [0, 360). P=1, Y=1 gives 45. P=-1, Y=1
            // gives -45+180 = 135. P=1, Y=-1 gives -45+360 = 315. (0, 0) gives -1.
            if (lpy.Y >= 0 && lpy.P > 0)
            {
                var angle = Math.Atan(lpy.Y / lpy.P) * oneRadIsDegree;
                return angle;
            }
            else if (lpy.Y < 0 && lpy.P > 0)
            {
                var angle = Math.Atan(lpy.Y / lpy.P) * oneRadIsDegree + 360;
                return angle;
            }
            else if (lpy.P < 0)
            {
                var angle = Math.Atan(lpy.Y / lpy.P) * oneRadIsDegree + 180;
                return angle;
            }
            else if (lpy.Y > 0 && Math.Abs(lpy.P) < 1e-6)
            {
                return 90;
            }
            else if (lpy.Y < 0 && Math.Abs(lpy.P) < 1e-6)
            {
                return 270;
            }
            else if (Math.Abs(lpy.Y) < 1e-6 && Math.Abs(lpy.P) < 1e-6)
            {
                return -1;
            }
            return -1;
        }

        internal static RGB GetRgCfs(RGB targetRgb, RGB inputRgb)
        {
            var oneRadIsDegree = 180 / Math.PI;
            var oneDegreeIsRad = 1 / oneRadIsDegree;

            var targetLPY = LpyColors.ConvertRgbToLpy(targetRgb);

            var targetHue = GetHue(targetLPY);

            var targetHueRad = targetHue * oneDegreeIsRad;

            LPY inputLPY = LpyColors.ConvertRgbToLpy(inputRgb);

            // Only the angle of the chroma vector changes; its length and L are kept from the
            // input.
            var lengthP = Math.Sqrt(Math.Pow(inputLPY.P, 2) + Math.Pow(inputLPY.Y, 2));
            var newP = lengthP * Math.Cos(targetHueRad);
            var newY = lengthP * Math.Sin(targetHueRad);

            LPY convertedLpy = new LPY()
            {
                L = inputLPY.L,
                Y = newY,
                P = newP,
            };

            RGB convertedRgb = LpyColors.ConvertLPYToRGB(convertedLpy);

            // An input channel of 0 has no ratio; that channel is kept as it is (1).
            var rCf = inputRgb.R > 0 ? convertedRgb.R / inputRgb.R : 1;
            var gCf = inputRgb.G > 0 ? convertedRgb.G / inputRgb.G : 1;
            var bCf = inputRgb.B > 0 ? convertedRgb.B / inputRgb.B : 1;

            RGB cfRgb = new RGB
            {
                R = rCf,
                G = gCf,
                B = bCf,
            };
            return cfRgb;
        }

        internal static RGB GetScaledRgb(RGB scaledCf, RGB inputRgb)
        {
            // For example, a factor of 1.5 turns 100 into 150, and turns 200 into 300, which is
            // clamped to 255.
            var r = inputRgb.R * scaledCf.R;
            var g = inputRgb.G * scaledCf.G;
            var b = inputRgb.B * scaledCf.B;

            if (r > 255) r = 255;
            if (r < 0) r = 0;
            if (g > 255) g = 255;
            if (g < 0) g = 0;
            if (b > 255) b = 255;
            if (b < 0) b = 0;

            RGB rgb = new RGB
            {
                R = r,
                G = g,
                B = b,
            };

            return rgb;
        }
    }

    /// <summary>
    /// A plain holder for the three LPY components; no range is enforced on them.
    /// </summary>
    public class LPY
    {
        public double L;
        public double P;
        public double Y;
    }
}
