/*
 * Averages two RGB colours by converting each to OpenCV's Lab space through a one-pixel Mat,
 * taking the midpoint of each Lab channel, and converting the result back to RGB. The two
 * converters work independently, and each one creates and disposes its own pair of Mats on every
 * call.
 */
using OpenCVForUnity;

namespace Assets.Scenes.SignCheck.Scripts
{
    public static class SignCheckUtils
    {
        public static RGB GetAveredgeRgb(RGB rgb1, RGB rgb2)
        {
            var lab1 = GetLabColorFromRgb(rgb1);
            var lab2 = GetLabColorFromRgb(rgb2);

            // The midpoint is taken channel by channel in Lab, so L values of 100 and 200 give
            // 150.
            var avLabColor = new Lab
                                 {
                                     L = (lab1.L + lab2.L) / 2,
                                     A = (lab1.A + lab2.A) / 2,
                                     B = (lab1.B + lab2.B) / 2,
                                 };

            return GetRgbColorFromLab(avLabColor);
        }

        public static Lab GetLabColorFromRgb(RGB color)
        {
            // The Mat is CV_8UC3, so each channel is stored as an 8-bit value, and OpenCV
            // saturates any input outside 0 to 255 when the Scalar is written.
            var rgbMat = new Mat(1, 1, CvType.CV_8UC3, new Scalar(color.R, color.G, color.B));
            var labMat = new Mat();

            Imgproc.cvtColor(rgbMat, labMat, Imgproc.COLOR_RGB2Lab);

            var c = labMat.get(0, 0);
            var result = new Lab { L = c[0], A = c[1], B = c[2] };

            rgbMat.Dispose();
            labMat.Dispose();

            return result;
        }

        public static RGB GetRgbColorFromLab(Lab color)
        {
            // The Lab values are packed into an 8-bit three-channel pixel, so they must already be
            // in OpenCV's 8-bit Lab encoding, which is the form GetLabColorFromRgb returns.
            var labMat = new Mat(1, 1, CvType.CV_8UC3, new Scalar(color.L, color.A, color.B));
            var rgbMat = new Mat();

            Imgproc.cvtColor(labMat, rgbMat, Imgproc.COLOR_Lab2RGB);

            var c = rgbMat.get(0, 0);
            var result = new RGB { R = c[0], G = c[1], B = c[2] };

            rgbMat.Dispose();
            labMat.Dispose();

            return result;
        }
    }
}
