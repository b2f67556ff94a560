/*
 * Resolves a string resource in the app's current language by asking AppResources for the language
 * and passing the lookup to the Russian or English table.
 */
using Assets.Resources;
using Assets.Resources.StringResources;
using UnityEngine;

namespace Assets.Scripts
{
    public static class StringResourcesHelper
    {
        public static string GetResource (StringResources res)
        {
            Language lang = AppResources.GetCurrentLanguage();

            switch (lang)
            {
                case Language.Rus:
                    return StringResourcesRus.GetResource(res);
                case Language.Eng:
                    return StringResourcesEng.GetResource(res);
                // Any language other than Rus or Eng falls back to the Russian table.
                default:
                    return StringResourcesRus.GetResource(res);
            }
        }
    }
}
