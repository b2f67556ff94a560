/*
 * Names each colour channel an image can be reduced to, grouped by colour space, with None as
 * zero.
 */
namespace Assets.Scenes.SignCheck.Scripts
{
    /// <summary>
    /// Типы изображения определённого режима
    /// </summary>
    public enum Filter
    {
        None, Gray,
        RGB_R, RGB_G, RGB_B,
        HSV_H, HSV_S, HSV_V,
        LAB_L, LAB_A, LAB_B,
        XYZ_X, XYZ_Y, XYZ_Z,
        YUV_Y, YUV_U, YUV_V,
        YCrCb_Y, YCrCb_Cr, YCrCb_Cb
    }
}
