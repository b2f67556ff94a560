// Stand-in for OpenCVForUnity's Core and Imgproc: the called functions and constants, handed on to
// OpenCvSharp's Cv2.
using System.Collections.Generic;
using Cv = OpenCvSharp;
using Codes = OpenCvSharp.ColorConversionCodes;

namespace OpenCVForUnity
{
    public static class Core
    {
        /// <summary>Fills the caller's list with one new Mat per channel.</summary>
        public static void split(Mat m, List<Mat> mv)
        {
            mv.Clear();
            foreach (var channel in Cv.Cv2.Split(m.M))
            {
                mv.Add(new Mat(channel));
            }
        }
    }

    public static class Imgproc
    {
        public const int COLOR_GRAY2RGB = (int)Codes.GRAY2RGB;
        public const int COLOR_Lab2RGB = (int)Codes.Lab2RGB;
        public const int COLOR_RGB2BGR = (int)Codes.RGB2BGR;
        public const int COLOR_RGB2GRAY = (int)Codes.RGB2GRAY;
        public const int COLOR_RGB2HSV = (int)Codes.RGB2HSV;
        public const int COLOR_RGB2Lab = (int)Codes.RGB2Lab;
        public const int COLOR_RGB2XYZ = (int)Codes.RGB2XYZ;
        public const int COLOR_RGB2YCrCb = (int)Codes.RGB2YCrCb;
        public const int COLOR_RGB2YUV = (int)Codes.RGB2YUV;
        public const int COLOR_RGBA2GRAY = (int)Codes.RGBA2GRAY;
        public const int COLOR_RGBA2RGB = (int)Codes.RGBA2RGB;
        public const int INTER_LINEAR = (int)Cv.InterpolationFlags.Linear;

        public static void cvtColor(Mat src, Mat dst, int code)
        {
            Cv.Cv2.CvtColor(src.M, dst.M, (Codes)code);
        }

        public static void resize(Mat src, Mat dst, Size dsize)
        {
            Cv.Cv2.Resize(src.M, dst.M, dsize.ToCv());
        }

        public static void resize(Mat src, Mat dst, Size dsize, double fx, double fy, int interpolation)
        {
            Cv.Cv2.Resize(src.M, dst.M, dsize.ToCv(), fx, fy, (Cv.InterpolationFlags)interpolation);
        }

        public static void blur(Mat src, Mat dst, Size ksize)
        {
            Cv.Cv2.Blur(src.M, dst.M, ksize.ToCv());
        }

        public static void blur(Mat src, Mat dst, Size ksize, Point anchor)
        {
            Cv.Cv2.Blur(src.M, dst.M, ksize.ToCv(), anchor.ToCv());
        }

        public static void line(Mat img, Point pt1, Point pt2, Scalar color, int thickness)
        {
            Cv.Cv2.Line(img.M, pt1.ToCv(), pt2.ToCv(), color.ToCv(), thickness);
        }
    }
}
