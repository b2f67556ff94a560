using System.IO;
using Cv = OpenCvSharp;

namespace Example
{
    /// <summary>The drawn camera frames: the device camera's size, which HogRunnable's bounds assume, and their writing.</summary>
    public static class CameraFrames
    {
        public const int Width = 1280;
        public const int Height = 720;

        /// <summary>The camera's noise on each written frame: Gaussian, sigma 2 on 0..255.</summary>
        public const double NoiseSigma = 2;

        /// <summary>Writes folder/index.png with the camera's noise added, and disposes the frame.</summary>
        public static void Save(string folder, int index, Cv.Mat frame)
        {
            using (var noise = new Cv.Mat(frame.Size(), Cv.MatType.CV_16SC3))
            using (var noisy = new Cv.Mat())
            {
                Cv.Cv2.Randn(noise, Cv.Scalar.All(0), Cv.Scalar.All(NoiseSigma));
                frame.ConvertTo(noisy, Cv.MatType.CV_16SC3);
                Cv.Cv2.Add(noisy, noise, noisy);
                noisy.ConvertTo(frame, Cv.MatType.CV_8UC3);
            }

            Directory.CreateDirectory(folder);
            Cv.Cv2.ImWrite(Path.Combine(folder, index + ".png"), frame);
            frame.Dispose();
        }
    }
}
