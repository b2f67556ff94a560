/*
 * Maps a SignType to its localized description by sending each of the four listed sign types
 * through StringResourcesHelper, so the text follows the current app language.
 */
using Assets.Resources.StringResources;
using UnityEngine;

namespace Assets.Scripts
{
    public static class SignTypeConverters
    {
        public static string GetSignTypeDescription(SignType signType)
        {
            switch (signType)
            {
                case SignType.LumenSign:
                    return StringResourcesHelper.GetResource(StringResources.LumenSign);
                case SignType.LoupeSign:
                    return StringResourcesHelper.GetResource(StringResources.LoupeSign);
                case SignType.InclineSign:
                    return StringResourcesHelper.GetResource(StringResources.InclineSign);
                case SignType.TouchSign:
                    return StringResourcesHelper.GetResource(StringResources.TouchSign);
            }

            // Any sign type not listed in the switch yields an empty string instead of throwing.
            return string.Empty;
        }
    }
}
