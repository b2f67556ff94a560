/*
 * Maps a banknote nominal string to the resource paths of the help images, the check-scene name
 * and the instruction text used by the sign-check help screen. Each lookup matches one exact
 * nominal and sends every other value, null included, to the other banknote's asset. As a result,
 * an unrecognised nominal still gets a valid path instead of failing.
 */
using Assets.Resources.StringResources;
using Assets.Scripts;
using static Assets.Scripts.DataTransferer;

namespace Assets.Scenes.SignCheckHelp
{
	public static class SignCheckHelper
	{
        public static string GetSignCheckSceneName()
        {
            return "SignCheckSceneVuforia";
        }

        public static string GetSignHelpNum1ByNominal(string nominal)
        {
            // Only "2000" is matched here; "200" and any other string fall to the default green
            // image.
            switch (nominal)
            {
                case "2000": return "Image/Banknotes/2000/2017/SignCheck/blue1.png";
                default: return "Image/Banknotes/200/2017/SignCheck/green1.png";
            }
        }

        public static string GetSignHelpNum2ByNominal(string nominal)
        {
            switch (nominal)
            {
                case "2000": return "Image/Banknotes/2000/2017/SignCheck/blue2.png";
                default: return "Image/Banknotes/200/2017/SignCheck/green2.png";
            }
        }

        public static string GetSignHelpImage1ByNominal(string nominal)
        {
            // The test here is reversed: only "200" selects its own picture, and every other value
            // gets the 2000 image.
            switch (nominal)
            {
                case "200": return "Image/Banknotes/200/2017/SignCheck/200_normal.png";
                default: return "Image/Banknotes/2000/2017/SignCheck/2000_front.png";
            }
        }

        public static string GetSignHelpImage2ByNominal(string nominal)
        {
            switch (nominal)
            {
                case "200": return "Image/Banknotes/200/2017/SignCheck/200_reverce.png";
                default: return "Image/Banknotes/2000/2017/SignCheck/2000angle.png";
            }
        }

        public static string GetCameraImageByNominal(string nominal)
        {
            // As with the number images, "2000" selects the blue camera picture and everything
            // else gets the green one.
            switch (nominal)
            {
                case "2000": return "Image/Banknotes/2000/2017/SignCheck/checkBlue.png";
                default: return "Image/Banknotes/200/2017/SignCheck/checkGreen.png";
            }
        }

        public static string GetActionBetweenPositionText(string nominal)
        {
            // Only "200" gets an instruction text between the two positions. Any other nominal
            // yields an empty string, so the label shows nothing.
            switch (nominal)
            {
                case "200": return StringResourcesHelper.GetResource(StringResources.RotateBanknote);
                default: return string.Empty;
            }
        }
    }
}
