namespace Assets.Scripts
{
    /// <summary>
    /// Типы признака
    /// </summary>
    public enum SignType { NULL, LumenSign, LoupeSign, InclineSign, TouchSign }
}
