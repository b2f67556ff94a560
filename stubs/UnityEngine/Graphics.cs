// Stand-in for UnityEngine's textures, materials and renderers: Texture, Texture2D, TextureFormat,
// ImageConversion, Sprite, Material, Renderer, MeshRenderer, Camera, Canvas, Animator.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGBA32 = 4,
        ASTC_RGB_6x6 = 50
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    /// <summary>Keeps its size, its pixels (bottom row first, as Unity) and the bytes LoadImage was given.</summary>
    public class Texture2D : Texture
    {
        private Color32[] _pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            Resize(width, height);
        }

        /// <summary>The encoded image given to LoadImage (host side), or null.</summary>
        public byte[] LoadedBytes { get; internal set; }

        internal void Resize(int w, int h)
        {
            width = w;
            height = h;
            _pixels = new Color32[w * h];
        }

        public Color32[] GetPixels32()
        {
            return (Color32[])_pixels.Clone();
        }

        public void SetPixels32(Color32[] colors)
        {
            if (colors.Length != _pixels.Length)
            {
                throw new UnityException("SetPixels32 called with invalid number of pixels in the array");
            }
            colors.CopyTo(_pixels, 0);
        }
    }

    public class UnityException : System.Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }

    public static class ImageConversion
    {
        /// <summary>
        /// Keeps the bytes and takes the size from the PNG or JPEG header (pixels are not decoded).
        /// Data that is neither leaves an 8x8 texture and returns false, as Unity does.
        /// </summary>
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            var size = PngSize(data) ?? JpegSize(data);
            tex.Resize(size?.Item1 ?? 8, size?.Item2 ?? 8);
            tex.LoadedBytes = size == null ? null : data;
            return size != null;
        }

        private static int BigEndian(byte[] d, int at, int count)
        {
            var v = 0;
            for (var i = 0; i < count; i++)
            {
                v = (v << 8) | d[at + i];
            }
            return v;
        }

        private static (int, int)? PngSize(byte[] d)
        {
            byte[] signature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
            if (d == null || d.Length < 24 || !d.Take(8).SequenceEqual(signature))
            {
                return null;
            }
            return (BigEndian(d, 16, 4), BigEndian(d, 20, 4));
        }

        private static (int, int)? JpegSize(byte[] d)
        {
            if (d == null || d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8)
            {
                return null;
            }
            var i = 2;
            while (i + 9 < d.Length && d[i] == 0xFF)
            {
                var marker = d[i + 1];
                // SOF0..SOF15 carry the frame size, except DHT (C4), JPG (C8) and DAC (CC).
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    return (BigEndian(d, i + 7, 2), BigEndian(d, i + 5, 2));
                }
                i += 2 + BigEndian(d, i + 2, 2);
            }
            return null;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; set; }
    }

    /// <summary>Keeps the textures, floats, texture scales and colour it is given (host reads them).</summary>
    public class Material : Object
    {
        public readonly Dictionary<string, Texture> Textures = new Dictionary<string, Texture>();
        public readonly Dictionary<string, float> Floats = new Dictionary<string, float>();
        public readonly Dictionary<string, Vector2> TextureScales = new Dictionary<string, Vector2>();

        public Color color { get; set; } = Color.white;

        public Texture mainTexture
        {
            get { return Textures.TryGetValue("_MainTex", out var t) ? t : null; }
            set { Textures["_MainTex"] = value; }
        }

        public void SetTexture(string name, Texture value)
        {
            Textures[name] = value;
        }

        public void SetFloat(string name, float value)
        {
            Floats[name] = value;
        }

        public void SetTextureScale(string name, Vector2 value)
        {
            TextureScales[name] = value;
        }
    }

    public class Renderer : Component
    {
        private Material[] _materials;

        public Material[] materials
        {
            get { return _materials ??= new[] { new Material() }; }
            set { _materials = value; }
        }

        public Material material
        {
            get { return materials[0]; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;

        /// <summary>The first enabled camera in the scene.</summary>
        public static Camera main
        {
            get
            {
                return Host.Objects.Where(o => !o.destroyed && o.activeInHierarchy)
                    .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
            }
        }
    }

    public class Canvas : Behaviour
    {
    }

    /// <summary>Records the state last played (host reads State).</summary>
    public class Animator : Behaviour
    {
        public string State { get; private set; }

        public void Play(string stateName)
        {
            State = stateName;
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            State = stateName;
        }
    }
}
