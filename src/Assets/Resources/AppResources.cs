/*
 * Holds the app's shared UI colors as public static Color fields and maps each SignType to a
 * strong or light color. A separate mapping can pick a color from a banknote nominal string
 * instead. Every lookup returns the field's current value, and the fields are mutable statics, so
 * reassigning one changes the result for every later caller. Unknown sign types and unmatched
 * nominals fall back to green, and the language lookup reads a saved preference before the device
 * language.
 */
using UnityEngine;
using Assets.Scripts;

namespace Assets.Resources
{
    public static class AppResources
    {
        //Цвета кнопок + выделение
        public static Color ButtonColor = new Color(0, 146 / 255f, 171 / 255f);
        /// <summary>
        /// Pressed and selected share one value: the button color at alpha 30/255, about 0.12,
        /// which makes it mostly transparent.
        /// </summary>
        public static Color PressedButtonColor = new Color(0, 146 / 255f, 171 / 255f, 30 / 255f);
        public static Color SelectedButtonColor = new Color(0, 146 / 255f, 171 / 255f, 30 / 255f);

        //Цвета знаков для интерфейса
        public static Color GreenColor = new Color(39 / 255f, 174 / 255f, 97 / 255f);
        /// <summary>
        /// Each Light* color pairs with the strong color above it, and GetLightColorBySignType
        /// returns it for the same sign type.
        /// </summary>
        public static Color LightGreenColor = new Color(104 / 255f, 198 / 255f, 145 / 255f);
        public static Color BlueColor = new Color(52 / 255f, 152 / 255f, 219 / 255f);
        public static Color LightBlueColor = new Color(93 / 255f, 173 / 255f, 226 / 255f);
        public static Color OrangeColor = new Color(231 / 255f, 126 / 255f, 35 / 255f);
        public static Color LightOrangeColor = new Color(236 / 255f, 152 / 255f, 79 / 255f);
        public static Color YellowColor = new Color(242 / 255f, 196 / 255f, 15 / 255f);
        public static Color LightYellowColor = new Color(248 / 255f, 220 / 255f, 111 / 255f);

        #region Public functions

        internal static Color GetColorBySignTypeForBanknote(string nominal, bool isInitByNominal, SignType signType, bool isInitBySignType)
        {
            #region Цвета знаков при загрузке во фрейме знаков

            // The sign type check runs first, so when both flags are true it wins: LoupeSign with
            // nominal "2000" gives orange, not blue. A sign type outside the four cases falls
            // through to the nominal check.
            if (isInitBySignType)
            {
                switch (signType)
                {
                    case SignType.LumenSign:
                        return YellowColor;
                    case SignType.LoupeSign:
                        return OrangeColor;
                    case SignType.InclineSign:
                        return BlueColor;
                    case SignType.TouchSign:
                        return GreenColor;
                }
            }

            #endregion

            #region Цвета знаков при загрузке из подсказки знаков

            if (isInitByNominal)
            {
                // Only the exact strings "200" and "2000" match; a null or any other nominal falls
                // through to the green default.
                switch (nominal)
                {
                    case "200":
                        return GreenColor;
                    case "2000":
                        return BlueColor;
                }
            }

            #endregion

            return GreenColor;
        }

        public static Color GetColorBySignType(SignType signType)
        {
            switch (signType)
            {
                case SignType.LumenSign:
                    return YellowColor;
                case SignType.LoupeSign:
                    return OrangeColor;
                case SignType.InclineSign:
                    return BlueColor;
                case SignType.TouchSign:
                    return GreenColor;
            }

            // Any SignType value without a case, including a number cast to SignType that matches
            // no member, gets green here and light green in the method below.
            return GreenColor;
        }

        public static Color GetLightColorBySignType(SignType signType)
        {
            switch (signType)
            {
                case SignType.LumenSign:
                    return LightYellowColor;
                case SignType.LoupeSign:
                    return LightOrangeColor;
                case SignType.InclineSign:
                    return LightBlueColor;
                case SignType.TouchSign:
                    return LightGreenColor;
            }

            return LightGreenColor;
        }

        /// <summary>
        /// A saved "Language" preference always wins and is cast without a range check, so only
        /// values defined in Language should be stored. With no saved value, an English device gets
        /// Eng and a Russian or any other device gets Rus.
        /// </summary>
        public static Language GetCurrentLanguage()
        {
            return PlayerPrefs.HasKey("Language") ? (Language)PlayerPrefs.GetInt("Language") :
                (Application.systemLanguage == SystemLanguage.Russian ? Language.Rus :
                (Application.systemLanguage == SystemLanguage.English ? Language.Eng : Language.Rus));
        }
        #endregion
    }
}
