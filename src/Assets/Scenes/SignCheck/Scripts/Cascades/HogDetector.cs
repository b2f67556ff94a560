/*
 * Ties a HOG cascade to its runnable and its latest detection result, and resets both for a new
 * search. ClearDetector drops the result under DetectorResultMutex. ClearCascade then zeroes the
 * counters and extremum data of the cascade and, recursively, of every nested cascade. The value
 * -100 marks the extremum as absent for ExtremumChangesCascade.
 */
using System.Threading;
using OpenCVForUnity;

namespace Assets.Scenes.SignCheck.Scripts.Cascades
{
    public class HogDetector
    {
        public Scalar Color = new Scalar(255, 0, 0, 255);
        public HogRunnable HogRunnable;
        public HogCascade HogCascade;
        public DetectorResult DetectorResult;
        public Mutex DetectorResultMutex = new Mutex();

        public void ClearDetector()
        {
            if (HogCascade == null)
            {
                // Without a cascade nothing is reset, not even the stored DetectorResult.
                return;
            }
            
            DetectorResultMutex.WaitOne();
            DetectorResult = null;
            DetectorResultMutex.ReleaseMutex();
            ClearCascade(HogCascade);
        }

        private void ClearCascade(SimpleCascade cascade)
        {
            cascade.FindCount = 0;
            cascade.NotFindCount = 0;
            cascade.LastFindTime = null;
            cascade.ExtremumPos = -100;
            cascade.ExtremumStartPoint = null;
            cascade.ExtremumEndPoint = null;
            // Recurses depth first through InsideCascades, so nested cascades at any depth are
            // reset too.
            foreach (var item in cascade.InsideCascades)
            {
                ClearCascade(item.Cascade);
            }
        }
    }
}
