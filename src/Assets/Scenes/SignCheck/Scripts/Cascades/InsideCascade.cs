using OpenCVForUnity;

namespace Assets.Scenes.SignCheck.Scripts.Cascades
{
    /// <summary>
    /// Inside cascade.
    /// </summary>
    public class InsideCascade
    {
        /// <summary>
        /// The cascade.
        /// </summary>
        public SimpleCascade Cascade;
        /// <summary>
        /// The cascade position.
        /// </summary>
        public Rect CascadePosition;
        /// <summary>
        /// The prefered size.
        /// </summary>
        public Size PreferedSize;
    }
}
