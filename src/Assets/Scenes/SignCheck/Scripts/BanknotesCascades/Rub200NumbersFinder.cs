/*
 * Finds three number rects and six small background sample rects in an image, for a normal and a
 * reverse layout. Each public method resizes the input to a fixed size (base size × scale factor).
 * It then finds a top and a bottom boundary row and measures the left and right extent of the
 * foreground just inside those rows. If the width and height ratios fall outside fixed ranges it
 * returns null. Otherwise it interpolates rect centers between the two measured rows using fixed
 * fractions and passes the rects through ScaleRects with both mats. Every fixed search region is
 * given in base units and multiplied by the public static scale factors, so changing those fields
 * moves all regions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FOCV = OpenCVForUnity;
using F = Assets.Scenes.SignCheck.Scripts.FilterColors;
namespace Assets.Scenes.SignCheck.Scripts.BanknotesCascades
{
    /// <summary>
    /// Holds the rects after ScaleRects: NumberRects has three entries and BgRects six, two per
    /// number row, in the order the builders below add them.
    /// </summary>
    public class Rub200NumbersFinderResult
    {
        public List<FOCV.Rect> NumberRects;
        public List<FOCV.Rect> BgRects;
    }

    public static class Rub200NumbersFinder
    {

        /// <summary>
        /// Base size for the normal layout; times NormalScaleCf (108 × 3 by 84 × 3) it is the
        /// 324×252 resize target, and the normal search regions are multiplied by NormalScaleCf.
        /// </summary>
        public static int NormalSignWidth = 108;
        public static int NormalSignHeight = 84;
        public static double NormalScaleCf = 3;
        /// <summary>
        /// Returns null when the measured outline fails the ratio checks, otherwise three number
        /// rects ordered top to bottom and six background rects; the resized copy is disposed on
        /// both paths.
        /// </summary>
        public static Rub200NumbersFinderResult GetNumbersRectsForNormalPosition(FOCV.Mat inputMat)
        {
            
            var newMat = new FOCV.Mat();
            FOCV.Imgproc.resize(inputMat, newMat, new FOCV.Size(
                Convert.ToInt32(NormalSignWidth * NormalScaleCf),
                Convert.ToInt32(NormalSignHeight * NormalScaleCf)));

            //find the most bottom line position
            int botomRow = FindNormalBottomPosition(newMat);
            //find the most top line position
            int topRow = FindTopPosition(newMat);
            // Moves each measuring row inward from both found rows by 10% of their distance; e.g.
            // rows 30 and 170 give offsetAdd 14, so rows 44 and 156 are measured.
            int offsetAdd = Convert.ToInt32((botomRow - topRow) * 0.1);

            LeftRihtPos botomLeftRihtPos = GetLeftRihtPosForRow(newMat, botomRow - offsetAdd, 0, newMat.cols());
            // The top row scan starts at column 93 (31 × 3), the left edge of the band
            // FindTopPosition searches.
            int startCol = GetNormalScaleValue(31);
            LeftRihtPos topLeftRihtPos = GetLeftRihtPosForRow(newMat, topRow + offsetAdd, startCol, newMat.cols());
            // This is the width near the top divided by the width near the bottom. Normal position
            // accepts 0.8 to 1.0, so the top may not be wider than the bottom. A zero width at the
            // bottom row gives infinity, or NaN with both zero, and the range check rejects both.
            var topBottomRatio = Convert.ToDouble(topLeftRihtPos.Width) / Convert.ToDouble(botomLeftRihtPos.Width);
            // Resized height over measured row distance; height 252 with rows 44 and 156 gives
            // 2.25, above 2.2, so it is rejected. A zero distance gives infinity and a negative
            // one a negative value, both outside 1.5 to 2.2.
            var heightWidthRatio = 
                Convert.ToDouble(newMat.height()) 
                / Convert.ToDouble(botomLeftRihtPos.Row - topLeftRihtPos.Row);
            if (double.IsNaN(topBottomRatio) || topBottomRatio < 0.8 || (
                heightWidthRatio > 2.2 || topBottomRatio > 1 || heightWidthRatio < 1.5))
            {
                newMat.Dispose();
                return null;
            }
            // Both rect sets are built in newMat coordinates from the same two measured rows and
            // go through ScaleRects with both mats before newMat is disposed.
            var normalNumberRects = GetNormalNumberRects(topLeftRihtPos, botomLeftRihtPos);
            var normalNumberRectsScaled = PositionsFinder.ScaleRects(normalNumberRects, inputMat, newMat);

            var normalBgRects = GetNormalBgRects(topLeftRihtPos, botomLeftRihtPos);
            var normalBgRectsScaled = PositionsFinder.ScaleRects(normalBgRects, inputMat, newMat);

            newMat.Dispose();
            var ret = new Rub200NumbersFinderResult() {
                NumberRects = normalNumberRectsScaled,
                BgRects = normalBgRectsScaled
            };
            return ret;
        }

        

        /// <summary>
        /// Same flow for a 312×264 resize, but the bottom is expected to be wider: the ratio is
        /// bottom width over top width and must lie in 1 to 1.3, with the height ratio in 1.4 to 2;
        /// returns null otherwise.
        /// </summary>
        public static Rub200NumbersFinderResult
            GetNumbersRectsForRevercePosition(FOCV.Mat inputMat)
        {
            var newMat = new FOCV.Mat();
            FOCV.Imgproc.resize(inputMat, newMat, new FOCV.Size(
                Convert.ToInt32(ReverceSignWidth * ReverceScaleCf),
                Convert.ToInt32(ReverceSignHeight * ReverceScaleCf)));
            // Unlike the normal path, the top row comes from the red-channel change search and the
            // bottom from the width-profile search.
            int topRow = FindReverceTopPosition(newMat);
            int bottomRow = FindReverceBottomPosition(newMat);
            int offsetAdd = Convert.ToInt32((bottomRow - topRow) * 0.1);
            // The top row is measured across columns 0 to 249 (312 × 0.8 rounds to 250 columns),
            // and the bottom row from column 45 (15 × 3) to the end.
            LeftRihtPos topLeftRihtPos = GetLeftRihtPosForRow(newMat, topRow + offsetAdd, 0,
                Convert.ToInt32(newMat.cols() * 0.8));

            int startCol = GetReverceScaleValue(15);
            LeftRihtPos botomLeftRihtPos = GetLeftRihtPosForRow(newMat, bottomRow - offsetAdd, startCol, newMat.cols());
            var topBottomRatio = Convert.ToDouble(botomLeftRihtPos.Width) / Convert.ToDouble(topLeftRihtPos.Width);
            var heightWidthRatio =
                Convert.ToDouble(newMat.height())
                / Convert.ToDouble(botomLeftRihtPos.Row - topLeftRihtPos.Row);
            // Prints both ratios on every call, whether or not they pass.
            Console.WriteLine("w="+ topBottomRatio+ "h=" +
                heightWidthRatio);
            // Both widths zero gives NaN; only the top width zero gives infinity, which fails the
            // 1.3 upper bound.
            if (double.IsNaN(topBottomRatio) || topBottomRatio < 1 || (
                heightWidthRatio > 2 || topBottomRatio > 1.3 || heightWidthRatio < 1.4))
            {
                newMat.Dispose();
                return null;
            }
            var reverceNumberRects = GetReverceNumberRects(topLeftRihtPos, botomLeftRihtPos);
            var reverceNumberRectsScaled = PositionsFinder.ScaleRects(reverceNumberRects, inputMat, newMat);

            var reverceBgRects = GetReverceBgRects(topLeftRihtPos, botomLeftRihtPos);
            var reverceBgRectsScaled = PositionsFinder.ScaleRects(reverceBgRects, inputMat, newMat);

            newMat.Dispose();
            var ret = new Rub200NumbersFinderResult()
            {
                NumberRects = reverceNumberRectsScaled,
                BgRects = reverceBgRectsScaled
            };
            return ret;
        }

        /// <summary>
        /// Places three rects along the line joining the centers of the two measured rows; height
        /// is their row distance and width the mean of their widths.
        /// </summary>
        private static List<FOCV.Rect> GetNormalNumberRects(
            LeftRihtPos topLeftRihtPos,
            LeftRihtPos botomLeftRihtPos)
        {
            int height = botomLeftRihtPos.Row - topLeftRihtPos.Row;
            double width = Convert.ToDouble(botomLeftRihtPos.Width + topLeftRihtPos.Width) / 2;
            #region position calculation
            //calculate position
            int topSideCenter = topLeftRihtPos.Center;
            int botomSideCenter = botomLeftRihtPos.Center;
            // st, n1rp and n2rp are the three center rows as fractions of height; GetNormalBgRects
            // repeats the same values so its samples sit beside these rows.
            double st = 0.1510791366906475;
            double n1rp = 0.4460431654676259;
            double n2rp = 0.7697841726618705;
            double n1yp = topLeftRihtPos.Row + st * height;
            double n2yp = topLeftRihtPos.Row + n1rp * height;
            double n3yp = topLeftRihtPos.Row + n2rp * height;
            // The center column moves from the bottom center toward the top center by (1 −
            // fraction), so fraction 0 lands on the top center; e.g. centers 150 (top) and 170
            // (bottom) give n1xp = 170 − 20 × 0.849 ≈ 153.0.
            double n1xp = botomSideCenter + (topSideCenter - botomSideCenter) * (1 - st);
            double n2xp = botomSideCenter + (topSideCenter - botomSideCenter) * (1 - n1rp);
            double n3xp = botomSideCenter + (topSideCenter - botomSideCenter) * (1 - n2rp);
            
            // Rect half-sizes below are multiples of these units; e.g. mean width 329 and height
            // 278 give units of 2, so rect 1 is 120 by 48 pixels.
            double signWidth = width / 164.5;
            double signHeight = height / 139.0;
            #endregion
            #region numbers rects calculation
            //calculate position
            double n1width = 30 * signWidth;


            double n1height = 12 * signHeight;
            // Each rect is centered on its point: x and y step back one half-size, and width and
            // height are twice it; Convert.ToInt32 rounds to nearest, ties to even, and nothing
            // clips the rect to the image here.
            var numberRect1 = new FOCV.Rect()
            {
                x = Convert.ToInt32(n1xp - n1width),
                y = Convert.ToInt32(n1yp - n1height),
                width = Convert.ToInt32(n1width * 2),
                height = Convert.ToInt32(n1height * 2)
            };

            //2            
            double n2width = 33 * signWidth;
            double n2height = 14 * signHeight;
            var numberRect2 = new FOCV.Rect()
            {
                x = Convert.ToInt32(n2xp - n2width),
                y = Convert.ToInt32(n2yp - n2height),
                width = Convert.ToInt32(n2width * 2),
                height = Convert.ToInt32(n2height * 2)
            };

            double n3width = 33 * signWidth;
            double n3height = 14 * signHeight;
            var numberRect3 = new FOCV.Rect()
            {
                x = Convert.ToInt32(n3xp - n3width),
                y = Convert.ToInt32(n3yp - n3height),
                width = Convert.ToInt32(n3width * 2),
                height = Convert.ToInt32(n3height * 2)
            };
            #endregion

            // Ordered top to bottom, row n1 first.
            var retList = new List<FOCV.Rect>();
            retList.Add(numberRect1);
            retList.Add(numberRect2);
            retList.Add(numberRect3);

            return retList;

        }
        /// <summary>
        /// Builds two small sample rects per number row, near the left and right ends of that row.
        /// The left and right edges are interpolated separately between the measured rows, so each
        /// row's span follows both sides even when they slant differently.
        /// </summary>
        private static List<FOCV.Rect> GetNormalBgRects(
            LeftRihtPos topLeftRihtPos,
            LeftRihtPos botomLeftRihtPos)
        {
            int height = botomLeftRihtPos.Row - topLeftRihtPos.Row;
            double signHeight = height / 139.0;
            #region position calculation
            //calculate position
            double st = 0.1510791366906475;
            double n1rp = 0.4460431654676259;
            double n2rp = 0.7697841726618705;
            double n1yp = topLeftRihtPos.Row + st * height;
            double n2yp = topLeftRihtPos.Row + n1rp * height;
            double n3yp = topLeftRihtPos.Row + n2rp * height;


            int leftDelta = topLeftRihtPos.Left - botomLeftRihtPos.Left;
            int rightDelta = topLeftRihtPos.Right - botomLeftRihtPos.Right;

            double n1LeftX = botomLeftRihtPos.Left + leftDelta * (1 - st);
            double n1RightX = botomLeftRihtPos.Right + rightDelta * (1 - st);
            double n1Width = n1RightX - n1LeftX;
            // The row span is split into 158 units; samples sit at units 20 and 137 with
            // half-width 6 units, e.g. span 316 gives centers 40 and 274 from the left edge and
            // rects 24 wide.
            double n1PixWidth = n1Width / 158.0;
            double n1n1xp = n1LeftX + 20 * n1PixWidth;
            double n1n2xp = n1LeftX + 137 * n1PixWidth;

            double n1Pwidth = 6 * n1PixWidth;
            double n1Pheight = 6 * signHeight;
            var numberRectn1n1 = new FOCV.Rect()
            {
                x = Convert.ToInt32(n1n1xp - n1Pwidth),
                y = Convert.ToInt32(n1yp - n1Pheight),
                width = Convert.ToInt32(n1Pwidth * 2),
                height = Convert.ToInt32(n1Pheight * 2)
            };
            var numberRectn1n2 = new FOCV.Rect()
            {
                x = Convert.ToInt32(n1n2xp - n1Pwidth),
                y = Convert.ToInt32(n1yp - n1Pheight),
                width = Convert.ToInt32(n1Pwidth * 2),
                height = Convert.ToInt32(n1Pheight * 2)
            };

            //2            
            double n2LeftX = botomLeftRihtPos.Left + leftDelta * (1 - n1rp);
            double n2RightX = botomLeftRihtPos.Right + rightDelta * (1 - n1rp);
            double n2Width = n2RightX - n2LeftX;
            // Rows 2 and 3 use their own unit counts (163 and 169) and offsets, so each pair is
            // placed independently of the others.
            double n2PixWidth = n2Width / 163.0;
            double n2n1xp = n2LeftX + 18 * n2PixWidth;
            double n2n2xp = n2LeftX + 142 * n2PixWidth;

            double n2Pwidth = 6 * n2PixWidth;
            double n2Pheight = 6 * signHeight;
            var numberRectn2n1 = new FOCV.Rect()
            {
                x = Convert.ToInt32(n2n1xp - n2Pwidth),
                y = Convert.ToInt32(n2yp - n2Pheight),
                width = Convert.ToInt32(n2Pwidth * 2),
                height = Convert.ToInt32(n2Pheight * 2)
            };
            var numberRectn2n2 = new FOCV.Rect()
            {
                x = Convert.ToInt32(n2n2xp - n2Pwidth),
                y = Convert.ToInt32(n2yp - n2Pheight),
                width = Convert.ToInt32(n2Pwidth * 2),
                height = Convert.ToInt32(n2Pheight * 2)
            };

            double n3LeftX = botomLeftRihtPos.Left + leftDelta * (1 - n2rp);
            double n3RightX = botomLeftRihtPos.Right + rightDelta * (1 - n2rp);
            double n3Width = n3RightX - n3LeftX;
            double n3PixWidth = n3Width / 169.0;
            double n3n1xp = n3LeftX + 23 * n3PixWidth;
            double n3n2xp = n3LeftX + 151 * n3PixWidth;

            double n3Pwidth = 6 * n3PixWidth;
            double n3Pheight = 6 * signHeight;
            var numberRectn3n1 = new FOCV.Rect()
            {
                x = Convert.ToInt32(n3n1xp - n3Pwidth),
                y = Convert.ToInt32(n3yp - n3Pheight),
                width = Convert.ToInt32(n3Pwidth * 2),
                height = Convert.ToInt32(n3Pheight * 2)
            };
            var numberRectn3n2 = new FOCV.Rect()
            {
                x = Convert.ToInt32(n3n2xp - n3Pwidth),
                y = Convert.ToInt32(n3yp - n3Pheight),
                width = Convert.ToInt32(n3Pwidth * 2),
                height = Convert.ToInt32(n3Pheight * 2)
            };
            #endregion

            // Six rects, left then right for each row, rows top to bottom.
            var retList = new List<FOCV.Rect>();
            retList.Add(numberRectn1n1);
            retList.Add(numberRectn1n2);

            retList.Add(numberRectn2n1);
            retList.Add(numberRectn2n2);

            retList.Add(numberRectn3n1);
            retList.Add(numberRectn3n2);
            return retList;
        }


        /// <summary>
        /// Same interpolation as GetNormalNumberRects with the reverse fractions and units (mean
        /// width over 183, height over 141); every rect is 84 width units wide.
        /// </summary>
        private static List<FOCV.Rect> GetReverceNumberRects(
            LeftRihtPos topLeftRihtPos,
            LeftRihtPos botomLeftRihtPos)
        {
            int height = botomLeftRihtPos.Row - topLeftRihtPos.Row;
            double width = Convert.ToDouble(botomLeftRihtPos.Width + topLeftRihtPos.Width) / 2;
            #region position calculation
            //calculate position
            int topSideCenter = topLeftRihtPos.Center;
            int botomSideCenter = botomLeftRihtPos.Center;
            // These fractions also appear in GetReverceBgRects and must stay equal to them for the
            // samples to line up with these rows.
            double st = 0.19858156028368795;
            double n1rp = 0.45390070921985815;
            double n2rp = 0.75177304964539;
            double n1yp = topLeftRihtPos.Row + st * height;
            double n2yp = topLeftRihtPos.Row + n1rp * height;
            double n3yp = topLeftRihtPos.Row + n2rp * height;
            double n1xp = botomSideCenter + (topSideCenter - botomSideCenter) * (1 - st);
            double n2xp = botomSideCenter + (topSideCenter - botomSideCenter) * (1 - n1rp);
            double n3xp = botomSideCenter + (topSideCenter - botomSideCenter) * (1 - n2rp);

            double signWidth = width / 183.0;
            double signHeight = height / 141.0;
            #endregion
            #region numbers rects calculation
            //calculate position
            double n1width = 42 * signWidth;


            double n1height = 13 * signHeight;
            var numberRect1 = new FOCV.Rect()
            {
                x = Convert.ToInt32(n1xp - n1width),
                y = Convert.ToInt32(n1yp - n1height),
                width = Convert.ToInt32(n1width * 2),
                height = Convert.ToInt32(n1height * 2)
            };

            //2            
            double n2width = 42 * signWidth;
            double n2height = 15 * signHeight;
            var numberRect2 = new FOCV.Rect()
            {
                x = Convert.ToInt32(n2xp - n2width),
                y = Convert.ToInt32(n2yp - n2height),
                width = Convert.ToInt32(n2width * 2),
                height = Convert.ToInt32(n2height * 2)
            };

            double n3width = 42 * signWidth;
            double n3height = 18 * signHeight;
            var numberRect3 = new FOCV.Rect()
            {
                x = Convert.ToInt32(n3xp - n3width),
                y = Convert.ToInt32(n3yp - n3height),
                width = Convert.ToInt32(n3width * 2),
                height = Convert.ToInt32(n3height * 2)
            };
            #endregion

            // Returned bottom row first (n3 has the largest center row), the reverse of the normal
            // order.
            var retList = new List<FOCV.Rect>();
            retList.Add(numberRect3);
            retList.Add(numberRect2);
            retList.Add(numberRect1);

            return retList;
        }
        /// <summary>
        /// Interpolates each edge from the top row toward the bottom by the fraction itself; top +
        /// f × (bottom − top) gives the same point as the normal form's bottom + (1 − f) × (top −
        /// bottom).
        /// </summary>
        private static List<FOCV.Rect> GetReverceBgRects(
            LeftRihtPos topLeftRihtPos,
            LeftRihtPos botomLeftRihtPos)
        {
            int height = botomLeftRihtPos.Row - topLeftRihtPos.Row;
            double signHeight = height / 141.0;
            #region position calculation
            //calculate position
            double st = 0.19858156028368795;
            double n1rp = 0.45390070921985815;
            double n2rp = 0.75177304964539;
            double n1yp = topLeftRihtPos.Row + st * height;
            double n2yp = topLeftRihtPos.Row + n1rp * height;
            double n3yp = topLeftRihtPos.Row + n2rp * height;


            int leftDelta = botomLeftRihtPos.Left - topLeftRihtPos.Left;
            int rightDelta = botomLeftRihtPos.Right - topLeftRihtPos.Right;

            double n1LeftX = topLeftRihtPos.Left + leftDelta * st;
            double n1RightX = topLeftRihtPos.Right + rightDelta * st;
            double n1Width = n1RightX - n1LeftX;
            double n1PixWidth = n1Width / 151.0;
            double n1n1xp = n1LeftX + 15 * n1PixWidth;
            double n1n2xp = n1LeftX + 134 * n1PixWidth;

            double n1Pwidth = 6 * n1PixWidth;
            double n1Pheight = 6 * signHeight;
            var numberRectn1n1 = new FOCV.Rect()
            {
                x = Convert.ToInt32(n1n1xp - n1Pwidth),
                y = Convert.ToInt32(n1yp - n1Pheight),
                width = Convert.ToInt32(n1Pwidth * 2),
                height = Convert.ToInt32(n1Pheight * 2)
            };
            var numberRectn1n2 = new FOCV.Rect()
            {
                x = Convert.ToInt32(n1n2xp - n1Pwidth),
                y = Convert.ToInt32(n1yp - n1Pheight),
                width = Convert.ToInt32(n1Pwidth * 2),
                height = Convert.ToInt32(n1Pheight * 2)
            };

            //2            
            double n2LeftX = topLeftRihtPos.Left + leftDelta * n1rp;
            double n2RightX = topLeftRihtPos.Right + rightDelta * n1rp;
            double n2Width = n2RightX - n2LeftX;
            double n2PixWidth = n2Width / 156.0;
            double n2n1xp = n2LeftX + 17 * n2PixWidth;
            double n2n2xp = n2LeftX + 137 * n2PixWidth;

            double n2Pwidth = 6 * n2PixWidth;
            double n2Pheight = 6 * signHeight;
            var numberRectn2n1 = new FOCV.Rect()
            {
                x = Convert.ToInt32(n2n1xp - n2Pwidth),
                y = Convert.ToInt32(n2yp - n2Pheight),
                width = Convert.ToInt32(n2Pwidth * 2),
                height = Convert.ToInt32(n2Pheight * 2)
            };
            var numberRectn2n2 = new FOCV.Rect()
            {
                x = Convert.ToInt32(n2n2xp - n2Pwidth),
                y = Convert.ToInt32(n2yp - n2Pheight),
                width = Convert.ToInt32(n2Pwidth * 2),
                height = Convert.ToInt32(n2Pheight * 2)
            };

            double n3LeftX = topLeftRihtPos.Left + leftDelta * n2rp;
            double n3RightX = topLeftRihtPos.Right + rightDelta * n2rp;
            double n3Width = n3RightX - n3LeftX;
            double n3PixWidth = n3Width / 162.0;
            double n3n1xp = n3LeftX + 20 * n3PixWidth;
            double n3n2xp = n3LeftX + 139 * n3PixWidth;

            double n3Pwidth = 6 * n3PixWidth;
            double n3Pheight = 6 * signHeight;
            var numberRectn3n1 = new FOCV.Rect()
            {
                x = Convert.ToInt32(n3n1xp - n3Pwidth),
                y = Convert.ToInt32(n3yp - n3Pheight),
                width = Convert.ToInt32(n3Pwidth * 2),
                height = Convert.ToInt32(n3Pheight * 2)
            };
            var numberRectn3n2 = new FOCV.Rect()
            {
                x = Convert.ToInt32(n3n2xp - n3Pwidth),
                y = Convert.ToInt32(n3yp - n3Pheight),
                width = Convert.ToInt32(n3Pwidth * 2),
                height = Convert.ToInt32(n3Pheight * 2)
            };
            #endregion

            // Pairs are returned bottom row first, left before right within each pair.
            var retList = new List<FOCV.Rect>();
            retList.Add(numberRectn3n1);
            retList.Add(numberRectn3n2);

            retList.Add(numberRectn2n1);
            retList.Add(numberRectn2n2);

            retList.Add(numberRectn1n1);
            retList.Add(numberRectn1n2);
            return retList;
        }
        

        /// <summary>
        /// Base size for the reverse layout; with ReverceScaleCf 3 the resize target is 312×264,
        /// and the reverse bottom band and column offsets are scaled by this factor.
        /// </summary>
        public static int ReverceSignWidth = 104;
        public static int ReverceSignHeight = 88;
        public static double ReverceScaleCf = 3;
        
        /// <summary>
        /// Searches the base-unit region at (50, 50), 13 by 34, which is pixel rows 150 to 251 at
        /// scale 3, with isReverce false.
        /// </summary>
        private static int FindNormalBottomPosition(FOCV.Mat image)
        {
            int posX = 50;
            int posY = 50;
            int width = 13;
            int height = 34;


            int startPos = FindColorChangePosition(image, posX, posY, width, height, false);
            return startPos;
        }

        /// <summary>
        /// Same search in the region at (25, 0), 13 by 29, starting at row 0, with isReverce true.
        /// </summary>
        private static int FindReverceTopPosition(FOCV.Mat image)
        {
            int posX = 25;
            int posY = 0;
            int width = 13;
            int height = 29;

            int startPos = FindColorChangePosition(image, posX, posY, width, height, true);
            return startPos;
        }

        /// <summary>
        /// Cuts out the scaled region, keeps its red channel through the filter and blurs it with a
        /// 2×2 box anchored top-left. PositionsFinder then gives the change row inside the region,
        /// and adding the scaled posY makes it a row of the whole image. The scaling uses
        /// NormalScaleCf for both callers, the reverse one included.
        /// </summary>
        private static int FindColorChangePosition(FOCV.Mat image, int posX, int posY,
            int width, int height, bool isReverce)
        {

            // This sub-mat is a view into image's pixels, so disposing it releases only its
            // header.
            var mat = new FOCV.Mat(image, new FOCV.Rect(
                GetNormalScaleValue(posX),
                GetNormalScaleValue(posY),
                GetNormalScaleValue(width),
                GetNormalScaleValue(height)));
            var filtered = F.GetFilterMat(mat, Filter.RGB_R, true);
            var bluredF = new FOCV.Mat();
            FOCV.Imgproc.blur(filtered, bluredF, new FOCV.Size(2, 2), new FOCV.Point(0, 0));
            int topM = PositionsFinder.GetColorChangePositionByRows(bluredF, isReverce);
            int realTop = GetNormalScaleValue(posY) + topM;
            mat.Dispose();
            filtered.Dispose();
            bluredF.Dispose();

            return realTop;
        }

        private static int FindReverceBottomPosition(FOCV.Mat image)
        {
            // The base-unit band (20, 55, 79, 31) becomes pixels (60, 165, 237, 93) at scale 3;
            // each of its rows is measured for left and right extent in the LAB b channel.
            var srcArea = new FOCV.Rect(20, 55, 79, 31);
            FOCV.Rect rectScaled = GetReverceScaleRect(srcArea);

           
            var detectLine = new FOCV.Mat(image, rectScaled);

            var filteredDetectLine = F.GetFilterMat(detectLine, Filter.LAB_B, false);


            var lines = new List<LeftRihtPos>();


            // Rows 3 to rows − 3 are measured, so a 93-row band gives 88 entries.
            int rowFrom = 3;
            int rowTo = detectLine.rows() - 2;

            for (int row = rowFrom; row < rowTo; row++)
            {
                var line = GetLeftRihtPosForRowWithoutFilter(filteredDetectLine, row, 0, detectLine.cols());
                lines.Add(line);
            }

            // minMax is the mean width of the widest 10% of entries (88 × 0.1 rounds to 9), and
            // the limit is 90% of it. Average throws on an empty sequence, so fewer than 6 entries
            // (count × 0.1 rounding to 0) would throw.
            double takePersent = 0.9;
            double minMax = lines.OrderByDescending(item => item.Right - item.Left)
                .ToArray().Take(Convert.ToInt32((rowTo - rowFrom) * 0.1 )).Average(item => item.Right - item.Left);
            // Mean Width of the first 9 entries over that of the last 9; below 1.8, the entry
            // three from the end is chosen without the window search.
            double fistLast =
                lines.Take(Convert.ToInt32((rowTo - rowFrom) * 0.1)).Average(item => item.Width) /
                lines.Reverse<LeftRihtPos>().Take(Convert.ToInt32((rowTo - rowFrom) * 0.1)).Average(item => item.Width);
            double foundWidthLimit = minMax * takePersent;
            int result = -1;
            if(fistLast < 1.8)
            {
                result = lines.Count - 3;
            }
            else 
                for (int row = lines.Count - 3; row >= 2; row--)
                {
                    var r2 = lines[row - 2].Right - lines[row - 2].Left;
                    var r1 = lines[row - 1].Right - lines[row - 1].Left;
                    var nL = lines[row].Right - lines[row].Left;
                    var l1 = lines[row + 1].Right - lines[row + 1].Left;
                    var l2 = lines[row + 2].Right - lines[row + 2].Left;

                    if (r2 < foundWidthLimit && r1 < foundWidthLimit && nL < foundWidthLimit
                        && l1 < foundWidthLimit && l2 < foundWidthLimit)
                    {
                        result = row;
                    }
                }
            if(result < 0)
            {
                // Fallback when nothing matched: 54% down the band, e.g. entry 48 of 88 (47.52
                // rounds to 48).
                result = Convert.ToInt32( 0.54 * lines.Count);
            }


            
            // Steps from the window's center to its first entry; an index of lines.Count − 1 or
            // more falls back to the last entry.
            result -= 2;
            LeftRihtPos leftRihtPos = lines.Count - 1 > result ? lines[result] : lines.Last();


            // Recovers the chosen entry's index, which also covers the lines.Last() fallback.
            // rowFrom and the band top are then added; e.g. index 46 gives 46 + 3 + 165 = 214.
            for (int i = 0; i < lines.Count; i++)
            {
                if (lines[i] == leftRihtPos)
                {
                    result = i;
                }
            }
            result += rowFrom;
            result += rectScaled.y;
            leftRihtPos.Row = result;
            leftRihtPos.Left += rectScaled.x;
            leftRihtPos.Right += rectScaled.x;
            

            detectLine.Dispose();
            filteredDetectLine.Dispose();
            return leftRihtPos.Row;
        }
        /// <summary>
        /// The band (31, 0, 77, 26) becomes pixels (93, 0, 231, 78); rows 5 to 75 give 71 entries,
        /// the widest 7 set minMax, and the limit is 70% of it.
        /// </summary>
        private static int FindTopPosition(FOCV.Mat image)
        {
            var srcArea = new FOCV.Rect(31, 0, 77, 26);
            FOCV.Rect rectScaled = GetNormalScaleRect(srcArea);


            var detectLine = new FOCV.Mat(image, rectScaled);

            var filteredDetectLine = F.GetFilterMat(detectLine, Filter.LAB_B, false);


            var lines = new List<LeftRihtPos>();


            int rowFrom = 5;
            int rowTo = detectLine.rows() - 2;

            for (int row = rowFrom; row < rowTo; row++)
            {
                var line = GetLeftRihtPosForRowWithoutFilter(filteredDetectLine, row, 0, detectLine.cols());
                lines.Add(line);
            }

            double takePersent = 0.7;
            double minMax = lines.OrderByDescending(item => item.Right - item.Left)
                .ToArray().Take(Convert.ToInt32((rowTo - rowFrom) * 0.1)).Average(item => item.Right - item.Left);
            double foundWidthLimit = minMax * takePersent;
            int result = -1; 
            // Scans downward; later matches overwrite result, so the largest index whose
            // five-entry window lies entirely below the limit wins.
            for (int row = 2; row < lines.Count - 2; row++)
            {
                var r2 = lines[row - 2].Right - lines[row - 2].Left;
                var r1 = lines[row - 1].Right - lines[row - 1].Left;
                var nL = lines[row].Right - lines[row].Left;
                var l1 = lines[row + 1].Right - lines[row + 1].Left;
                var l2 = lines[row + 2].Right - lines[row + 2].Left;

                if (r2 < foundWidthLimit && r1 < foundWidthLimit && nL < foundWidthLimit
                    && l1 < foundWidthLimit && l2 < foundWidthLimit)
                {
                    result = row;
                }
            }
            if(result < 0)
            {
                // Fallback: 34% down, e.g. entry 24 of 71 (24.14 rounds to 24).
                result = Convert.ToInt32(0.34 * lines.Count);
            }

            // Moves from the window's center to its last entry.
            result += 2;
            LeftRihtPos leftRihtPos = lines.Count - 1 > result ? lines[result] : lines.Last();


            for (int i = 0; i < lines.Count; i++)
            {
                if (lines[i] == leftRihtPos)
                {
                    result = i;
                }
            }
            // Same mapping as the bottom search; e.g. index 26 gives 26 + 5 + 0 = 31.
            result += rowFrom;
            result += rectScaled.y;
            leftRihtPos.Row = result;
            leftRihtPos.Left += rectScaled.x;
            leftRihtPos.Right += rectScaled.x;
            

            detectLine.Dispose();
            filteredDetectLine.Dispose();
            return leftRihtPos.Row;
        }


        


        /// <summary>
        /// Reads a 2-row strip (row − 1 and row) between startCol and endCol of an already filtered
        /// mat, so row must be at least 1 and less than the mat's row count. Left and Right come
        /// back shifted by startCol into the mat's columns, with Row set to row.
        /// </summary>
        private static LeftRihtPos GetLeftRihtPosForRowWithoutFilter(FOCV.Mat image, int row, int startCol, int endCol)
        {
            var rowStrip = new FOCV.Mat(image, new FOCV.Rect(startCol, row - 1, (endCol - startCol), 2));
            var leftRihtPos = PositionsFinder.GetLeftRihtPosForInverceRow(rowStrip);
            leftRihtPos.Row = row;
            leftRihtPos.Left += startCol;
            leftRihtPos.Right += startCol;
            rowStrip.Dispose();
            return leftRihtPos;
        }
        

        
        
        /// <summary>
        /// Runs the LAB b filter over the whole image on every call before taking the strip, so
        /// each public method filters newMat once per measured row.
        /// </summary>
        private static LeftRihtPos GetLeftRihtPosForRow(FOCV.Mat image, int row, int startCol, int endCol)
        {

            var filteredDetectLine = F.GetFilterMat(image, Filter.LAB_B, false);
            var RowRihtPos = GetLeftRihtPosForRowWithoutFilter(filteredDetectLine, row, startCol, endCol);

            filteredDetectLine.Dispose();
            return RowRihtPos;
        }

        /// <summary>
        /// Multiplies a base-unit value by NormalScaleCf and rounds to nearest, ties to even; with
        /// factor 3, integer inputs stay exact.
        /// </summary>
        private static int GetNormalScaleValue(double val)
        {
            return Convert.ToInt32(val * NormalScaleCf);
        }
        private static FOCV.Rect GetNormalScaleRect(FOCV.Rect rect)
        {
            return new FOCV.Rect(GetNormalScaleValue(rect.x), GetNormalScaleValue(rect.y),
                GetNormalScaleValue(rect.width), GetNormalScaleValue(rect.height));
        }
        /// <summary>
        /// Same as GetNormalScaleValue but with ReverceScaleCf.
        /// </summary>
        private static int GetReverceScaleValue(double val)
        {
            return Convert.ToInt32(val * ReverceScaleCf);
        }
        private static FOCV.Rect GetReverceScaleRect(FOCV.Rect rect)
        {
            return new FOCV.Rect(GetReverceScaleValue(rect.x), GetReverceScaleValue(rect.y),
                GetReverceScaleValue(rect.width), GetReverceScaleValue(rect.height));
        }
    }
}
