namespace Assets.Scenes.SignInfoScreen
{
    /// <summary>
    /// Типы показа состояния признаков
    /// </summary>
    public enum SignShowType { NULL, Model3DMode, Model3DModeLong, WatermarkMode, PerforationMode, LoupeMode, KippMode, OVIMode, OVMI1DMode, OVMI2DMode, SecurityThread2DMode, SecurityThread2DModeWithImage, SecurityThread1DMode, SecurityThread1DModeWithImage, TouchSign }
}
