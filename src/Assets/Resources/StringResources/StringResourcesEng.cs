/*
 * Maps each StringResources key to its English value through one switch in GetResource. The value
 * is display text, rich text for TextMeshPro, or a relative .png path for an English image. There
 * is no state: each call returns the literal for its key. Keys without a case do not throw. They
 * come back as the enum name in square brackets, so a missing English entry shows up on screen
 * instead of failing.
 */
namespace Assets.Resources.StringResources
{
    public static class StringResourcesEng
    {
        /// <summary>
        /// For a key with no case, res.ToString() gives the member name, so an unmapped member Foo
        /// returns "[Foo]". A number cast to the enum that matches no member returns its digits
        /// instead, for example "[999]".
        /// </summary>
        public static string GetResource(StringResources res)
        {
            switch (res)
            {
                // NULL gets a fixed marker string rather than text, so any label showing that
                // marker was given the NULL key.
                case StringResources.NULL:
                    return "StringResourceNULL";

                case StringResources.Autodetect:
                    return "Auto-detection";

                case StringResources.Settings:
                    return "Settings";

                case StringResources.AppName:
                    return "Banknotes 2017";

                case StringResources.AboutBnk:
                    return "About banknote";

                // These four keys carry the same names as the SignType values that AppResources
                // maps to colors; here InclineSign reads as "Tilted", not "Incline".
                case StringResources.LumenSign:
                    return "Lumen";

                case StringResources.LoupeSign:
                    return "Loupe";

                case StringResources.InclineSign:
                    return "Tilted";

                case StringResources.TouchSign:
                    return "Touch";

                case StringResources.CheckSign:
                    return "Check";

                // The double space inside the text is returned as written, because nothing here
                // trims or normalizes spacing.
                case StringResources.MoveCameraOnBnk:
                    return "Point the phone  camera  at the banknote";

                case StringResources.AlignFrameWithBnk:
                    return "Align the frame with the banknote";

                case StringResources.AppNotAcceptSign:
                    return "The application does not guarantee 100% accuracy of authenticating of the banknotes";

                case StringResources.NotShowAny:
                    return "Do not show again";

                case StringResources.Description:
                    return "Description";

                case StringResources.Audio:
                    return "Audio";

                case StringResources.Action:
                    return "Action";

                case StringResources.Frames:
                    return "Frames";

                case StringResources.Relief:
                    return "Relief";

                case StringResources.SignsOfAuthenticity:
                    return "Security features";

                case StringResources.Language:
                    return "Language";

                // Language returns the heading word, while CurrentLanguage returns the name of the
                // language this table supplies, "English".
                case StringResources.CurrentLanguage:
                    return "English";

                case StringResources.NightMode:
                    return "Night mode";

                case StringResources.AutoRotate:
                    return "Auto-rotate";

                case StringResources.ShowHelps:
                    return "Tips & Tricks";

                case StringResources.HowCheckAuthenticity:
                    return "How to determine the authenticity of a banknote";

                case StringResources.Instruction:
                    return "Instruction";

                case StringResources.License:
                    return "License agreement";

                case StringResources.AboutApp:
                    return "About the application";

                // This key and several below return a relative path to a .png whose file name
                // carries an Eng marker; the value names an image file, not text for a label.
                case StringResources.MoveCameraOnBanknoteImagePath:
                    return "Image/UI/AutoDetect/FindBanknoteTextWithoutSign-eng.png";

                case StringResources.SignAcceptedImagePath:
                    return "Image/UI/SignCheck/SignAcceptEng.png";

                case StringResources.SignNotAcceptedImagePath:
                    return "Image/UI/SignCheck/SignNotAcceptEng.png";

                // BanknoteNotFoundImagePath returns the same path as SignNotAcceptedImagePath, so
                // both keys resolve to one image.
                case StringResources.BanknoteNotFoundImagePath:
                    return "Image/UI/SignCheck/SignNotAcceptEng.png";

                case StringResources.Rub2000:
                    return "2000 rubles";

                case StringResources.Rub200:
                    return "200 rubles";

                case StringResources.BnkDescription:
                    return "Bank of Russia note";

                case StringResources.Camera:
                    return "CAMERA";

                case StringResources.AutoDetectDescription:
                    return "Determination of the denomination of a banknote";

                case StringResources.AppSettingsDescription:
                    return "Application settings";

                case StringResources.GalrimexLogoImage:
                    return "Image/UI/FirstScreen/GalrimexLogoEng.png";

                case StringResources.ExploreTheBanknote:
                    return "Explore the banknote";

                case StringResources.DetermineNominalBanknote:
                    return "Recognize the banknote";

                case StringResources.Continue:
                    return "Continue";

                case StringResources.View:
                    return "View";

                // Manual returns "Control", not "Manual", so the shown word and the key name
                // differ.
                case StringResources.Manual:
                    return "Control";

                // The four action help texts follow the sign names above, one sentence each for
                // Lumen, Loupe, Incline and Touch, describing what to do with the device for that
                // feature.
                case StringResources.LumenSignActionHelp:
                    return "Lift your device to look the image of security feature in the transmitted light";

                case StringResources.LoupeSignActionHelp:
                    return "Move the magnifying area on the screen to look the enlarged image of security feature";

                case StringResources.InclineSignActionHelp:
                    return "Tilt your device to look the behavior of security feature at tilting a banknote";

                case StringResources.TouchSignActionHelp:
                    return "Touch the selected image of security feature. Your device will vibrate, imitating tactile effect";

                // Rub and Rubles, in the debug region below, both return "Rubles", so in English
                // the two keys give identical text.
                case StringResources.Rub:
                    return "Rubles";

                case StringResources.Hide:
                    return "Hide";

                case StringResources.RotateBanknote:
                    return "Rotate the banknote 180°";

                #region v 1.01g

                // The text uses rich-text tags for TextMeshPro, and "\r\n" ends each paragraph.
                // EmailLink and GalrimexLink are the link IDs TextMeshPro reports for a click.
                // They are separate from the visible text, so edit the text without touching them.
                case StringResources.AboutAppDescription:
                    // The blank "\r\n" line splits the descriptive paragraphs from the contact
                    // block. The string itself ends with "\r\n", so the rendered text ends with an
                    // empty line.
                    return "<b>Banknotes 2017</b>\r\n" +
                           "Version 1.0.9\r\n" +
                           "Information application to assist users in authenticity detection in relation to some safety features of new Russian banknotes of 200 Ruble and 2000 Ruble.\r\n" +
                           "Application scans visual image of new Russian banknotes using smart phone camera, analyzes obtained image to determine banknote denomination, assessing availability and location of some safety features on the banknote, demonstrates, in animated interactive form, manifestation of banknote public safety features, inspected in translucent light, under magnifier, by touch or when changing angle of view.\r\n" +
                           "Accuracy of authenticity detection function of new Russian banknotes on the basis of several safety features depends on smart phone camera resolution, total illumination level and orientation of light sources. This application does not perform expert appraisal of banknote authenticity.\r\n" +
                           "It is possible to check the banknotes' paying capacity in any credit company that works with private persons.\r\n" +
                           "\r\n" +
                           "Developed by Joint Stock Company «Galrimex».\r\n" +
                           "000000, 1 Sample Street, Sampletown\r\n" +
                           "Tel. +0 (000) 000-00-00; Fax: +0 (000) 000-00-01;\r\n" +
                           "e-mail: <color=#0000FF><u><link=\"EmailLink\">info@vendor.example</link></u></color>\r\n" +
                           "<color=#0000FF><u><link=\"GalrimexLink\">www.vendor.example</link></u></color>\r\n";

                #endregion

                #region v 1.01

                case StringResources.HowItWork:
                    return "How it work?";
                #endregion

                #region v 1.2

                #region Дебаг

                case StringResources.Debug:
                    return "Debug";

                case StringResources.Auto:
                    return "Auto";

                case StringResources.Rubles:
                    return "Rubles";

                #endregion

                #region Главный экран

                // Returned verbatim, including the double space before the year.
                case StringResources.IdentifyBanknote2017:
                    return "Identify banknote  2017";

                #endregion

                #endregion

                #region NotAccesToCameraAndFiles

                // Two sentences are joined by "\r\n", so the message shows on two lines wherever
                // line breaks are honored.
                case StringResources.NotAccessToTheCamera:
                    return "Camera start error!" +
                           "\r\nYou must grant access to the camera in the device settings for this application";

                #endregion

                #region v 1.3

                #region RotateBanknoteBack

                // This key has no ImagePath suffix, yet it returns an image path like the other
                // .png cases.
                case StringResources.RotateBanknoteBack:
                    return "Image/UI/SignCheck/RotateBanknoteEng.png";

                #endregion

                #region NativePopUp

                #region SendEmailAndroidNativeCaption

                case StringResources.SendEmailAndroidNativeCaption:
                    return "Sending a message...";
                #endregion

                #region Вопрос /Отзыв
                // SendQuestion is displayed as "Feedback", so the key name and the shown text
                // differ; search by key when changing this label.
                case StringResources.SendQuestion:
                    return "Feedback";
                #endregion

                #region   Твой вопрос тут
                case StringResources.EnterTextHere:
                    return "Enter your question...";
                #endregion

                #region Отправить
                case StringResources.Send:
                    return "Send";
                #endregion

                #region Выход
                case StringResources.Exit:
                    return "Exit";
                #endregion
                #endregion
                #endregion
                #region v 1.15

                #region BnkWarning

                // The BnkWarning and BnkGreenAnglesWarning keys also return image paths, one under
                // the AutoDetect folder and one under SignCheck.
                case StringResources.BnkWarningImagePath:
                    return "Image/UI/AutoDetect/BnkWarningBlackEng.png";

                #endregion

                #region BnkGreenAnglesWarning

                case StringResources.BnkGreenAnglesWarningImagePath:
                    return "Image/UI/SignCheck/BnkGreenAnglesWarningEng.png";

                #endregion

                #region NotAccessCameraDebugPopup

                // Three separate keys cover camera and file access together, camera alone and
                // files alone. Each is a distinct enum member from NotAccessToTheCamera above,
                // which has its own text.
                case StringResources.NotAccesToCameraAndFiles:
                    return "Provide access to camera and file system in settings of the device";

                case StringResources.NotAccesToCamera:
                    return "Provide access to camera in settings of the device";

                case StringResources.NotAccesToFiles:
                    return "Provide access to file system in settings of the device";

                #endregion

                #endregion
                // Every key not matched above reaches this line, including any StringResources
                // member without a case here.
                default:
                    return string.Format("[{0}]", res.ToString());
            }
        }
    }
}
