namespace Assets.Scenes.SignCheck.Scripts
{
    /// <summary>
    /// The two positions of the current check; SignCheck sets new objects on every start and
    /// reset, before the cascades that point at them are made.
    /// </summary>
    public static class BanknotePositions
    {
        public static BanknotePosition FrontBanknote;
        public static BanknotePosition AngleBanknote;
    }
}
