/*
 * Lists the codes used to ask for a string resource; values are implicit and start with NULL at 0,
 * so default(StringResources) equals NULL.
 */
namespace Assets.Resources.StringResources
{
    /// <summary>
    /// Коды для обращения к классу StringResources.
    /// </summary>
    public enum StringResources { NULL, Autodetect, Settings, AppName, AboutBnk,
        LumenSign, LoupeSign, InclineSign, TouchSign, CheckSign, MoveCameraOnBnk, AlignFrameWithBnk, AppNotAcceptSign,
        NotShowAny, Description, Audio, Action, Frames, Relief, SignsOfAuthenticity, Language, CurrentLanguage, NightMode,
        AutoRotate, ShowHelps, HowCheckAuthenticity, Instruction, License, AboutApp,
        MoveCameraOnBanknoteImagePath, SignAcceptedImagePath, SignNotAcceptedImagePath, BanknoteNotFoundImagePath,
        Rub2000, Rub200, BnkDescription, Camera, AutoDetectDescription, AppSettingsDescription, GalrimexLogoImage, ExploreTheBanknote, DetermineNominalBanknote, Continue, View, Manual, AboutAppDescription, LumenSignActionHelp, LoupeSignActionHelp, InclineSignActionHelp, TouchSignActionHelp, Rub, Hide, RotateBanknote, HowItWork, Debug,
        Auto, Rubles, IdentifyBanknote2017, NotAccessToTheCamera, RotateBanknoteBack, SendEmailAndroidNativeCaption, SendQuestion, EnterTextHere, Send, Exit, BnkWarningImagePath, BnkGreenAnglesWarningImagePath,
        /// <summary>
        /// Each code's number is its position in this list, so adding a member anywhere but the end
        /// renumbers every code after it.
        /// </summary>
        NotAccesToCameraAndFiles, NotAccesToCamera, NotAccesToFiles
    }
}
