// Stand-in for Vuforia's Image: one camera frame.
namespace Vuforia
{
    public class Image
    {
        public enum PIXEL_FORMAT { RGB888, RGBA8888 }

        public Image(int width, int height, PIXEL_FORMAT pixelFormat, byte[] pixels)
        {
            Width = width;
            Height = height;
            PixelFormat = pixelFormat;
            Pixels = pixels;
        }

        public int Width { get; }

        public int Height { get; }

        public PIXEL_FORMAT PixelFormat { get; }

        /// <summary>Width * Height * (3 or 4) bytes, no row padding, top row first.</summary>
        public byte[] Pixels { get; }
    }
}
