// Stand-in for OpenCVForUnity's Utils.matToTexture2D: copies a Mat's pixels into a Texture2D.
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using Cv = OpenCvSharp;

namespace OpenCVForUnity
{
    public static class Utils
    {
        /// <summary>
        /// An 8-bit gray, RGB or RGBA Mat of the texture's size; its rows go to the texture's pixel rows in
        /// order (not flipped). bufferColors is used when it has the right length.
        /// </summary>
        public static void matToTexture2D(Mat mat, Texture2D texture2D, Color32[] bufferColors)
        {
            if (mat.cols() != texture2D.width || mat.rows() != texture2D.height)
            {
                throw new ArgumentException("The Mat and the Texture2D must be of the same size.");
            }

            var count = mat.cols() * mat.rows();
            var colors = bufferColors != null && bufferColors.Length == count ? bufferColors : new Color32[count];
            var bytes = new byte[count * 4];
            using (var rgba = new Cv.Mat())
            {
                var channels = mat.M.Channels();
                if (channels == 4)
                {
                    mat.M.CopyTo(rgba);
                }
                else
                {
                    Cv.Cv2.CvtColor(mat.M, rgba, channels == 1 ? Cv.ColorConversionCodes.GRAY2RGBA : Cv.ColorConversionCodes.RGB2RGBA);
                }

                Marshal.Copy(rgba.Data, bytes, 0, bytes.Length);
            }

            for (var i = 0; i < count; i++)
            {
                colors[i] = new Color32(bytes[4 * i], bytes[4 * i + 1], bytes[4 * i + 2], bytes[4 * i + 3]);
            }

            texture2D.SetPixels32(colors);
        }
    }
}
