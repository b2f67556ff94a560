namespace Assets.Scenes.SignCheck.Scripts.BanknotesCascades
{
    /// <summary>
    /// The left and right ends of the sign's span in one row; Rub200NumbersFinder compares these
    /// by reference to find a row's index.
    /// </summary>
    public class LeftRihtPos
    {
        public int Row;
        public int Left;
        public int Right;

        public int Width
        {
            get { return Right - Left; }
        }

        public int Center
        {
            get { return (Left + Right) / 2; }
        }
    }
}
