/*
 * Pulls camera frames from Vuforia and turns raw pixel buffers into OpenCV Mats. Start chooses the
 * pixel format, RGBA in the Windows editor and RGB elsewhere, and GetVuforiaImage requests frames
 * in that format. ConvertImageToMat is static and takes the format explicitly; it returns a
 * three-channel RGB Mat or null.
 */
using OpenCVForUnity;
using UnityEngine;
using Vuforia;
using Image = Vuforia.Image;

namespace Assets.Scenes.SignCheck.Scripts.Vuforia
{
    public class VuforiaToMat : MonoBehaviour
    {
        private Mat _rgbMat;
        private bool _isCameraActive;
        private bool _isDeinit;
        private Image.PIXEL_FORMAT _pixelFormat;

        Texture2D uTex2D;

        bool mRegisteredFormat;
        bool mQCARInitialized;

		string mDebugMsg = string.Empty;
		string mImageInfo = string.Empty;

        void Start()
        {
            // VuforiaCameraController registers its frame format with the same platform test, so
            // the two stay in agreement.
            this._pixelFormat = (Application.platform == RuntimePlatform.WindowsEditor)
                         ? Image.PIXEL_FORMAT.RGBA8888
                         : Image.PIXEL_FORMAT.RGB888;
        }

        internal void Initialize()
        {
        }

        internal Image GetVuforiaImage()
        {
            // Returns null while the camera is inactive and also when no frame in the requested
            // format is available, so callers must handle null.
            if (!CameraDevice.Instance.IsActive())
            {
                return null;
            }

            var image = CameraDevice.Instance.GetCameraImage(this._pixelFormat);
            if (image == null)
            {
                return null;
            }

            if (!this._isCameraActive)
            {
                this._isCameraActive = true;
            }

            return image;
        }

        internal static Mat ConvertImageToMat(byte[] vufPixels, int width, int height, Image.PIXEL_FORMAT pixelFormat)
        {
            // Any other pixel format produces null rather than a Mat.
            if (pixelFormat != Image.PIXEL_FORMAT.RGBA8888 && pixelFormat != Image.PIXEL_FORMAT.RGB888)
            {
                return null;
            }

            var cvType = pixelFormat == Image.PIXEL_FORMAT.RGBA8888 ? CvType.CV_8UC4 : CvType.CV_8UC3;

            // The buffer must hold width × height × channels bytes; for example, a 640x480 RGB888
            // frame needs 921600 bytes.
            var imageMat = new Mat(height, width, cvType);
            imageMat.put(0,0, vufPixels);

            // RGBA input is reduced to RGB, so callers get CV_8UC3 in both cases. The four-channel
            // Mat is disposed here, and the caller owns the Mat that is returned.
            if (cvType == CvType.CV_8UC4)
            {
                var newImageMat = new Mat();
                Imgproc.cvtColor(imageMat, newImageMat, Imgproc.COLOR_RGBA2RGB);
                imageMat.Dispose();
                return newImageMat;
            }

            return imageMat;
        }
    }
}
