using System.Collections.Generic;
using OpenCVForUnity;
using Assets.Scenes.SignCheck.Scripts.Cascades;

namespace Assets.Scenes.SignCheck.Scripts.BanknotesCascades
{
    /// <summary>
    /// The 2000-ruble check: the sign is found in the front and in the angled view, Rub2000Scanner
    /// reads the stripe's height in each, and the stripe has to move between them.
    /// </summary>
    public static class Cascades2000
    {
        /// <summary>
        /// New cascades for the positions in BanknotePositions, which must be set first. The
        /// windows are the sign in Rub2000Scanner's units (60x44 front, 68x40 angled) with 4 units
        /// of paper round it; InsideRect is the sign itself. The cascade files are HOG templates of
        /// a drawn sign (tools/HogTemplate2000), not detectors trained on the real note.
        /// </summary>
        public static BanknoteCascades Get2000HogCascades()
        {
            var front = new HogCascade
            {
                Name = "2000 front",
                BanknotePosition = BanknotePositions.FrontBanknote,
                CascadePath = "HogCascades/2000/front.txt",
                WinSize = new Size(68, 52),
                InsideRect = new Rect(4, 4, 60, 44),
                IsComputeHorisontalExtremum = true
            };

            var angle = new HogCascade
            {
                Name = "2000 angle",
                BanknotePosition = BanknotePositions.AngleBanknote,
                CascadePath = "HogCascades/2000/angle.txt",
                WinSize = new Size(76, 48),
                InsideRect = new Rect(4, 4, 68, 40),
                IsComputeHorisontalExtremum = true
            };

            foreach (var cascade in new[] { front, angle })
            {
                // The search runs on the frame blurred against camera noise and shrunk to 0.35,
                // at the scale steps the cascade files were made for.
                cascade.Scale = 0.35;
                cascade.HogScale = 1.07;
                cascade.Hit = 0;
                cascade.BlurSize = new Size(5, 5);
            }

            return new BanknoteCascades
            {
                IsFlashLedActivate = false,
                HogCascades = new List<HogCascade> { front, angle },
                ExtremumChangesCascade = new ExtremumChangesCascade
                {
                    FrontCascade = front,
                    AngleCascade = angle,
                    PositiveEpsilon = 0.25
                }
            };
        }
    }
}
