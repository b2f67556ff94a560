/*
 * Loads a Texture2D for an image path and picks the source by GPU capability: devices that support
 * ASTC 6x6 load it from Unity Resources, and others decode the raw file bytes at runtime. Both
 * routes first normalize the path through GetImagePath.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public static class TextureManager
    {
        /// <summary>
        /// path or filename
        /// </summary>
        /// <param name="imagePath"></param>
        /// <returns></returns>
        public static Texture2D GetTexture(string imagePath)
        {
            if (SystemInfo.SupportsTextureFormat(TextureFormat.ASTC_RGB_6x6))
            {
                return GetStaticTexture(imagePath);
            }

            return GetRawImageTexture(imagePath);
        }

        private static Texture2D GetStaticTexture(string imagePath)
        {
            imagePath = GetImagePath(imagePath);

            // ПРи использовании ресурсов шейдеры отображаются некорректно (для Handbook)
            int dotIndex = imagePath.LastIndexOf('.');
            // Resources.Load takes a path without its extension, so everything from the last dot
            // on is cut; e.g. "Handbook\page1" becomes "Handbook/page1.jpg" and then
            // "Handbook/page1". GetImagePath guarantees a dot, so dotIndex is never -1 here.
            string tPath = imagePath.Substring(0, dotIndex);
            object texObject = UnityEngine.Resources.Load(tPath);

            if (texObject is Texture2D)
            {
                return (Texture2D)texObject;
            }

            if (texObject is Sprite)
            {
                return ((Sprite)texObject).texture;
            }

            // When the asset is missing or of another type, a blank 1x1 texture is returned rather
            // than null.
            return new Texture2D(1, 1);
        }

        private static Texture2D GetRawImageTexture(string imagePath)
        {
            imagePath = GetImagePath(imagePath);

            byte[] bytes = AssetPath.GetFileBytes(imagePath);
            // The 1x1 size is only a placeholder; LoadImage resizes the texture to the decoded
            // image's dimensions.
            Texture2D texture = new Texture2D(1, 1, TextureFormat.RGBA32, false);
            texture.LoadImage(bytes);

            return texture;
        }

        private static string GetImagePath(string imagePath)
        {
            // The extension test is a plain substring search in all-lower or all-upper case only;
            // without a match, ".jpg" is assumed.
            if (imagePath.LastIndexOf(".jpg") < 0 && imagePath.LastIndexOf(".png") < 0 
                && imagePath.LastIndexOf(".JPG") < 0 && imagePath.LastIndexOf(".PNG") < 0)
            {
                imagePath = imagePath + ".jpg";
            }

            imagePath = imagePath.Replace("\\", "/");

            return imagePath;
        }
    }
}
