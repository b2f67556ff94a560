using System.Collections.Generic;
using OpenCVForUnity;
using Assets.Scenes.SignCheck.Scripts.Cascades;

namespace Assets.Scenes.SignCheck.Scripts.BanknotesCascades
{
    public static class Cascades200
    {
        /// <summary>
        /// The normal and the reversed view of the 200-ruble sign. The HOG windows have the sign
        /// proportions Rub200NumbersFinder resizes the found area to (108x84 and 104x88 sign
        /// units); each cascade averages the colours of the three numbers and the background.
        /// </summary>
        public static BanknoteCascades Get200HogCascades()
        {
            var normalCascade = Get200HogCascade("200 normal", "HogCascades/200/normal.txt", new Size(108, 84),
                new Size(12, 12), false);
            normalCascade.BanknotePosition = BanknotePositions.FrontBanknote;

            var reverceCascade = Get200HogCascade("200 reverce", "HogCascades/200/reverce.txt", new Size(104, 88),
                new Size(8, 8), true);
            reverceCascade.BanknotePosition = BanknotePositions.AngleBanknote;

            return new BanknoteCascades
            {
                IsFlashLedActivate = false,
                HogCascades = new List<HogCascade> { normalCascade, reverceCascade },
                // Hue shifts in OpenCV's 8-bit hue (0..179), saturations and their spreads in 0..255.
                AveredgeColorChangesCascade = new AveredgeColorChangesCascade
                {
                    NormalCascade = normalCascade,
                    ReverceCascade = reverceCascade,
                    PositiveDiference = 10,
                    PositiveBigDiference = 30,
                    PositiveColorSaturation = 60,
                    NormalNumbersDiference = 30,
                    ReverceNumbersDiference = 20
                }
            };
        }

        /// <summary>
        /// The frame is searched at half size, so the sign must be at least twice the window. One
        /// cell a block, the cell dividing the window, keeps the descriptor small. The blur keeps a
        /// camera's noise from making gradients of its own. Grouping is off: HogRunnable keeps the
        /// best hit, which a template detector places best.
        /// </summary>
        private static HogCascade Get200HogCascade(string name, string cascadePath, Size winSize, Size cellSize,
            bool isReverse)
        {
            return new HogCascade
            {
                Name = name,
                CascadePath = cascadePath,
                Color = new Scalar(0, 255, 0, 255),
                WinSize = winSize,
                BlockSize = cellSize,
                BlockStride = cellSize,
                CellSize = cellSize,
                Scale = 0.5,
                BlurSize = new Size(5, 5),
                Hit = 0,
                FinalThreshold = 0,
                IsComputeAveredgeColor = true,
                IsReverseCascade = isReverse,
                AveredgeColors = new List<AveredgeColor> { new AveredgeColor(), new AveredgeColor(), new AveredgeColor() }
            };
        }
    }
}
