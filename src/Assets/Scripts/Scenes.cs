namespace Assets.Scripts
{
    /// <summary>
    /// Сцены приложения.
    /// </summary>
    public enum Scenes { LoadingScene, FirstScene, AllSignsScene, AutoDetectScreen, BanknoteInfoScene, BanknotesScene, LoadScreen, Settings, SettingsLanguage, SignCheck, SignCheckHelp, SignInfoScreen }
}
