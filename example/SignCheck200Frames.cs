using System;
using System.IO;
using Assets.Scenes.SignCheck.Scripts;
using Cv = OpenCvSharp;

namespace Example
{
    /// <summary>
    /// Camera frames of the 200-ruble sign, drawn: a bluish shape holding three coloured numbers
    /// on the yellowish note, normal and reversed (numbers in the other order), in the proportions
    /// Rub200NumbersFinder expects.
    /// </summary>
    public static class SignCheck200Frames
    {
        /// <summary>Frame pixels a sign unit: the first scale of the cascades' half-size search.</summary>
        public const int PixelsPerUnit = 2;

        public static readonly double[] Paper = { 240, 225, 110 };
        public static readonly double[] Shape = { 100, 170, 215 };

        /// <summary>Number colours (RGB) top to bottom in the normal view; their saturations differ.</summary>
        public static readonly double[][] NormalNumbers =
            { new double[] { 100, 30, 20 }, new double[] { 100, 80, 25 }, new double[] { 100, 90, 80 } };

        /// <summary>The same numbers seen in the reversed view of a genuine sign: every hue has moved.</summary>
        public static readonly double[][] ShiftedNumbers =
            { new double[] { 100, 20, 70 }, new double[] { 100, 130, 25 }, new double[] { 100, 90, 110 } };

        // Sign outlines and number boxes (centre x, centre y, half width, half height) in sign units.
        private static readonly double[,] NormalOutline = { { 36, 14 }, { 98, 14 }, { 100, 72 }, { 32, 72 } };
        private static readonly double[,] NormalBoxes = { { 66.5, 26.7, 15, 5.5 }, { 66.5, 40.3, 16, 6 }, { 66.5, 55.3, 16, 6 } };
        private static readonly double[,] ReverceOutline = { { 23.33, 12 }, { 76.67, 12 }, { 84, 80 }, { 20, 80 } };
        private static readonly double[,] ReverceBoxes = { { 51.3, 59.8, 16.5, 8.4 }, { 51, 43.5, 16.5, 7 }, { 51, 29.5, 16.5, 6 } };

        /// <summary>The sign's window in sign units, as the cascades' WinSize.</summary>
        public static Cv.Size WindowSize(bool isReverce)
        {
            return isReverce ? new Cv.Size(104, 88) : new Cv.Size(108, 84);
        }

        /// <summary>
        /// Writes folder/front (normal view) and folder/angle (reversed view); isHueShift: a genuine
        /// sign; tint: RGB gains of another light on the reversed view.
        /// </summary>
        public static void Write(string folder, bool isHueShift, double[] tint = null, double[][] normalNumbers = null)
        {
            normalNumbers = normalNumbers ?? NormalNumbers;
            for (var i = 0; i < 2; i++)
            {
                var origin = new Cv.Point(528 + 48 * i, 288 - 48 * i);
                CameraFrames.Save(Path.Combine(folder, "front"), i, DrawFrame(false, normalNumbers, origin, null));
                CameraFrames.Save(Path.Combine(folder, "angle"), i, DrawFrame(true, isHueShift ? ShiftedNumbers : normalNumbers, origin, tint));
            }
        }

        /// <summary>RGB gains of a light that turns the shape's hue by degrees in the LPY plane.</summary>
        public static double[] RotatedLight(double degrees)
        {
            var shape = new RGB { R = Shape[0], G = Shape[1], B = Shape[2] };
            var lpy = LpyColors.ConvertRgbToLpy(shape);
            var angle = degrees * Math.PI / 180;
            var lit = LpyColors.ConvertLPYToRGB(new LPY
            {
                L = lpy.L,
                P = lpy.P * Math.Cos(angle) - lpy.Y * Math.Sin(angle),
                Y = lpy.P * Math.Sin(angle) + lpy.Y * Math.Cos(angle)
            });
            return new[] { lit.R / shape.R, lit.G / shape.G, lit.B / shape.B };
        }

        /// <summary>A BGR camera frame with the sign's window at origin (frame pixels).</summary>
        public static Cv.Mat DrawFrame(bool isReverce, double[][] numbers, Cv.Point origin, double[] tint)
        {
            var frame = new Cv.Mat(CameraFrames.Height, CameraFrames.Width, Cv.MatType.CV_8UC3, Bgr(Paper));
            Draw(frame, isReverce, numbers, origin, PixelsPerUnit);
            if (tint != null)
            {
                Cv.Cv2.Multiply(frame, new Cv.Scalar(tint[2], tint[1], tint[0]), frame);
            }

            return frame;
        }

        /// <summary>Only the sign's window, pixelsPerUnit frame pixels a sign unit (BGR).</summary>
        public static Cv.Mat DrawSign(bool isReverce, double[][] numbers, int pixelsPerUnit)
        {
            var size = WindowSize(isReverce);
            var sign = new Cv.Mat(size.Height * pixelsPerUnit, size.Width * pixelsPerUnit, Cv.MatType.CV_8UC3, Bgr(Paper));
            Draw(sign, isReverce, numbers, new Cv.Point(0, 0), pixelsPerUnit);
            return sign;
        }

        private static void Draw(Cv.Mat mat, bool isReverce, double[][] numbers, Cv.Point origin, int k)
        {
            var outline = isReverce ? ReverceOutline : NormalOutline;
            var boxes = isReverce ? ReverceBoxes : NormalBoxes;
            const int shift = 4;
            var points = new Cv.Point[4];
            for (var i = 0; i < 4; i++)
            {
                points[i] = new Cv.Point((origin.X + outline[i, 0] * k) * (1 << shift), (origin.Y + outline[i, 1] * k) * (1 << shift));
            }

            Cv.Cv2.FillPoly(mat, new[] { points }, Bgr(Shape), Cv.LineTypes.Link8, shift);
            for (var i = 0; i < 3; i++)
            {
                var box = new Cv.Rect((int) (origin.X + (boxes[i, 0] - boxes[i, 2]) * k), (int) (origin.Y + (boxes[i, 1] - boxes[i, 3]) * k),
                    (int) (2 * boxes[i, 2] * k), (int) (2 * boxes[i, 3] * k));
                Cv.Cv2.Rectangle(mat, box, Bgr(numbers[i]), -1);
            }
        }

        private static Cv.Scalar Bgr(double[] rgb)
        {
            return new Cv.Scalar(rgb[2], rgb[1], rgb[0]);
        }
    }
}
