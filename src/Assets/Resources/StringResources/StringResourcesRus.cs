/*
 * Maps each value of the StringResources enum to its Russian display text or to the relative path
 * of a Russian-language image asset. All of it is one static switch with no state, so calls can
 * come in any order and from any thread. Enum values without a case reach the default branch,
 * which returns the value's name in square brackets. That makes a missing translation show up on
 * screen instead of throwing.
 */
using UnityEngine;

namespace Assets.Resources.StringResources
{
    /// <summary>
    /// ЛОКАЛИЗАЦИЯ ПРИЛОЖЕНИЯ
    /// </summary>
    static public class StringResourcesRus {
	/// <summary>
	/// Each branch returns a non-null string literal or formatted string, so callers never get null
	/// back. A constant can appear in only one case label, so adding a new enum value means adding
	/// one new case here; otherwise the bracketed fallback appears.
	/// </summary>
	static public string GetResource(StringResources res)
        {
            switch (res)
            {
		// The NULL member returns a fixed marker rather than the bracketed default. This lets an
		// unset resource look different on screen from an untranslated one.
		case StringResources.NULL:
			return "StringResourceNULL";
                case StringResources.Autodetect:
                    return "Автоопределение";
                case StringResources.Settings:
                    return "Настройки";
                case StringResources.AppName:
                    return "Банкноты 2017";
                case StringResources.AboutBnk:
                    return "О банкноте";
                case StringResources.LumenSign:
                    return "На просвет";
                case StringResources.LoupeSign:
                    return "Под лупой";
                case StringResources.InclineSign:
                    return "При наклоне";
                case StringResources.TouchSign:
                    return "На ощупь";
                case StringResources.CheckSign:
                    return "Проверить";
                case StringResources.MoveCameraOnBnk:
                    return "Наведите камеру телефона на банкноту.";
                case StringResources.AlignFrameWithBnk:
                    return "Совместите рамку с банкнотой";
                case StringResources.AppNotAcceptSign:
                    return "Приложение не гарантирует 100% точность определения подлинности банкнот";
                case StringResources.NotShowAny:
                    return "Больше не показывать";
                case StringResources.Description:
                    return "Описание";
                case StringResources.Audio:
                    return "Аудио";
                case StringResources.Action:
                    return "Действие";
                case StringResources.Frames:
                    return "Рамки";
                case StringResources.Relief:
                    return "Рельеф";
                case StringResources.SignsOfAuthenticity:
                    return "Признаки подлинности";
                case StringResources.Language:
                    return "Язык";
                case StringResources.CurrentLanguage:
                    return "Русский";
                case StringResources.NightMode:
                    return "Ночной режим";
                case StringResources.AutoRotate:
                    return "Автоповорот";
                case StringResources.ShowHelps:
                    return "Подсказки";
                case StringResources.HowCheckAuthenticity:
                    return "Как определить подлинность банкноты";
                case StringResources.Instruction:
                    return "Инструкция";
                case StringResources.License:
                    return "Лицензионное соглашение";
                case StringResources.AboutApp:
                    return "О приложении";
                // From here on, several cases return relative image paths ending in .png rather
                // than readable text. The Rus suffix in each file name picks the Russian artwork,
                // so these values must go to image loading and not to a text label.
                case StringResources.MoveCameraOnBanknoteImagePath:
                    return "Image/UI/AutoDetect/FindBanknoteTextWithoutSign-rus.png";
                case StringResources.SignAcceptedImagePath:
                    return "Image/UI/SignCheck/SignAcceptRus.png";
                case StringResources.SignNotAcceptedImagePath:
                    return "Image/UI/SignCheck/SignNotAcceptRus.png";
                case StringResources.BanknoteNotFoundImagePath:
                    return "Image/UI/SignCheck/SignNotAcceptRus.png";
                // The numbers are part of the literal text. Rub2000 yields "2000 рублей" without
                // any formatting of a value.
                case StringResources.Rub2000:
                    return "2000 рублей";
                case StringResources.Rub200:
                    return "200 рублей";
                // BnkDescription is fixed text and does not change with the denomination.
                case StringResources.BnkDescription:
                    return "Билет банка России";
                case StringResources.Camera:
                    return "КАМЕРА";
                case StringResources.AutoDetectDescription:
                    return "Определение номинала банкноты";
                case StringResources.AppSettingsDescription:
                    return "Настройки приложения";
                case StringResources.GalrimexLogoImage:
                    return "Image/UI/FirstScreen/GalrimexLogoRus.png";
                case StringResources.ExploreTheBanknote:
                    return "Исследуйте банкноту";
                case StringResources.DetermineNominalBanknote:
                    return "Распознайте банкноту";
                case StringResources.Continue:
                    return "Продолжить";
                case StringResources.View:
                    return "Просмотр";
                case StringResources.Manual:
                    return "Управление";
                // The about text is built from adjacent string literals joined with +. It is
                // therefore a compile-time constant with no cost at run time.
                case StringResources.AboutAppDescription:
                    // "\r\n" separates paragraphs, and the doubled "\r\n\r\n" adds a blank line
                    // before the contact block. The <b>, <color>, <u> and <link> tags are markup
                    // for the text component, not visible characters. The quoted link IDs are
                    // strings a click handler can match to tell the two links apart. Editing the
                    // text must keep every tag closed, or the markup will show through.
                    return "<b>Банкноты 2017</b>\r\n"+
                           "Версия 1.0.9\r\n"+
                           "Информационное приложение для помощи пользователям в распознавании подлинности по некоторым защитным признакам новых российских банкнот 200 рублей и 2000 рублей.\r\n" +
                           "Приложение позволяет сканировать визуальный образ новых российских банкнот при помощи камеры смартфона, анализирует полученное изображение для определения номинала представленной банкноты, оценивая наличие и расположение на банкноте некоторых защитных признаков, в анимированной интерактивной форме демонстрирует проявление публичных защитных признаков банкноты, контролируемых на просвет, под лупой, на ощупь или при изменении угла зрения.\r\n" +
                           "Точность функции распознавания подлинности новых российских банкнот на основе некоторых защитных признаков зависит от разрешающей способности камеры смартфона, общего уровня освещенности и направленности источников света. Данное приложение не проводит экспертизу подлинности банкнот.\r\n" +
                           "Проверить платежеспособность банкнот можно в любой кредитной организации, которая работает с физическими лицами.\r\n\r\n"+
                           "Разработано Акционерным обществом «Velravo».\r\n"+
                           "000000, ул. Примерная, 1, г. Образцовый, Россия \r\n" +
                           "Тел. +7 (000) 555-01-01; факс: +7 (000) 555-01-02;\r\n" +
                           "e-mail: <color=#0000FF><u><link=\"EmailLink\">Galrimex@galrimex.example</link></u></color>\r\n" + 
                           "<color=#0000FF><u><link=\"GalrimexLink\">www.galrimex.example</link></u></color>\r\n";
                // The four action-help strings tell the user what to do in each interactive view:
                // hold the device up to the light, drag the loupe, tilt the device, or touch the
                // highlighted feature, which triggers vibration.
                case StringResources.LumenSignActionHelp:
                    return "Поднимите устройство и рассмотрите изображение защитного признака на просвет";
                case StringResources.LoupeSignActionHelp:
                    return "Перемещайте лупу по экрану и рассматривайте увеличенное изображение защитного признака";
                case StringResources.InclineSignActionHelp:
                    return "Наклоняйте устройство и рассматривайте поведение защитного признака при изменении угла зрения";
                case StringResources.TouchSignActionHelp:
                    return "Прикоснитесь к выделенному изображению защитного признака. Устройство будет вибрировать, имитируя тактильный эффект";
                // Rub and Rubles return the same word. A change to one wording must be copied to
                // the other case, or the two will differ wherever they appear.
                case StringResources.Rub:
                    return "Рублей";
                case StringResources.Hide:
                    return "Скрыть";
                case StringResources.RotateBanknote:
                    return "Поверните банкноту на 180°";
                case StringResources.HowItWork:
                    return "Как это работает?";
                case StringResources.Debug:
                    return "Отладка";
                case StringResources.Auto:
                    return "Авто";
                case StringResources.Rubles:
                    return "Рублей";
                // The literal contains two spaces before the number, and they are returned exactly
                // as written.
                case StringResources.IdentifyBanknote2017:
                    return "Определите банкноту  2017";
                // The embedded "\r\n" puts the error headline on its own line above the
                // instruction about device settings.
                case StringResources.NotAccessToTheCamera:
                    return "Ошибка запуска камеры! \r\nНеобходимо предоставить приложению доступ к камере в настройках устройства";
                // Despite its name, RotateBanknoteBack returns an image path, not a sentence. Like
                // the other path cases, it must be loaded as an image.
                case StringResources.RotateBanknoteBack:
                    return "Image/UI/SignCheck/RotateBanknoteRus.png";
                // This caption is plain text with no markup, as are the three feedback strings
                // that follow.
                case StringResources.SendEmailAndroidNativeCaption:
                    return "Отправка сообщения...";
                case StringResources.SendQuestion:
                    return "Обратная связь";
                case StringResources.EnterTextHere:
                    return "Введите свой вопрос...";
                case StringResources.Send:
                    return "Отправить";
                case StringResources.Exit:
                    return "Выход";
                case StringResources.BnkWarningImagePath:
                    return "Image/UI/AutoDetect/BnkWarningBlackRus.png";
                case StringResources.BnkGreenAnglesWarningImagePath:
                    return "Image/UI/SignCheck/BnkGreenAnglesWarningRus.png";
                // The three permission messages differ only in what they ask for: camera and file
                // system, camera alone, or file system alone.
                case StringResources.NotAccesToCameraAndFiles:
                    return "Необходимо предоставить приложению доступ к камере и файловой системе в настройках устройства";
                case StringResources.NotAccesToCamera:
                    return "Необходимо предоставить приложению доступ к камере в настройках устройства";
                case StringResources.NotAccesToFiles:
                    return "Необходимо предоставить приложению доступ к файловой системе в настройках устройства";
                // ToString on an enum gives the member name, so a defined value with no case, such
                // as a member named Foo, returns "[Foo]". A number cast to the enum that matches
                // no member gives its digits instead, for example "[999]".
                default:
                    return string.Format("[{0}]", res.ToString());
            }
        }
    }
}
