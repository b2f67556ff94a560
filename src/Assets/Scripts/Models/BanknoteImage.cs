namespace Assets.Scripts.Models
{
    /// <summary>
    /// The picture of one side of a banknote and the picture of its other side.
    /// </summary>
    public class BanknoteImage
    {
        public string ImagePath;
        public string BackImagePath;
    }
}
