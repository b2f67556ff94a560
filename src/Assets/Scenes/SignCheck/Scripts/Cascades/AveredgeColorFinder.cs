/*
 * Averages the colour of a rectangle in an RGB image, first clamping the rectangle into the image
 * so that even an area lying partly or wholly outside it still yields a mean.
 */
using System;
using OpenCVForUnity;

namespace Assets.Scenes.SignCheck.Scripts.Cascades
{
    public static class AveredgeColorFinder
    {
        /// <summary>
        /// The mean RGB of the part of rect that lies inside rgbMat (3-channel RGB). The cascade
        /// is not needed for the mean.
        /// </summary>
        public static RGB FindAvColor(Mat rgbMat, Rect rect, HogCascade cascade)
        {
            int x = Math.Min(Math.Max(rect.x, 0), rgbMat.cols() - 1);
            int y = Math.Min(Math.Max(rect.y, 0), rgbMat.rows() - 1);
            // Width and height are kept at least 1, so the area is never empty and count below is
            // never zero; e.g. x = -5 and width 20 in a 100-column mat give x 0 and width 15.
            int width = Math.Max(Math.Min(rect.x + rect.width, rgbMat.cols()) - x, 1);
            int height = Math.Max(Math.Min(rect.y + rect.height, rgbMat.rows()) - y, 1);
            Mat area = new Mat(rgbMat, new Rect(x, y, width, height));

            double[] sum = new double[3];
            for (int row = 0; row < area.rows(); row++)
            {
                for (int col = 0; col < area.cols(); col++)
                {
                    double[] pixel = area.get(row, col);
                    for (int i = 0; i < 3; i++)
                    {
                        sum[i] += pixel[i];
                    }
                }
            }

            double count = area.rows() * area.cols();
            area.Dispose();
            return new RGB { R = sum[0] / count, G = sum[1] / count, B = sum[2] / count };
        }
    }
}
