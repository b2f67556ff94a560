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
        /// <summary>New cascades for the positions in BanknotePositions, which must be set first.</summary>
        public static BanknoteCascades Get2000HogCascades()
        {
            var front = Get2000HogCascade("2000 front", "HogCascades/2000/front.txt", 60, 44);
            front.BanknotePosition = BanknotePositions.FrontBanknote;

            var angle = Get2000HogCascade("2000 angle", "HogCascades/2000/angle.txt", 68, 40);
            angle.BanknotePosition = BanknotePositions.AngleBanknote;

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

        /// <summary>
        /// The window is the sign in Rub2000Scanner's units with 4 units of paper round it;
        /// InsideRect is the sign itself. The search runs on the frame blurred against camera noise
        /// and shrunk to 0.35, at the scale steps the cascade files were made for. Grouping is off:
        /// HogRunnable keeps the best hit, which a template detector places best.
        /// </summary>
        private static HogCascade Get2000HogCascade(string name, string cascadePath, int signWidth, int signHeight)
        {
            return new HogCascade
            {
                Name = name,
                CascadePath = cascadePath,
                WinSize = new Size(signWidth + 8, signHeight + 8),
                InsideRect = new Rect(4, 4, signWidth, signHeight),
                IsComputeHorisontalExtremum = true,
                Scale = 0.35,
                HogScale = 1.07,
                Hit = 0,
                FinalThreshold = 0,
                BlurSize = new Size(5, 5)
            };
        }
    }
}
