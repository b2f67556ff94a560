/*
 * Reduces an RGB or RGBA image to one single-channel image chosen by a Filter: either a gray
 * conversion or one channel of the RGB, HSV, Lab, XYZ, YUV or YCrCb representation. Each case
 * converts with Imgproc.cvtColor where needed and splits the result with Core.split. It then
 * disposes the intermediate image and the unused channels, and hands the remaining channel to the
 * caller, who owns it from then on. The input is disposed only when isDisposeInput is true, and
 * only after it has been read. AllFilters, built once by the static constructor, lists the filters
 * in a fixed order for callers that iterate over them.
 */
using OpenCVForUnity;
using System;
using System.Collections.Generic;

namespace Assets.Scenes.SignCheck.Scripts
{
    public static class FilterColors
    {
        /// <summary>
        /// The static constructor fills this list with 20 filters, in the same order as the switch
        /// below. It is a public, mutable, shared list, so any change to it is seen by every
        /// caller.
        /// </summary>
        public static List<Filter> AllFilters;

        /// <summary>
        /// Make colored mat to filtered mat.
        /// </summary>
        /// <param name="rgbaMat">Input mat with RGB colors.</param>
        /// <param name="filter">Type of filter.</param>
        /// <param name="isDisposeInput">If "true" - disposing input mat.</param>
        /// <returns>Filtered mat as GrayScale.</returns>
        public static Mat GetFilterMat(Mat rgbaMat, Filter filter, bool isDisposeInput)
        {
            // Each handled filter returns a newly allocated Mat. A filter without a case falls
            // through to the end and gets the input back.
            switch (filter)
            {
                // None produces exactly the same gray image as Gray.
                case Filter.None:
                    {
                        Mat grayMat = new Mat();
                        Imgproc.cvtColor(rgbaMat, grayMat, Imgproc.COLOR_RGB2GRAY);

                        // The input is disposed only after cvtColor has written the separate gray
                        // Mat, so the result does not depend on it.
                        if (isDisposeInput)
                        {
                            rgbaMat.Dispose();
                        }

                        return grayMat;
                    }
                case Filter.Gray:
                    {
                        Mat grayMat = new Mat();
                        Imgproc.cvtColor(rgbaMat, grayMat, Imgproc.COLOR_RGB2GRAY);

                        if (isDisposeInput)
                        {
                            rgbaMat.Dispose();
                        }

                        return grayMat;
                    }
                // Core.split yields one Mat per input channel in stored order. Channel 0 is taken
                // as R, matching the RGB order that the COLOR_RGB2* conversions in the other cases
                // also assume.
                case Filter.RGB_R:
                    {
                        List<Mat> rgbList = new List<Mat>();
                        Core.split(rgbaMat, rgbList);

                        // The input can be disposed here because split has already copied each
                        // channel into its own Mat.
                        if (isDisposeInput)
                        {
                            rgbaMat.Dispose();
                        }

                        // The two unused color channels are freed here. The returned channel must
                        // be disposed by the caller.
                        rgbList[1].Dispose();
                        rgbList[2].Dispose();

                        return rgbList[0];
                    }
                // G is channel 1, so channels 0 and 2 are the ones freed.
                case Filter.RGB_G:
                    {
                        List<Mat> rgbList = new List<Mat>();
                        Core.split(rgbaMat, rgbList);

                        if (isDisposeInput)
                        {
                            rgbaMat.Dispose();
                        }

                        rgbList[0].Dispose();
                        rgbList[2].Dispose();

                        return rgbList[1];
                    }
                // B is channel 2, so channels 0 and 1 are the ones freed.
                case Filter.RGB_B:
                    {
                        List<Mat> rgbList = new List<Mat>();
                        Core.split(rgbaMat, rgbList);

                        if (isDisposeInput)
                        {
                            rgbaMat.Dispose();
                        }

                        rgbList[0].Dispose();
                        rgbList[1].Dispose();

                        return rgbList[2];
                    }
                // For 8-bit input, OpenCV stores hue halved, in 0..179, so it fits in a byte.
                // Saturation and value span 0..255.
                case Filter.HSV_H:
                    {
                        Mat hsvMat = new Mat();
                        Imgproc.cvtColor(rgbaMat, hsvMat, Imgproc.COLOR_RGB2HSV);

                        List<Mat> hsvList = new List<Mat>();
                        Core.split(hsvMat, hsvList);

                        if (isDisposeInput)
                        {
                            rgbaMat.Dispose();
                        }

                        // The converted HSV image is no longer needed once split has copied its
                        // channels out.
                        hsvMat.Dispose();
                        hsvList[1].Dispose();
                        hsvList[2].Dispose();

                        return hsvList[0];
                    }
                // Returns saturation, channel 1 of the HSV image.
                case Filter.HSV_S:
                    {
                        Mat hsvMat = new Mat();
                        Imgproc.cvtColor(rgbaMat, hsvMat, Imgproc.COLOR_RGB2HSV);

                        List<Mat> hsvList = new List<Mat>();
                        Core.split(hsvMat, hsvList);

                        if (isDisposeInput)
                        {
                            rgbaMat.Dispose();
                        }

                        hsvMat.Dispose();
                        hsvList[0].Dispose();
                        hsvList[2].Dispose();

                        return hsvList[1];
                    }
                // Returns value, channel 2 of the HSV image.
                case Filter.HSV_V:
                    {
                        Mat hsvMat = new Mat();
                        Imgproc.cvtColor(rgbaMat, hsvMat, Imgproc.COLOR_RGB2HSV);

                        List<Mat> hsvList = new List<Mat>();
                        Core.split(hsvMat, hsvList);

                        if (isDisposeInput)
                        {
                            rgbaMat.Dispose();
                        }

                        hsvMat.Dispose();
                        hsvList[0].Dispose();
                        hsvList[1].Dispose();

                        return hsvList[2];
                    }
                // For 8-bit input, OpenCV scales Lab L to 0..255 and offsets A and B by 128, so
                // neutral grays sit near 128 in A and B.
                case Filter.LAB_L:
                    {
                        Mat labMat = new Mat();
                        Imgproc.cvtColor(rgbaMat, labMat, Imgproc.COLOR_RGB2Lab);

                        List<Mat> labList = new List<Mat>();
                        Core.split(labMat, labList);

                        if (isDisposeInput)
                        {
                            rgbaMat.Dispose();
                        }

                        labMat.Dispose();
                        labList[1].Dispose();
                        labList[2].Dispose();

                        return labList[0];
                    }
                // A grows toward red and shrinks toward green, centered near 128 for 8-bit input.
                case Filter.LAB_A:
                    {
                        Mat labMat = new Mat();
                        Imgproc.cvtColor(rgbaMat, labMat, Imgproc.COLOR_RGB2Lab);

                        List<Mat> labList = new List<Mat>();
                        Core.split(labMat, labList);

                        if (isDisposeInput)
                        {
                            rgbaMat.Dispose();
                        }

                        labMat.Dispose();
                        labList[0].Dispose();
                        labList[2].Dispose();

                        return labList[1];
                    }
                // B grows toward yellow and shrinks toward blue, also centered near 128 for 8-bit
                // input.
                case Filter.LAB_B:
                    {
                        Mat labMat = new Mat();
                        Imgproc.cvtColor(rgbaMat, labMat, Imgproc.COLOR_RGB2Lab);

                        List<Mat> labList = new List<Mat>();
                        Core.split(labMat, labList);

                        if (isDisposeInput)
                        {
                            rgbaMat.Dispose();
                        }

                        labMat.Dispose();
                        labList[0].Dispose();
                        labList[1].Dispose();

                        return labList[2];
                    }
                // Returns X, channel 0 of the XYZ conversion.
                case Filter.XYZ_X:
                    {
                        Mat xyzMat = new Mat();
                        Imgproc.cvtColor(rgbaMat, xyzMat, Imgproc.COLOR_RGB2XYZ);

                        List<Mat> xyzList = new List<Mat>();
                        Core.split(xyzMat, xyzList);

                        if (isDisposeInput)
                        {
                            rgbaMat.Dispose();
                        }

                        xyzMat.Dispose();
                        xyzList[1].Dispose();
                        xyzList[2].Dispose();

                        return xyzList[0];
                    }
                // Returns Y, the luminance-like channel 1 of the XYZ conversion.
                case Filter.XYZ_Y:
                    {
                        Mat xyzMat = new Mat();
                        Imgproc.cvtColor(rgbaMat, xyzMat, Imgproc.COLOR_RGB2XYZ);

                        List<Mat> xyzList = new List<Mat>();
                        Core.split(xyzMat, xyzList);

                        if (isDisposeInput)
                        {
                            rgbaMat.Dispose();
                        }

                        xyzMat.Dispose();
                        xyzList[0].Dispose();
                        xyzList[2].Dispose();

                        return xyzList[1];
                    }
                // Returns Z, channel 2 of the XYZ conversion.
                case Filter.XYZ_Z:
                    {
                        Mat xyzMat = new Mat();
                        Imgproc.cvtColor(rgbaMat, xyzMat, Imgproc.COLOR_RGB2XYZ);

                        List<Mat> xyzList = new List<Mat>();
                        Core.split(xyzMat, xyzList);

                        if (isDisposeInput)
                        {
                            rgbaMat.Dispose();
                        }

                        xyzMat.Dispose();
                        xyzList[0].Dispose();
                        xyzList[1].Dispose();

                        return xyzList[2];
                    }
                // Returns the luma channel of the YUV conversion.
                case Filter.YUV_Y:
                    {
                        Mat yuvMat = new Mat();
                        Imgproc.cvtColor(rgbaMat, yuvMat, Imgproc.COLOR_RGB2YUV);

                        List<Mat> yuvList = new List<Mat>();
                        Core.split(yuvMat, yuvList);

                        if (isDisposeInput)
                        {
                            rgbaMat.Dispose();
                        }

                        yuvMat.Dispose();
                        yuvList[1].Dispose();
                        yuvList[2].Dispose();

                        return yuvList[0];
                    }
                // Returns U, the blue-difference chroma channel, which is offset around 128 for
                // 8-bit input.
                case Filter.YUV_U:
                    {
                        Mat yuvMat = new Mat();
                        Imgproc.cvtColor(rgbaMat, yuvMat, Imgproc.COLOR_RGB2YUV);

                        List<Mat> yuvList = new List<Mat>();
                        Core.split(yuvMat, yuvList);

                        if (isDisposeInput)
                        {
                            rgbaMat.Dispose();
                        }

                        yuvMat.Dispose();
                        yuvList[0].Dispose();
                        yuvList[2].Dispose();

                        return yuvList[1];
                    }
                // Returns V, the red-difference chroma channel, which is offset around 128 for
                // 8-bit input.
                case Filter.YUV_V:
                    {
                        Mat yuvMat = new Mat();
                        Imgproc.cvtColor(rgbaMat, yuvMat, Imgproc.COLOR_RGB2YUV);

                        List<Mat> yuvList = new List<Mat>();
                        Core.split(yuvMat, yuvList);

                        if (isDisposeInput)
                        {
                            rgbaMat.Dispose();
                        }

                        yuvMat.Dispose();
                        yuvList[0].Dispose();
                        yuvList[1].Dispose();

                        return yuvList[2];
                    }
                // YCrCb stores Cr at index 1 and Cb at index 2, the reverse of the U, V order in
                // YUV.
                case Filter.YCrCb_Y:
                    {
                        Mat yCrCbMat = new Mat();
                        Imgproc.cvtColor(rgbaMat, yCrCbMat, Imgproc.COLOR_RGB2YCrCb);

                        List<Mat> yCrCbList = new List<Mat>();
                        Core.split(yCrCbMat, yCrCbList);

                        if (isDisposeInput)
                        {
                            rgbaMat.Dispose();
                        }

                        yCrCbMat.Dispose();
                        yCrCbList[1].Dispose();
                        yCrCbList[2].Dispose();

                        return yCrCbList[0];
                    }
                // Returns Cr, the red-difference channel at index 1.
                case Filter.YCrCb_Cr:
                    {
                        Mat yCrCbMat = new Mat();
                        Imgproc.cvtColor(rgbaMat, yCrCbMat, Imgproc.COLOR_RGB2YCrCb);

                        List<Mat> yCrCbList = new List<Mat>();
                        Core.split(yCrCbMat, yCrCbList);

                        if (isDisposeInput)
                        {
                            rgbaMat.Dispose();
                        }

                        yCrCbMat.Dispose();
                        yCrCbList[0].Dispose();
                        yCrCbList[2].Dispose();

                        return yCrCbList[1];
                    }
                // Returns Cb, the blue-difference channel at index 2.
                case Filter.YCrCb_Cb:
                    {
                        Mat yCrCbMat = new Mat();
                        Imgproc.cvtColor(rgbaMat, yCrCbMat, Imgproc.COLOR_RGB2YCrCb);

                        List<Mat> yCrCbList = new List<Mat>();
                        Core.split(yCrCbMat, yCrCbList);

                        if (isDisposeInput)
                        {
                            rgbaMat.Dispose();
                        }

                        yCrCbMat.Dispose();
                        yCrCbList[0].Dispose();
                        yCrCbList[1].Dispose();

                        return yCrCbList[2];
                    }
            }

            // Only a filter with no case reaches this line. The input comes back unconverted with
            // its original channel count, and it is not disposed even when isDisposeInput is true.
            return rgbaMat;
        }

        /// <summary>
        /// Runs once, before the first use of FilterColors, so AllFilters is populated before any
        /// caller reads it.
        /// </summary>
        static FilterColors()
        {
            AllFilters = new List<Filter>();
            AllFilters.Add(Filter.None);
            AllFilters.Add(Filter.Gray);
            AllFilters.Add(Filter.RGB_R);
            AllFilters.Add(Filter.RGB_G);
            AllFilters.Add(Filter.RGB_B);
            AllFilters.Add(Filter.HSV_H);
            AllFilters.Add(Filter.HSV_S);
            AllFilters.Add(Filter.HSV_V);
            AllFilters.Add(Filter.LAB_L);
            AllFilters.Add(Filter.LAB_A);
            AllFilters.Add(Filter.LAB_B);
            AllFilters.Add(Filter.XYZ_X);
            AllFilters.Add(Filter.XYZ_Y);
            AllFilters.Add(Filter.XYZ_Z);
            AllFilters.Add(Filter.YUV_Y);
            AllFilters.Add(Filter.YUV_U);
            AllFilters.Add(Filter.YUV_V);
            AllFilters.Add(Filter.YCrCb_Y);
            AllFilters.Add(Filter.YCrCb_Cr);
            AllFilters.Add(Filter.YCrCb_Cb);
        }
    }
}
