using System;
using System.Collections.Generic;
using System.Threading;
using OpenCVForUnity;

namespace Assets.Scenes.SignCheck.Scripts.Cascades
{
    /// <summary>
    /// One node in the cascade tree. Its counters and colours are written by the detection thread
    /// and read elsewhere under the matching mutexes.
    /// </summary>
    public class SimpleCascade
    {
        public BanknotePosition BanknotePosition;
        public string Name;

        public DetectorResult DetectorResults;

        /// <summary>
        /// The inside mat.
        /// </summary>
        public Mat InsideMat;

        /// <summary>
        /// The finded mat.
        /// </summary>
        public Mat FindedMat;

        /// <summary>
        /// Extremum Find Function
        /// </summary>
        public ExtremumFindFunction ExtremumFindFunction;

        /// <summary>
        /// Is it reverse banknote cascade.
        /// </summary>
        public Boolean IsReverseCascade;

        /// <summary>
        /// The extremum start point.
        /// </summary>
        public Point ExtremumStartPoint;
        /// <summary>
        /// The extremum end point.
        /// </summary>
        public Point ExtremumEndPoint;

        /// <summary>
        /// The extremum last position.
        /// </summary>
        public Mutex ExtremumPosMutex = new Mutex();
        /// <summary>
        /// Negative means no line position recorded yet; the first positive reading is taken as it
        /// is.
        /// </summary>
        public double ExtremumPos = -100;

        /// <summary>
        /// The filtering colors.
        /// </summary>
        public Filter FilterColors;

        /// <summary>
        /// The find count.
        /// </summary>
        public int FindCount;
        /// <summary>
        /// The not find count.
        /// </summary>
        public int NotFindCount;

        /// <summary>
        /// A cascade needs at least this many counted sightings before it reports found.
        /// </summary>
        private const int minFindCount = 3;

        /// <summary>
        /// The inside mat mutex.
        /// </summary>
        public Mutex InsideMatMutex = new Mutex();

        /// <summary>
        /// The finded mat mutex.
        /// </summary>
        public Mutex FindedMatMutex = new Mutex();

        /// <summary>
        /// The number colors.
        /// </summary>
        public List<AveredgeColor> AveredgeColors = new List<AveredgeColor>();

        /// <summary>
        /// The background color.
        /// </summary>
        public AveredgeColor BgColor = new AveredgeColor();

        /// <summary>
        /// The inside cascades.
        /// </summary>
        public List<InsideCascade> InsideCascades = new List<InsideCascade>();

        /// <summary>
        /// Is there are sign, finded by all cascades in move?
        /// </summary>
        /// <returns><c>true</c>, if find was ised, <c>false</c> otherwise.</returns>
        public bool IsFind()
        {
            // Found only when this cascade and every nested cascade, recursively, have reached the
            // count.
            bool result = true;
            foreach (InsideCascade insideCascade in InsideCascades)
            {
                if (!insideCascade.Cascade.IsFind())
                {
                    result = false;
                }
            }


            FindCountMutex.WaitOne();
            int findCount = FindCount;
            FindCountMutex.ReleaseMutex();
            return findCount >= minFindCount && result;
        }

        /// <summary>
        /// The find count mutex.
        /// </summary>
        public Mutex FindCountMutex = new Mutex();

        /// <summary>
        /// Gets the not find count.
        /// </summary>
        /// <returns>The not find count.</returns>
        public int GetNotFindCount()
        {
            FindCountMutex.WaitOne();
            int result = NotFindCount;
            FindCountMutex.ReleaseMutex();
            return result;
        }

        /// <summary>
        /// The last what find time is found.
        /// </summary>
        public DateTime? LastFindTime;

        /// <summary>
        /// Gets the last find time for all include cascadess
        /// </summary>
        /// <returns>The last find time.</returns>
        public DateTime? GetLastFindTime()
        {
            // Returns the latest sighting time across this cascade and all nested ones, or null if
            // none has ever been found.
            DateTime? maxTime = null;
            foreach (InsideCascade insideCascade in InsideCascades)
            {
                DateTime? dt = insideCascade.Cascade.GetLastFindTime();
                if (dt != null)
                {
                    if (maxTime != null)
                    {
                        if (dt.Value <= maxTime.Value)
                        {
                            continue;
                        }
                    }
                    maxTime = dt.Value;
                }
            }

            FindCountMutex.WaitOne();
            DateTime? ltime = LastFindTime;
            FindCountMutex.ReleaseMutex();
            if (ltime == null)
            {
                return maxTime;
            }
            else
            {
                // The check of ltime is redundant here; in this branch it is already known to be
                // non-null.
                if (maxTime == null || (ltime != null && ltime.Value > maxTime.Value))
                {
                    return ltime;
                }

                return maxTime;
            }
        }

        /// <summary>
        /// The prefered sign bottom part position.
        /// </summary>
        public float? PreferedSignBottomPartPosition;

        /// <summary>
        /// The prefered sign bottom part rect.
        /// </summary>
        public Rect PreferedSignBottomPartRect;
    }
}
