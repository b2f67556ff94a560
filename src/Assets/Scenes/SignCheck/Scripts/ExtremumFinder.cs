/*
 * Finds the vertical position of a band of extreme row values in an image. Each pixel is reduced
 * to one number (a gray level, a chosen or inverted color channel, or the Lab A value), the
 * numbers are summed per row, and the rows whose sums lie near the maximum are averaged into one
 * row index. GetVerticalExtremum resizes and optionally blurs the input using
 * ExtremumChangesCascade, picks the scoring method from the cascade, and publishes the processed
 * image to cascade.InsideMat under the cascade's mutex. GetVerticalExtrPosFromTop runs a
 * gray-level search with a fixed contrast ratio and rescales the row to a preferred height. The
 * value -100 marks a search rejected by its contrast check.
 */
using Assets.Scenes.SignCheck.Scripts.Cascades;
using OpenCVForUnity;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scenes.SignCheck.Scripts
{
    public static class ExtremumFinder
    {
        /// <summary>
        /// Getting index of ExtremumMat extremum value and put InsideMat to cascade.InsideMat.
        /// </summary>
        /// <param name="extremumMat">Mat for extremum searching.</param>
        /// <param name="extremumChangesCascade">Changes options for extremum searching..</param>
        /// <param name="cascade">HSV cascade.</param>
        /// <returns>Index of extremum value.</returns>
        public static int GetVerticalExtremum(SimpleCascade cascade, Mat extremumMat, ExtremumChangesCascade extremumChangesCascade)
        {
            Mat resizedMat = new Mat();
            // Resizing to ObjectSize fixes the row and column counts, so row sums and the
            // thresholds derived from them do not depend on the input size.
            Imgproc.resize(extremumMat, resizedMat, extremumChangesCascade.ObjectSize);

            // blurMat is the same object as resizedMat, not a copy. The blur and the later
            // in-place color conversion in GetExtremum therefore change resizedMat, and the
            // processed image is what gets copied into InsideMat.
            Mat blurMat = resizedMat;
            if (extremumChangesCascade.BlurSize != null)
            {
                Imgproc.blur(resizedMat, blurMat, extremumChangesCascade.BlurSize);
            }

            int index = -100;
            // Saturation goes to the Lab A search, which reads the resized RGB pixels without
            // conversion. Every other type goes through GetExtremum, which first converts blurMat
            // in place.
            if (cascade.ExtremumFindFunction == ExtremumFindFunction.Saturation)
            {
                index = Get_LAB_A_Extremum(blurMat);
            }
            else
            {
                index = GetExtremum(blurMat, cascade.ExtremumFindFunction, extremumChangesCascade.DifrenceBetweenColors);
            }

            // InsideMat is replaced and filled only while the mutex is held, so any code that
            // takes the same mutex never sees it half written.
            cascade.InsideMatMutex.WaitOne();
            cascade.InsideMat = new Mat();
            // For GrayScaleValue, GetExtremum left blurMat with one channel. It is expanded back
            // to three channels so InsideMat keeps a color layout.
            if(cascade.ExtremumFindFunction == ExtremumFindFunction.GrayScaleValue)
            {
                Imgproc.cvtColor(blurMat, blurMat, Imgproc.COLOR_GRAY2RGB);
            }
            blurMat.copyTo(cascade.InsideMat);
            cascade.InsideMatMutex.ReleaseMutex();


            resizedMat.Dispose();
            // blurMat and resizedMat are one object, so after the first Dispose the IsDisposed
            // check stops a second Dispose on it.
            if (!blurMat.IsDisposed)
            {
                blurMat.Dispose();
            }
            
            return index;
        }

        public static double GetVerticalExtrPosFromTop(Mat signMat, Size preferedSize)
        {
            // A ratio of 1.01 requires the brightest row sum to be at least 1% above the darkest.
            int index = GetVerticalExtrPosFromTop(signMat, 1.01);

            // Scales the row index from the sign's row count to the preferred height. For example,
            // row 20 of 100 rows with a height of 300 gives 60. A rejected search is scaled too,
            // so -100 becomes -300 in that case.
            return index * (preferedSize.height / signMat.rows());
        }

        private static int GetVerticalExtrPosFromTop(Mat signMat, double difrenceBetweenColors)
        {
            using (var workMat = new Mat())
            {
                Imgproc.cvtColor(signMat, workMat, Imgproc.COLOR_RGB2GRAY);

                double[] rowValues = new double[workMat.rows()];
                double[] columnValues = new double[workMat.cols()];

                for (int i = 0; i < workMat.rows(); i++)
                {
                    for (int j = 0; j < workMat.cols(); j++)
                    {
                        double[] v = workMat.get(i, j);
                        double value = v[0];
                        rowValues[i] += value;
                        columnValues[j] += value;
                    }
                }

                double maxValue = -1e+7;
                double minValue = 1e+7;
                int index = -1;
                // The last row is left out of this scan and of the threshold pass below. Ties keep
                // the first row because the comparison is strict. With one row or none, the loop
                // never runs, the ratio is -1e7/1e7 = -1, and the search returns -100.
                for (int i = 0; i < (workMat.rows() - 1); i++)
                {
                    if (rowValues[i] > maxValue)
                    {
                        maxValue = rowValues[i];
                        index = i;
                    }

                    if (rowValues[i] < minValue)
                    {
                        minValue = rowValues[i];
                    }
                }

                // With a darkest row sum of 0 the ratio is infinite, or NaN when every row is 0;
                // a NaN ratio is rejected too.
                if (!((maxValue / minValue) >= difrenceBetweenColors))
                {
                    return -100;
                }

                // With k = 0.05, only rows within 5% of the max-min range of the brightest row are
                // kept. For example, max 1000 and min 200 give a threshold of 960.
                double k = 0.05;
                double maxPartValue = maxValue - ((maxValue - minValue) * k);
                List<int> maxIndexes = new List<int>();
                for (int i = 0; i < (workMat.rows() - 1); i++)
                {
                    if (rowValues[i] > maxPartValue)
                    {
                        maxIndexes.Add(i);
                    }
                }

                // A row above the threshold is kept only if it lies within 7% of the column count
                // of the last kept row, so a distant second bright band is dropped. With 100
                // columns the gap must be under 7 rows, so [10, 12, 30] keeps [10, 12].
                List<int> fixedMaxRowsContinuityIndexes = new List<int>();
                if (maxIndexes.Count >= 1)
                {
                    fixedMaxRowsContinuityIndexes.Add(maxIndexes[0]);
                }
                if (maxIndexes.Count >= 2)
                {
                    for (int i = 1; i < maxIndexes.Count; i++)
                    {
                        var newIndex = maxIndexes[i];
                        var lastFixedIndex = fixedMaxRowsContinuityIndexes.Last();
                        if (Math.Abs(newIndex - lastFixedIndex) < (workMat.cols() * 0.07))
                        {
                            fixedMaxRowsContinuityIndexes.Add(newIndex);
                        }
                    }
                }

                maxIndexes.Clear();
                // The kept rows are averaged, and Convert.ToInt32 rounds halves to the even
                // integer, so [10, 11] gives 10. The list is not empty here: gray sums are
                // non-negative, so passing the ratio check means the brightest row is above the
                // threshold.
                return Convert.ToInt32((double)fixedMaxRowsContinuityIndexes.Sum(item => item) / (double)fixedMaxRowsContinuityIndexes.Count);
            }
        }

        private static int GetExtremum(Mat blurMat, ExtremumFindFunction extremumFindFunction, double difrenceBetweenColors)
        {
            // The conversion is in place. The RGB-based types have no case there, so their scores
            // are read from the unchanged RGB pixels.
            TransformMatByType(blurMat, extremumFindFunction);

            double[] rowValues = new double[blurMat.rows()];
            double[] columnValues = new double[blurMat.cols()];

            for (int i = 0; i < blurMat.rows(); i++)
            {
                for (int j = 0; j < blurMat.cols(); j++)
                {
                    double[] v = blurMat.get(i, j);
                    // A type that GetValueByType does not handle scores 0 for every pixel. All row
                    // sums are then 0, and the 0/0 ratio below rejects the search.
                    double value = GetValueByType(v, extremumFindFunction);
                    rowValues[i] += value;
                    columnValues[j] += value;
                }
            }

            double maxValue = -1e+7;
            double minValue = 1e+7;
            int index = -1;
            // This is the same scan as in the gray search: the last row is skipped, and the first
            // of equal maxima is kept.
            for (int i = 0; i < (blurMat.rows() - 1); i++)
            {
                if (rowValues[i] > maxValue)
                {
                    maxValue = rowValues[i];
                    index = i;
                }

                if (rowValues[i] < minValue)
                {
                    minValue = rowValues[i];
                }
            }

            // A NaN ratio (every row sum 0) is rejected too.
            if (!((maxValue / minValue) >= difrenceBetweenColors))
            {
                return -100;
            }

            // With k = 0.5 the threshold sits midway between the extremes. For example, max 800
            // and min 200 give 500, and every row above 500 is averaged, with no continuity
            // filter.
            double k = 0.5;
            double maxPartValue = maxValue - ((maxValue - minValue) * k);
            List<int> maxIndexes = new List<int>();
            for (int i = 0; i < (blurMat.rows() - 1); i++)
            {
                if (rowValues[i] > maxPartValue)
                {
                    maxIndexes.Add(i);
                }
            }
            // The brightest row lies above the threshold whenever the rows differ.
            return Convert.ToInt32((double)maxIndexes.Sum(item => item) / (double)maxIndexes.Count);
        }

        /// <summary>
        /// Converts in place to the color space whose channel GetValueByType reads. The gray
        /// conversion leaves a single-channel Mat, which GetVerticalExtremum expands again before
        /// copying.
        /// </summary>
        private static void TransformMatByType(Mat blurMat, ExtremumFindFunction extremumFindFunction)
        {
            switch (extremumFindFunction)
            {
                case ExtremumFindFunction.GrayScaleValue:
                    {
                        Imgproc.cvtColor(blurMat, blurMat, Imgproc.COLOR_RGB2GRAY);
                        break;
                    }
                case ExtremumFindFunction.HSV_S_Value:
                    {
                        Imgproc.cvtColor(blurMat, blurMat, Imgproc.COLOR_RGB2HSV);
                        break;
                    }
                case ExtremumFindFunction.Saturation:
                    {
                        Imgproc.cvtColor(blurMat, blurMat, Imgproc.COLOR_RGB2HSV);
                        break;
                    }
                case ExtremumFindFunction.YUV_U_InverceValue:
                    {
                        Imgproc.cvtColor(blurMat, blurMat, Imgproc.COLOR_RGB2YUV);
                        break;
                    }
            }
        }

        /// <summary>
        /// Reduces one pixel to a score. The "Inverce" types return 255 minus a channel, so low
        /// channel values produce the largest row sums and win the max search.
        /// </summary>
        private static double GetValueByType(double[] values, ExtremumFindFunction extremumFindFunction)
        {
            switch (extremumFindFunction)
            {
                case ExtremumFindFunction.GrayScaleValue:
                    {
                        return values[0];
                    }
                case ExtremumFindFunction.Saturation:
                    {
                        return values[1];
                    }
                case ExtremumFindFunction.RGB_B_InverceValue:
                    {
                        return 255 - values[2];
                    }
                case ExtremumFindFunction.RGB_GminusB_Value:
                    {
                        // The score is 1.25·G − B, clamped to 0..255. G 200 and B 100 give 150. G
                        // 100 and B 200 give -75, which is clamped to 0, so the inverse type gets
                        // 255.
                        double gMinusB = 1.25 * values[1] - values[2];
                        return gMinusB < 0 ? 0 : gMinusB > 255 ? 255 : gMinusB;
                    }
                case ExtremumFindFunction.RGB_GminusB_InverceValue:
                    {
                        double gMinusB = 1.25 * values[1] - values[2];
                        gMinusB = gMinusB < 0 ? 0 : gMinusB > 255 ? 255 : gMinusB;
                        return 255 - gMinusB;
                    }
                case ExtremumFindFunction.HSV_S_Value:
                    {
                        return values[1];
                    }
                case ExtremumFindFunction.YUV_U_InverceValue:
                    {
                        return 255 - values[1];
                    }
            }
            return 0;
        }

        /// <summary>
        /// Sums Lab A per row and returns the row with the largest sum. There is no contrast check
        /// or averaging, and the result is -1 when there is at most one row.
        /// </summary>
        private static int Get_LAB_A_Extremum(Mat blurMat)
        {
            double[] rowValues = new double[blurMat.rows()];
            double[] columnValues = new double[blurMat.cols()];

            for (int i = 0; i < blurMat.rows(); i++)
            {
                for (int j = 0; j < blurMat.cols(); j++)
                {
                    double[] rgb = blurMat.get(i, j);
                    // RgbToLab(double[]) expects channels in 0..1, so 8-bit values are divided by
                    // 255. Only the first three values are read.
                    if (rgb.Count() >= 3)
                    {
                        rgb[0] /= 255;
                        rgb[1] /= 255;
                        rgb[2] /= 255;
                    }
                    Lab lab = RgbToLabConverter.RgbToLab(rgb);
                    rowValues[i] += lab.A;
                    columnValues[j] += lab.A;
                }
            }

            double maxValue = -1e+7;
            double minValue = 1e+7;
            int index = -1;
            for (int i = 0; i < (blurMat.rows() - 1); i++)
            {
                if (rowValues[i] > maxValue)
                {
                    maxValue = rowValues[i];
                    index = i;
                }

                if (rowValues[i] < minValue)
                {
                    minValue = rowValues[i];
                }
            }

            return index;
        }
    }
}
