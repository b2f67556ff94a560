/*
 * On start, resolves the chosen StringResources entry through StringResourcesHelper and shows the
 * texture TextureManager returns for it in the assigned RawImage.
 */
using Assets.Resources;
using Assets.Resources.StringResources;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts
{
    public class InitLocalizateImage : MonoBehaviour
    {
        public RawImage RawImage;
        public StringResources StringResource;

        private void Start()
        {
            RawImage.texture = TextureManager.GetTexture(StringResourcesHelper.GetResource(StringResource));
        }
    }
}
