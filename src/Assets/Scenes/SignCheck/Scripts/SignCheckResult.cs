namespace Assets.Scenes.SignCheck.Scripts
{
    /// <summary>
    /// Решение системы
    /// </summary>
    public enum SignCheckResult { NotComplete, Accept, NotAccept }
}
