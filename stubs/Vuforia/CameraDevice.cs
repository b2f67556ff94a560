// Stand-in for Vuforia's CameraDevice: the camera's frames are the image files of a folder the host names.
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using OpenCvSharp;

namespace Vuforia
{
    public class CameraDevice
    {
        public enum CameraDirection { CAMERA_DEFAULT }

        public enum FocusMode { FOCUS_MODE_CONTINUOUSAUTO }

        private static readonly string[] ImageExtensions = { ".png", ".jpg", ".jpeg", ".bmp" };

        private readonly HashSet<Image.PIXEL_FORMAT> _formats = new HashSet<Image.PIXEL_FORMAT>();
        private string _frameFolder;
        private string[] _frameFiles = new string[0];
        private int _nextFrame;
        private bool _initialized;
        private bool _active;

        public static CameraDevice Instance { get; } = new CameraDevice();

        /// <summary>Host side: the folder whose image files (in name order, cycled) are the camera's frames.</summary>
        public string FrameFolder
        {
            get { return _frameFolder; }
            set
            {
                _frameFolder = value;
                _nextFrame = 0;
                _frameFiles = value == null ? new string[0] : Directory.GetFiles(value)
                    .Where(f => ImageExtensions.Contains(Path.GetExtension(f).ToLowerInvariant()))
                    .OrderBy(f => f, StringComparer.Ordinal).ToArray();
            }
        }

        public bool Init(CameraDirection cameraDirection)
        {
            _initialized = true;
            return true;
        }

        public bool Deinit()
        {
            _initialized = false;
            _active = false;
            return true;
        }

        public bool Start()
        {
            _active = _initialized;
            return _active;
        }

        public bool Stop()
        {
            _active = false;
            return true;
        }

        public bool IsActive()
        {
            return _active;
        }

        public bool SetFrameFormat(Image.PIXEL_FORMAT format, bool enabled)
        {
            if (enabled)
            {
                _formats.Add(format);
            }
            else
            {
                _formats.Remove(format);
            }
            return true;
        }

        public bool SetFocusMode(FocusMode mode)
        {
            return true;
        }

        public bool SetFlashTorchMode(bool on)
        {
            // The torch state is only printed to the console, while Vuforia switches the device's
            // flash light.
            Console.WriteLine("Torch: " + (on ? "on" : "off"));
            return true;
        }

        /// <summary>
        /// The next frame file as tightly packed RGB or RGBA rows, top row first; null while the camera is
        /// not started, the format is not registered or there is no frame.
        /// </summary>
        public Image GetCameraImage(Image.PIXEL_FORMAT format)
        {
            if (!_active || !_formats.Contains(format) || _frameFiles.Length == 0)
            {
                return null;
            }

            string file = _frameFiles[_nextFrame];
            _nextFrame = (_nextFrame + 1) % _frameFiles.Length;

            using (Mat bgr = Cv2.ImRead(file, ImreadModes.Color))
            using (Mat converted = new Mat())
            {
                if (bgr.Empty())
                {
                    return null;
                }

                Cv2.CvtColor(bgr, converted, format == Image.PIXEL_FORMAT.RGBA8888 ? ColorConversionCodes.BGR2RGBA : ColorConversionCodes.BGR2RGB);
                var pixels = new byte[converted.Total() * converted.ElemSize()];
                Marshal.Copy(converted.Data, pixels, 0, pixels.Length);
                return new Image(converted.Width, converted.Height, format, pixels);
            }
        }
    }
}
