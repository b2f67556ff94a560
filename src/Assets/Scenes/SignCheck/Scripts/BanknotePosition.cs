namespace Assets.Scenes.SignCheck.Scripts
{
    /// <summary>
    /// One position in which the note is held for the check. Cascades and the screen compare
    /// positions by reference.
    /// </summary>
    public class BanknotePosition
    {
        public string BorderImagePath;
        public ImageTargetPositionChecker ImageTargetPositionChecker;
    }
}
