using System;
using System.IO;
using System.Linq;
using Cv = OpenCvSharp;

namespace Example
{
    /// <summary>
    /// Camera frames of the 2000-ruble sign, drawn in the geometry Rub2000Scanner reads: a plate
    /// under a dark band, a line to the right, a bar on the left, and a stripe between band and
    /// line whose height moves when a genuine note is tilted.
    /// </summary>
    public static class SignCheck2000Frames
    {
        public const double PixelsPerUnit = 4;

        /// <summary>Paper round the sign inside a cascade window, in sign units.</summary>
        public const int Margin = 4;

        /// <summary>Stripe height as a fraction of the way from the top band to the right line.</summary>
        public const double FrontStripe = 0.25;
        public const double MovedStripe = 0.7;

        private static readonly Cv.Scalar Paper = Rgb(222, 214, 190);
        private static readonly Cv.Scalar Guilloche = Rgb(185, 175, 150);
        private static readonly Cv.Scalar Plate = Rgb(205, 205, 205);
        private static readonly Cv.Scalar Band = Rgb(60, 70, 80);
        private static readonly Cv.Scalar Line = Rgb(60, 60, 60);
        private static readonly Cv.Scalar LeftBar = Rgb(70, 70, 90);
        private static readonly Cv.Scalar Stripe = Rgb(210, 185, 80);

        /// <summary>Sign size, band bottom, right line centre and start, stripe span, in sign units.</summary>
        private sealed class Geometry
        {
            public int Width, Height, Top, RightLineY, RightLineX, StripeX0, StripeX1;
        }

        private static readonly Geometry Front = new Geometry
            { Width = 60, Height = 44, Top = 7, RightLineY = 29, RightLineX = 44, StripeX0 = 18, StripeX1 = 42 };

        private static readonly Geometry Angle = new Geometry
            { Width = 68, Height = 40, Top = 9, RightLineY = 26, RightLineX = 50, StripeX0 = 21, StripeX1 = 47 };

        /// <summary>The cascade window (sign plus margin) in sign units.</summary>
        public static Cv.Size WindowSize(bool isAngle)
        {
            var g = isAngle ? Angle : Front;
            return new Cv.Size(g.Width + 2 * Margin, g.Height + 2 * Margin);
        }

        /// <summary>
        /// Writes 6 frames to folder/front and folder/angle; isStripeMoved: a genuine sign. place: the
        /// sign alone on plain paper, its top-left there, PixelsPerUnit a unit; else each frame places and sizes it.
        /// </summary>
        public static void Write(string folder, bool isStripeMoved, Cv.Point2d? place = null)
        {
            for (var i = 0; i < 6; i++)
            {
                Cv.Mat Frame(bool isAngle, double stripe) =>
                    place == null ? DrawFrame(isAngle, stripe, i) : DrawFrame(isAngle, stripe, place.Value, PixelsPerUnit);
                CameraFrames.Save(Path.Combine(folder, "front"), i, Frame(false, FrontStripe));
                CameraFrames.Save(Path.Combine(folder, "angle"), i, Frame(true, isStripeMoved ? MovedStripe : FrontStripe));
            }
        }

        /// <summary>A BGR frame: paper, guilloche and print, the sign near the middle placed and sized by seed.</summary>
        public static Cv.Mat DrawFrame(bool isAngle, double stripe, int seed)
        {
            var random = new Random(seed);
            var frame = new Cv.Mat(CameraFrames.Height, CameraFrames.Width, Cv.MatType.CV_8UC3, Paper);
            for (var i = 0; i < 40; i++)
            {
                var points = Enumerable.Range(0, 65)
                    .Select(k => new Cv.Point(k * 20, 300 + 300 * Math.Sin(k * 0.11 + i * 0.37) + i * 3)).ToArray();
                Cv.Cv2.Polylines(frame, new[] { points }, false, Guilloche, 1, Cv.LineTypes.AntiAlias);
            }

            Cv.Cv2.Rectangle(frame, new Cv.Rect(80, 80, 200, 120), Rgb(120, 140, 110), -1);
            Cv.Cv2.Circle(frame, new Cv.Point(1050, 500), 90, Rgb(150, 120, 100), 6);
            DrawSign(frame, isAngle ? Angle : Front, stripe, 480 + random.Next(-20, 20), 250 + random.Next(-20, 20),
                PixelsPerUnit + random.NextDouble() * 0.3);

            return frame;
        }

        /// <summary>A BGR frame of the sign alone on plain paper, its top-left at place, unit pixels a sign unit.</summary>
        public static Cv.Mat DrawFrame(bool isAngle, double stripe, Cv.Point2d place, double unit)
        {
            var frame = new Cv.Mat(CameraFrames.Height, CameraFrames.Width, Cv.MatType.CV_8UC3, Paper);
            DrawSign(frame, isAngle ? Angle : Front, stripe, place.X, place.Y, unit);
            return frame;
        }

        /// <summary>Only the window (BGR), drawn 8 times larger and shrunk.</summary>
        public static Cv.Mat DrawWindow(bool isAngle, double stripe, int pixelsPerUnit)
        {
            var k = 8 * pixelsPerUnit;
            var size = WindowSize(isAngle);
            using var large = new Cv.Mat(size.Height * k, size.Width * k, Cv.MatType.CV_8UC3, Paper);
            DrawSign(large, isAngle ? Angle : Front, stripe, Margin * k, Margin * k, k);
            var window = new Cv.Mat();
            Cv.Cv2.Resize(large, window, new Cv.Size(size.Width * pixelsPerUnit, size.Height * pixelsPerUnit), 0, 0, Cv.InterpolationFlags.Area);
            return window;
        }

        private static void DrawSign(Cv.Mat mat, Geometry g, double stripe, double x0, double y0, double unit)
        {
            Cv.Rect Box(double x, double y, double width, double height) => new Cv.Rect(
                (int) Math.Round(x0 + x * unit), (int) Math.Round(y0 + y * unit),
                (int) Math.Round(width * unit), (int) Math.Round(height * unit));

            var stripeY = g.Top + stripe * (g.RightLineY - g.Top);
            Cv.Cv2.Rectangle(mat, Box(0, 0, g.Width, g.Height), Plate, -1);
            // Band and line run out past the plate, where a window found a little off looks for them.
            Cv.Cv2.Rectangle(mat, Box(0, -Margin, g.Width, g.Top + Margin), Band, -1);
            Cv.Cv2.Rectangle(mat, Box(g.RightLineX, g.RightLineY - 2, g.Width - g.RightLineX + Margin, 4), Line, -1);
            Cv.Cv2.Rectangle(mat, Box(3, 12, 6, g.Height - 20), LeftBar, -1);
            Cv.Cv2.Rectangle(mat, Box(g.StripeX0, stripeY - 2, g.StripeX1 - g.StripeX0, 4), Stripe, -1);
        }

        private static Cv.Scalar Rgb(double r, double g, double b)
        {
            return new Cv.Scalar(b, g, r);
        }
    }
}
