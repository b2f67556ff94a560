/*
 * Judges a sign by how far apart the extremum positions of two HOG cascades, FrontCascade and
 * AngleCascade, lie. Each position is read under that cascade's ExtremumPosMutex and passed
 * through ReverceValue, which returns it unchanged. A negative position means the cascade has
 * none; HogDetector resets it to -100. In that case GetTextLog and GetEps report -100 and
 * GetSignCheckResult reports NotComplete. Otherwise all three use the absolute difference eps.
 */
using System;

namespace Assets.Scenes.SignCheck.Scripts.Cascades
{
    public class ExtremumChangesCascade
    {
        public HogCascade FrontCascade;
        public HogCascade AngleCascade;
        public OpenCVForUnity.Size ObjectSize;
        /// <summary>
        /// Minimum eps for acceptance; a smaller eps gives NotAccept.
        /// </summary>
        public double PositiveEpsilon;
        public OpenCVForUnity.Size BlurSize;
        public double DifrenceBetweenColors = 1.2;

        public string GetTextLog()
        {
            double frontValue = -100;
            double angleValue = -100;
      
            // FRONT EXTREMUM
            FrontCascade.ExtremumPosMutex.WaitOne();
            frontValue = FrontCascade.ExtremumPos;
            frontValue = ReverceValue(FrontCascade, frontValue);
            FrontCascade.ExtremumPosMutex.ReleaseMutex();

            // ANGLE EXTREMUM
            AngleCascade.ExtremumPosMutex.WaitOne();
            angleValue = AngleCascade.ExtremumPos;
            angleValue = ReverceValue(AngleCascade, angleValue);
            AngleCascade.ExtremumPosMutex.ReleaseMutex();

            // CALC EPS VALUE
            var eps = (frontValue < 0 || angleValue < 0) ? -100 : Math.Abs(frontValue - angleValue);

            // eps is -100 when either position is negative, matching GetEps.
            return $"f={frontValue} a={angleValue} eps={eps}";
        }

        public double GetEps()
        {
            double frontValue = -100;
            double angleValue = -100;
      
            // FRONT EXTREMUM
            FrontCascade.ExtremumPosMutex.WaitOne();
            frontValue = FrontCascade.ExtremumPos;
            frontValue = ReverceValue(FrontCascade, frontValue);
            FrontCascade.ExtremumPosMutex.ReleaseMutex();

            // ANGLE EXTREMUM
            AngleCascade.ExtremumPosMutex.WaitOne();
            angleValue = AngleCascade.ExtremumPos;
            angleValue = ReverceValue(AngleCascade, angleValue);
            AngleCascade.ExtremumPosMutex.ReleaseMutex();

            // CALC EPS VALUE
            if (frontValue < 0 || angleValue < 0)
            {
                return -100;
            }
            
            
            var eps = Math.Abs(frontValue - angleValue);
            return eps;
        }

        public SignCheckResult GetSignCheckResult()
        {
            double frontValue = -100;
            double angleValue = -100;
      
            // FRONT EXTREMUM
            FrontCascade.ExtremumPosMutex.WaitOne();
            frontValue = FrontCascade.ExtremumPos;
            frontValue = ReverceValue(FrontCascade, frontValue);
            FrontCascade.ExtremumPosMutex.ReleaseMutex();

            // ANGLE EXTREMUM
            AngleCascade.ExtremumPosMutex.WaitOne();
            angleValue = AngleCascade.ExtremumPos;
            angleValue = ReverceValue(AngleCascade, angleValue);
            AngleCascade.ExtremumPosMutex.ReleaseMutex();

            // CALC EPS VALUE
            if (frontValue < 0 || angleValue < 0)
            {
                return SignCheckResult.NotComplete;
            }
            
            var eps = Math.Abs(frontValue - angleValue);
            // Example: front 40 and angle 52 give eps 12, which is Accept with PositiveEpsilon 10
            // and NotAccept with 15.
            if (eps < PositiveEpsilon)
            {
                return SignCheckResult.NotAccept;
            }

            return SignCheckResult.Accept;
        }

        /// <summary>
        /// Identity mapping; each caller runs it while still holding the cascade's
        /// ExtremumPosMutex.
        /// </summary>
        private double ReverceValue(SimpleCascade cascade, double value)
        {
            return value;
        }
    }
}
