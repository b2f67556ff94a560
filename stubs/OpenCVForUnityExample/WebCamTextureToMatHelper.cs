// Stand-in for OpenCVForUnityExample's WebCamTextureToMatHelper: instead of a webcam it plays the
// Vuforia camera stand-in (the frames of the host's folder) and hands each frame out as an RGBA Mat.
using System;
using System.Runtime.InteropServices;
using OpenCVForUnity;
using UnityEngine;
using Vuforia;

namespace OpenCVForUnityExample
{
    public class WebCamTextureToMatHelper : MonoBehaviour
    {
        /// <summary>Wired by the host as a scene wires the helper's events; called once the first frame is there.</summary>
        public Action onInitialized;

        /// <summary>Called by Dispose.</summary>
        public Action onDisposed;

        private bool _playing;
        private bool _initialized;
        private bool _updated;
        private int _lastFrame = -1;
        private Mat _frameMat;
        private Color32[] _bufferColors;

        public void Initialize()
        {
            var camera = CameraDevice.Instance;
            camera.Init(CameraDevice.CameraDirection.CAMERA_DEFAULT);
            camera.SetFrameFormat(Image.PIXEL_FORMAT.RGBA8888, true);
            camera.Start();
            _playing = true;
            Refresh();
        }

        public bool IsPlaying()
        {
            Refresh();
            return _playing && _initialized;
        }

        public bool DidUpdateThisFrame()
        {
            Refresh();
            return _updated;
        }

        /// <summary>The current frame, a new Mat for each frame (the caller disposes the ones it keeps).</summary>
        public Mat GetMat()
        {
            Refresh();
            return _frameMat;
        }

        public Color32[] GetBufferColors()
        {
            return _bufferColors;
        }

        public void Dispose()
        {
            if (!_playing)
            {
                return;
            }

            _playing = false;
            _initialized = false;
            _frameMat = null;
            CameraDevice.Instance.Stop();
            CameraDevice.Instance.Deinit();
            onDisposed?.Invoke();
        }

        private void Update()
        {
            Refresh();
        }

        /// <summary>Takes at most one camera frame per Unity frame, whoever asks first.</summary>
        private void Refresh()
        {
            if (!_playing || _lastFrame == Time.frameCount)
            {
                return;
            }

            _lastFrame = Time.frameCount;
            var image = CameraDevice.Instance.GetCameraImage(Image.PIXEL_FORMAT.RGBA8888);
            _updated = image != null;
            if (!_updated)
            {
                return;
            }

            var mat = new OpenCvSharp.Mat(image.Height, image.Width, OpenCvSharp.MatType.CV_8UC4);
            Marshal.Copy(image.Pixels, 0, mat.Data, image.Pixels.Length);
            _frameMat = new Mat(mat);
            if (!_initialized)
            {
                _initialized = true;
                _bufferColors = new Color32[image.Width * image.Height];
                onInitialized?.Invoke();
            }
        }
    }
}
