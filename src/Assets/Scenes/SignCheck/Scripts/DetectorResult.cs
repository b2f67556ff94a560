using System.Collections.Generic;
using OpenCVForUnity;

namespace Assets.Scenes.SignCheck.Scripts
{
    /// <summary>
    /// Detector result.
    /// </summary>
    public class DetectorResult
    {
        /// <summary>
        /// Finded Rects.
        /// </summary>
        public List<Rect> Rects;
        /// <summary>
        /// The Finded Area Rects.
        /// </summary>
        public List<Rect> AreaRects;
        /// <summary>
        /// Weights of finded rects.
        /// </summary>
        public List<double> Weights;

        /// <summary>
        /// Initializes a new instance of the <see cref="Assets.Scenes.SignCheck.Scripts.DetectorResult"/> class.
        /// </summary>
        public DetectorResult()
        {
            // Starts with empty lists, so an empty result never holds null lists.
            Rects = new List<Rect>();
            AreaRects = new List<Rect>();
            Weights = new List<double>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Assets.Scenes.SignCheck.Scripts.DetectorResult"/> class.
        /// </summary>
        /// <param name="areaRects">Area rects.</param>
        /// <param name="listRects">Rects.</param>
        /// <param name="listWeights">Weights.</param>
        public DetectorResult(List<Rect> areaRects, List<Rect> listRects, List<double> listWeights)
        {
            // Keeps the caller's lists without copying them; use Clone for a separate copy.
            AreaRects = areaRects;
            Rects = listRects;
            Weights = listWeights;
        }

        /// <summary>
        /// Clone instance.
        /// </summary>
        internal DetectorResult Clone()
        {
            // A deep copy: each Rect is cloned so the copy does not share rectangles with the
            // source. Throws if any list is null.
            List<Rect> clonedAreaRects = new List<Rect>();
            foreach (Rect rect in AreaRects)
            {
                clonedAreaRects.Add(rect.clone());
            }

            List<Rect> clonedRects = new List<Rect>();
            foreach (Rect rect in Rects)
            {
                clonedRects.Add(rect.clone());
            }

            List<double> clonedWeights = new List<double>();
            foreach (double weight in Weights)
            {
                clonedWeights.Add(weight);
            }

            return new DetectorResult(clonedAreaRects, clonedRects, clonedWeights);
        }
    }
}
