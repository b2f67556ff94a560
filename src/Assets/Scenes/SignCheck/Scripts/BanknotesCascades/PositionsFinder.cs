using System;
using System.Collections.Generic;
using System.Linq;
using OpenCVForUnity;

namespace Assets.Scenes.SignCheck.Scripts.BanknotesCascades
{
    /// <summary>
    /// Row and column positions in single-channel sign areas.
    /// </summary>
    public static class PositionsFinder
    {
        /// <summary>
        /// The first row, from the top (the bottom when isReverce), whose mean is past halfway from
        /// the first scanned row's mean to the farthest one; counted from the top, the first scanned
        /// row when nothing changes.
        /// </summary>
        public static int GetColorChangePositionByRows(Mat mat, bool isReverce)
        {
            var rows = mat.rows();
            var means = new List<double>();
            for (var r = 0; r < rows; r++)
            {
                double summ = 0;
                for (var c = 0; c < mat.cols(); c++)
                {
                    summ += mat.get(r, c)[0];
                }

                means.Add(summ / Math.Max(1, mat.cols()));
            }

            if (rows == 0)
            {
                return 0;
            }

            var start = isReverce ? rows - 1 : 0;
            var farthest = means[start];
            foreach (var mean in means)
            {
                if (Math.Abs(mean - means[start]) > Math.Abs(farthest - means[start]))
                {
                    farthest = mean;
                }
            }

            var half = Math.Abs(farthest - means[start]) / 2;
            for (var i = 0; i < rows && half > 0; i++)
            {
                var r = isReverce ? rows - 1 - i : i;
                if (Math.Abs(means[r] - means[start]) > half)
                {
                    return r;
                }
            }

            return start;
        }

        /// <summary>
        /// Below this spread between a strip's darkest and brightest column the strip holds no
        /// edge of the sign.
        /// </summary>
        private const double MinSignContrast = 16;

        /// <summary>
        /// Rects measured in sourceMat, mapped onto targetMat (the mat sourceMat was resized from).
        /// </summary>
        public static List<Rect> ScaleRects(List<Rect> rects, Mat targetMat, Mat sourceMat)
        {
            double scaleX = (double) targetMat.cols() / sourceMat.cols();
            double scaleY = (double) targetMat.rows() / sourceMat.rows();
            var result = new List<Rect>();
            foreach (var rect in rects)
            {
                result.Add(new Rect(Convert.ToInt32(rect.x * scaleX), Convert.ToInt32(rect.y * scaleY),
                    Convert.ToInt32(rect.width * scaleX), Convert.ToInt32(rect.height * scaleY)));
            }

            return result;
        }

        /// <summary>
        /// The sign's span in a strip of the LAB_B filter, where the bluish sign is darker than the
        /// yellowish note: the first and last column mean below the midpoint of the darkest and
        /// brightest. Left = Right = 0 without contrast; Row is the caller's.
        /// </summary>
        public static LeftRihtPos GetLeftRihtPosForInverceRow(Mat rowMat)
        {
            var columns = new double[rowMat.cols()];
            for (var c = 0; c < columns.Length; c++)
            {
                for (var r = 0; r < rowMat.rows(); r++)
                {
                    columns[c] += rowMat.get(r, c)[0] / rowMat.rows();
                }
            }

            var result = new LeftRihtPos();
            if (columns.Length == 0 || columns.Max() - columns.Min() < MinSignContrast)
            {
                return result;
            }

            var threshold = (columns.Max() + columns.Min()) / 2;
            result.Left = Array.FindIndex(columns, value => value < threshold);
            result.Right = Array.FindLastIndex(columns, value => value < threshold);
            return result;
        }
    }
}
