namespace Assets.Scenes.SignCheck.Scripts
{
    /// <summary>
    /// Функция для определения интенсивности пикселя
    /// </summary>
    public enum ExtremumFindFunction
    {
        /// <summary>
        /// Each value picks the channel or channel combination treated as pixel intensity.
        /// </summary>
        GrayScaleValue, LAB_L_Value, RGB_B_InverceValue, RGB_GminusB_Value, RGB_GminusB_InverceValue, HSV_S_Value, YUV_U_InverceValue, Saturation
    }
}
