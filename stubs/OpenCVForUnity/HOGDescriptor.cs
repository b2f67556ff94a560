// Stand-in for OpenCVForUnity's HOGDescriptor: the 5-argument constructor, setSVMDetector and
// detectMultiScale, handed on to OpenCvSharp's HOGDescriptor.
using System;
using Cv = OpenCvSharp;

namespace OpenCVForUnity
{
    public class HOGDescriptor
    {
        private readonly Cv.HOGDescriptor hog;
        private readonly Cv.Size winSize;

        /// <summary>The other parameters keep OpenCV's defaults; gamma correction is off in this form.</summary>
        public HOGDescriptor(Size winSize, Size blockSize, Size blockStride, Size cellSize, int nbins)
        {
            this.winSize = winSize.ToCv();
            hog = new Cv.HOGDescriptor(this.winSize, blockSize.ToCv(), blockStride.ToCv(), cellSize.ToCv(), nbins,
                gammaCorrection: false);
        }

        public void setSVMDetector(Mat svmdetector)
        {
            svmdetector.M.GetArray(out float[] detector);
            hog.SetSVMDetector(detector);
        }

        /// <summary>
        /// finalThreshold is OpenCV's group threshold. OpenCvSharp offers no mean-shift grouping, so
        /// useMeanshiftGrouping is not handed on. An image smaller than the window has no hits (OpenCV
        /// would fail there).
        /// </summary>
        public void detectMultiScale(Mat img, MatOfRect foundLocations, MatOfDouble foundWeights, double hitThreshold,
            Size winStride, Size padding, double scale, double finalThreshold, bool useMeanshiftGrouping)
        {
            var rects = Array.Empty<Cv.Rect>();
            var weights = Array.Empty<double>();
            if (img.cols() >= winSize.Width && img.rows() >= winSize.Height)
            {
                rects = hog.DetectMultiScale(img.M, out weights, hitThreshold, winStride.ToCv(), padding.ToCv(), scale,
                    (int)finalThreshold);
            }

            foundLocations.FromArray(rects);
            foundWeights.FromArray(weights);
        }
    }
}
