/*
 * Holds the HOG parameters of one cascade on top of the search state of SimpleCascade. It attaches
 * nested cascades to the inherited InsideCascades list, which HogDetector.ClearCascade walks
 * recursively.
 */
using OpenCVForUnity;

namespace Assets.Scenes.SignCheck.Scripts.Cascades
{
    public class HogCascade : SimpleCascade
    {
        public string CascadePath;
        public Scalar Color;
        public Size WinSize;
        /// <summary>
        /// Defaults are 8x8 blocks moved by a 4-pixel stride, 8x8 cells and 9 orientation bins.
        /// </summary>
        public Size BlockSize = new Size(8, 8);
        public Size BlockStride = new Size(4, 4);
        public Size CellSize = new Size(8, 8);
        public int Nbins = 9;
        public Size WinStride = new Size(4, 4);
        public Size Padding;
        public double Scale = 1;
        public double HogScale = 1.05;
        public double Hit = 1;
        public double FinalThreshold = 2.0;
        public bool UseMeanshiftGrouping = false;
        public Size BlurSize;
        public int SaveScaleCf = 1;
        public Rect SaveRect;
        public bool ShouldFindForCheck = true;

        public bool IsComputeHorisontalExtremum;
        public bool IsComputeAveredgeColor;

        public Rect InsideRect;

        /// <summary>
        /// Scales position and size of SaveRect by SaveScaleCf, so (10, 20, 30, 40) with factor 2
        /// becomes (20, 40, 60, 80); returns null when SaveRect is unset.
        /// </summary>
        public Rect GetInsideRect()
        {
            if (SaveRect == null)
            {
                return null;
            }
            return new Rect(
                SaveRect.x * SaveScaleCf, SaveRect.y * SaveScaleCf,
                SaveRect.width * SaveScaleCf, SaveRect.height * SaveScaleCf);
        }
        
        public HOGDescriptor HogDescriptor; 

        /// <summary>
        /// Records the nested cascade and its position as a new InsideCascades entry; adding the
        /// same cascade twice gives two entries.
        /// </summary>
        public void AddParrent(HogCascade cascade, Rect cascadePosition)
        {
            var insideCascade = new InsideCascade()
            {
                Cascade = cascade,
                CascadePosition = cascadePosition
            };
            InsideCascades.Add(insideCascade);
        }

        
        /// <summary>
        /// Same as the overload above, but also stores a preferred size; the float arguments widen
        /// to the doubles of Size.
        /// </summary>
        public void AddParrent(HogCascade cascade, Rect cascadePosition, float preferedWidth, float preferedHeight)
        {
            var insideCascade = new InsideCascade()
            {
                Cascade = cascade,
                CascadePosition = cascadePosition,
                PreferedSize = new Size(preferedWidth, preferedHeight)
            };
            InsideCascades.Add(insideCascade);
        }
    }
}
