// Stand-in for OpenCVForUnity's value types (Scalar, Size, Point, Rect, CvType): classes with public
// fields as the wrapper has them (the code null-checks and mutates them), converted to OpenCvSharp's.
using Cv = OpenCvSharp;

namespace OpenCVForUnity
{
    public class Scalar
    {
        /// <summary>
        /// Private here; OpenCV's Java Scalar exposes val as a public double[] field.
        /// </summary>
        private readonly double[] val;

        public Scalar(double v0, double v1, double v2, double v3)
        {
            val = new[] { v0, v1, v2, v3 };
        }

        public Scalar(double v0, double v1, double v2) : this(v0, v1, v2, 0)
        {
        }

        internal Cv.Scalar ToCv() => new Cv.Scalar(val[0], val[1], val[2], val[3]);
    }

    public class Size
    {
        public double width;
        public double height;

        public Size()
        {
        }

        public Size(double width, double height)
        {
            this.width = width;
            this.height = height;
        }

        internal Cv.Size ToCv() => new Cv.Size((int)width, (int)height);
    }

    public class Point
    {
        public double x;
        public double y;

        public Point(double x, double y)
        {
            this.x = x;
            this.y = y;
        }

        public Point clone()
        {
            return new Point(x, y);
        }

        internal Cv.Point ToCv() => new Cv.Point((int)x, (int)y);
    }

    public class Rect
    {
        public int x;
        public int y;
        public int width;
        public int height;

        public Rect()
        {
        }

        public Rect(int x, int y, int width, int height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public Rect clone()
        {
            return new Rect(x, y, width, height);
        }

        public Size size()
        {
            return new Size(width, height);
        }

        internal Cv.Rect ToCv() => new Cv.Rect(x, y, width, height);
    }

    public static class CvType
    {
        public const int CV_8UC3 = 16;
        public const int CV_8UC4 = 24;
    }
}
