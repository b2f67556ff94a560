/*
 * Measures where a horizontal line sits on a banknote sign image and returns that spot as a
 * fraction of a vertical band, or -1 when it can't be found. Each public method scales the image
 * to a fixed template size and takes four single-channel filtered copies. It bounds a band using
 * the red channel: the top comes from a colour change in a top strip and the bottom from the
 * darkest rows in a right-side strip. It then keeps whichever of the Cr, LAB B and YUV V channels
 * has the most contrast inside that band. The darkest run of rows in that channel gives the
 * answer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OpenCVForUnity;
using Rect = OpenCVForUnity.Rect;

namespace Assets.Scenes.SignCheck.Scripts.BanknotesCascades
{
    internal class Rub2000Scanner
    {
		/// <summary>
		/// Template size for the normal position; times NormalScaleCf it becomes 180x132 pixels.
		/// </summary>
		public static int NormalSignWidth = 60;
        public static int NormalSignHeight = 44;
        public static double NormalScaleCf = 3;

        /// <summary>
        /// In template units; scaled by 3 it is x=165, y=54, 60 rows high, the strip whose darkest
        /// rows set the band's lower bound.
        /// </summary>
        public static Rect NormalRightLineRect = new Rect
        {
            x = 55,
            y = 18,
            width = 5,
            height = 20,
        };
		
		/// <summary>
		/// Scaled by 3 it is x=84, y=0, 45 rows high, where the colour change that sets the band's
		/// upper bound is searched.
		/// </summary>
		public static Rect NormalTopRect = new Rect
        {
            x = 28,
            y = 0,
            width = 4,
            height = 15,
        };
		
		/// <summary>
		/// Template size for the bottom position; times BottomScaleCf it becomes 204x120 pixels.
		/// </summary>
		public static int BottomSignWidth= 68;
        public static int BottomSignHeight = 40;
        public static double BottomScaleCf = 3;

        /// <summary>
        /// Scaled by 3 it is x=183, y=48, 60 rows high.
        /// </summary>
        public static Rect BottomRightLineRect = new Rect
        {
            x = 61,
            y = 16,
            width = 7,
            height = 20,
		};
		
		/// <summary>
		/// Scaled by 3 it is x=81, y=0, 66 rows high.
		/// </summary>
		public static Rect BottomTopRect = new Rect
        {
            x = 27,
            y = 0,
            width = 9,
            height = 22,
		};
		
		/// <summary>
		/// Minimum ratio of brightest to darkest row mean that counts as real contrast, both for
		/// choosing a channel and inside GetVertivalExtrPosition.
		/// </summary>
		public static double PorogMinMaxDiff = 1.205;

		/// <summary>
		/// Returns the line's row divided by the band height, in [0, 1), or -1. It disposes
		/// inputMat on every path, so callers must not use it afterwards.
		/// </summary>
		public static double GetLineInNormalPosition(Mat inputMat)
        {
            Mat scaledMat = new Mat();
			Imgproc.resize(inputMat, scaledMat, new Size(Convert.ToInt32(NormalSignWidth * NormalScaleCf), Convert.ToInt32(NormalSignHeight * NormalScaleCf)));

			Mat yCrCbMat = FilterColors.GetFilterMat(scaledMat, Filter.YCrCb_Cr, false);
			Mat labMat = FilterColors.GetFilterMat(scaledMat, Filter.LAB_B, false);
			Mat yuvMat = FilterColors.GetFilterMat(scaledMat, Filter.YUV_V, false);
			
			Mat mat = FilterColors.GetFilterMat(scaledMat, Filter.RGB_R, false);
			
            // The sub-Mat shares pixels with mat, so row positions found in it are relative to the
            // rect's top.
            Mat rightLineRectMat = new Mat(mat, GetScaledRect(NormalRightLineRect, NormalScaleCf));
            int rightLineRectPosition = GetVertivalExtrPosition(rightLineRectMat, false);
			if(rightLineRectPosition < 0)
			{
				yCrCbMat.Dispose();
				labMat.Dispose();
				yuvMat.Dispose();
				scaledMat.Dispose();
				inputMat.Dispose();
				mat.Dispose();
				rightLineRectMat.Dispose();
				
				return -1;
			}
			// Converts to a scaled-image row, for example 18*3 + 10 = 64.
			int rightLinePosition = Convert.ToInt32(NormalRightLineRect.y * NormalScaleCf + rightLineRectPosition);
			
			Mat topMat = new Mat(mat, GetScaledRect(NormalTopRect, NormalScaleCf));
			int topPosition = PositionsFinder.GetColorChangePositionByRows(topMat, false);
			int normalTopPosition = Convert.ToInt32(NormalTopRect.y * NormalScaleCf + topPosition);

            // An empty or inverted band can't hold the line, and a zero height would break the
            // division below.
            if(normalTopPosition >= rightLinePosition)
			{
				yCrCbMat.Dispose();
				labMat.Dispose();
				yuvMat.Dispose();
				scaledMat.Dispose();
				inputMat.Dispose();
				mat.Dispose();
				rightLineRectMat.Dispose();
				topMat.Dispose();
				
				return -1;
			}
			
			// For example, a top of 12 and a right-line row of 64 give x=81, width 24, y=12 and
			// height 52 in the scaled image.
			Rect lineRect = new Rect
			{
				x = Convert.ToInt32(27 * NormalScaleCf),
				y = normalTopPosition,
				width = Convert.ToInt32(8 * NormalScaleCf),
				height = rightLinePosition - normalTopPosition
			};
			
			Mat lineYCrCbMat = new Mat(yCrCbMat, lineRect);
			Mat lineLabMat = new Mat(labMat, lineRect);
			Mat lineYuvMat = new Mat(yuvMat, lineRect);
			
			double yCrCbDif = GetMinMaxDiffrenceByRows(lineYCrCbMat);
			double lineLabDif = GetMinMaxDiffrenceByRows(lineLabMat);
			double lineYuvDif = GetMinMaxDiffrenceByRows(lineYuvMat);
			
			// When no channel reaches the threshold, no line is visible in any colour space.
			if(yCrCbDif < PorogMinMaxDiff && lineLabDif < PorogMinMaxDiff && lineYuvDif < PorogMinMaxDiff)
			{
				yCrCbMat.Dispose();
				labMat.Dispose();
				yuvMat.Dispose();
				scaledMat.Dispose();
				inputMat.Dispose();
				mat.Dispose();
				rightLineRectMat.Dispose();
				topMat.Dispose();
				lineYCrCbMat.Dispose();
				lineLabMat.Dispose();
				lineYuvMat.Dispose();
				
				return -1;
			}
			
			// Keeps the channel with the strictly largest ratio; on any tie the YUV V channel
			// wins. lineMat is one of the three sub-Mats, so it is disposed through them.
			Mat lineMat = yCrCbDif > lineLabDif && yCrCbDif > lineYuvDif ? lineYCrCbMat : (lineLabDif > yCrCbDif && lineLabDif > lineYuvDif ? lineLabMat : lineYuvMat);
			
			int lineRowPosition = GetVertivalExtrPosition(lineMat, true);
			if(lineRowPosition < 0)
			{
				yCrCbMat.Dispose();
				labMat.Dispose();
				yuvMat.Dispose();
				scaledMat.Dispose();
				inputMat.Dispose();
				mat.Dispose();
				rightLineRectMat.Dispose();
				topMat.Dispose();
				lineYCrCbMat.Dispose();
				lineLabMat.Dispose();
				lineYuvMat.Dispose();
				
				return -1;
			}
			
			// For example, row 26 in a band of height 52 gives 0.5.
			double result = Convert.ToDouble(lineRowPosition) / Convert.ToDouble(lineRect.height);
			
			yCrCbMat.Dispose();
			labMat.Dispose();
			yuvMat.Dispose();
			scaledMat.Dispose();
			inputMat.Dispose();
			mat.Dispose();
			rightLineRectMat.Dispose();
			topMat.Dispose();
			lineYCrCbMat.Dispose();
			lineLabMat.Dispose();
			lineYuvMat.Dispose();
			return result;
        }
		
		/// <summary>
		/// Same steps as GetLineInNormalPosition, using the bottom template (204x120) and a band
		/// column at x=90 with width 24.
		/// </summary>
		public static double GetLineInBottomPosition(Mat inputMat)
        {
            Mat scaledMat = new Mat();
			Imgproc.resize(inputMat, scaledMat, new Size(Convert.ToInt32(BottomSignWidth * BottomScaleCf), Convert.ToInt32(BottomSignHeight * BottomScaleCf)));

			Mat yCrCbMat = FilterColors.GetFilterMat(scaledMat, Filter.YCrCb_Cr, false);
			Mat labMat = FilterColors.GetFilterMat(scaledMat, Filter.LAB_B, false);
			Mat yuvMat = FilterColors.GetFilterMat(scaledMat, Filter.YUV_V, false);
			Mat mat = FilterColors.GetFilterMat(scaledMat, Filter.RGB_R, false);
			
            Mat rightLineRectMat = new Mat(mat, GetScaledRect(BottomRightLineRect, BottomScaleCf));
            int rightLineRectPosition = GetVertivalExtrPosition(rightLineRectMat, false);
			if(rightLineRectPosition < 0)
			{
				yCrCbMat.Dispose();
				labMat.Dispose();
				yuvMat.Dispose();
				scaledMat.Dispose();
				inputMat.Dispose();
				mat.Dispose();
				rightLineRectMat.Dispose();
				
				return -1;
			}
			int rightLinePosition = Convert.ToInt32(BottomRightLineRect.y * BottomScaleCf + rightLineRectPosition);
			
			Mat topMat = new Mat(mat, GetScaledRect(BottomTopRect, BottomScaleCf));
			int topPosition = PositionsFinder.GetColorChangePositionByRows(topMat, false);
			int normalTopPosition = Convert.ToInt32(BottomTopRect.y * BottomScaleCf + topPosition);

            if(normalTopPosition >= rightLinePosition)
			{
				yCrCbMat.Dispose();
				labMat.Dispose();
				yuvMat.Dispose();
				scaledMat.Dispose();
				inputMat.Dispose();
				mat.Dispose();
				rightLineRectMat.Dispose();
				topMat.Dispose();
				
				return -1;
			}
			
			// The band column starts 3 template units further right than in the normal layout.
			Rect lineRect = new Rect
			{
				x = Convert.ToInt32(30 * BottomScaleCf),
				y = normalTopPosition,
				width = Convert.ToInt32(8 * BottomScaleCf),
				height = rightLinePosition - normalTopPosition
			};
			
			Mat lineYCrCbMat = new Mat(yCrCbMat, lineRect);
			Mat lineLabMat = new Mat(labMat, lineRect);
			Mat lineYuvMat = new Mat(yuvMat, lineRect);
			
			double yCrCbDif = GetMinMaxDiffrenceByRows(lineYCrCbMat);
			double lineLabDif = GetMinMaxDiffrenceByRows(lineLabMat);
			double lineYuvDif = GetMinMaxDiffrenceByRows(lineYuvMat);
			
			if(yCrCbDif < PorogMinMaxDiff && lineLabDif < PorogMinMaxDiff && lineYuvDif < PorogMinMaxDiff)
			{
				yCrCbMat.Dispose();
				labMat.Dispose();
				yuvMat.Dispose();
				scaledMat.Dispose();
				inputMat.Dispose();
				mat.Dispose();
				rightLineRectMat.Dispose();
				topMat.Dispose();
				lineYCrCbMat.Dispose();
				lineLabMat.Dispose();
				lineYuvMat.Dispose();
				
				return -1;
			}
			
			Mat lineMat = yCrCbDif > lineLabDif && yCrCbDif > lineYuvDif ? lineYCrCbMat : (lineLabDif > yCrCbDif && lineLabDif > lineYuvDif ? lineLabMat : lineYuvMat);
			
			int lineRowPosition = GetVertivalExtrPosition(lineMat, true);
			if(lineRowPosition < 0)
			{
				yCrCbMat.Dispose();
				labMat.Dispose();
				yuvMat.Dispose();
				scaledMat.Dispose();
				inputMat.Dispose();
				mat.Dispose();
				rightLineRectMat.Dispose();
				topMat.Dispose();
				lineYCrCbMat.Dispose();
				lineLabMat.Dispose();
				lineYuvMat.Dispose();
				
				return -1;
			}
			
			double result = Convert.ToDouble(lineRowPosition) / Convert.ToDouble(lineRect.height);
			
			yCrCbMat.Dispose();
			labMat.Dispose();
			yuvMat.Dispose();
			scaledMat.Dispose();
			inputMat.Dispose();
			mat.Dispose();
			rightLineRectMat.Dispose();
			topMat.Dispose();
			lineYCrCbMat.Dispose();
			lineLabMat.Dispose();
			lineYuvMat.Dispose();
			return result;
        }
		
		/// <summary>
		/// Each field is scaled and rounded on its own; Convert.ToInt32 rounds halves to even.
		/// </summary>
		private static Rect GetScaledRect(Rect rect, double scaledCf){
			return new Rect(Convert.ToInt32(rect.x * scaledCf), Convert.ToInt32(rect.y * scaledCf), Convert.ToInt32(rect.width * scaledCf), Convert.ToInt32(rect.height * scaledCf));
		}
		
		/// <summary>
		/// Averages each row across all columns of channel 0, then returns the largest row mean
		/// divided by the smallest. An empty Mat makes Min throw.
		/// </summary>
		private static double GetMinMaxDiffrenceByRows(Mat mat){
			List<double> linesDif = new List<double>();
				
			for (int r = 0; r < mat.rows(); r++)
            {
                double summ = 0;
                for (int c = 0; c < mat.cols(); c++)
                {
                    double value = mat.get(r, c)[0];
                    summ += value;
                }
				
				summ = summ / Convert.ToDouble(mat.cols());
				
                linesDif.Add(summ);
            }
			
			double minimum = linesDif.Min();
			double maximum = linesDif.Max();
			double result = maximum / minimum;
			
			return result;	
		}
		
		/// <summary>
		/// Finds the middle row of the longest run of consecutive dark rows. Dark means a row mean
		/// below the minimum plus 15% of the range. Returns -1 when the max/min ratio is under
		/// PorogMinMaxDiff.
		/// </summary>
		private static int GetVertivalExtrPosition(Mat mat, bool showDebug){
			List<double> linesDif = new List<double>();
				
			for (int r = 0; r < mat.rows(); r++)
            {
                double summ = 0;
                for (int c = 0; c < mat.cols(); c++)
                {
                    double value = mat.get(r, c)[0];
                    summ += value;
                }
				
				summ = summ / Convert.ToDouble(mat.cols());
				
                linesDif.Add(summ);
            }
			
			double minimum = linesDif.Min();
			double maximum = linesDif.Max();
			double result = maximum / minimum;
			
			if(result < PorogMinMaxDiff)
			{
				return -1;
			}

			// For row means [100, 40, 42, 100, 45, 100], min 40 and max 100 give a cutoff of 49,
			// which marks rows 1, 2 and 4.
			double minimumPlusPart = minimum + (maximum - minimum) * 0.15;
			
			List<int> linesWithColors = new List<int>();
			for (int index = 0; index < linesDif.Count; index++)
			{
				double indexDif = linesDif[index];
				
				if (indexDif < minimumPlusPart)
				{
					linesWithColors.Add(index);
				}
			}
			
			List<int> lastEqualLines = new List<int>();
			List<int> currentEqualLines = new List<int>();
			
			// Builds runs of consecutive indices and remembers the longest; a run only replaces
			// the stored one when it is strictly longer, so the earlier run wins ties.
			foreach (int indexWithColor in linesWithColors)
			{
				if (currentEqualLines.Count == 0 || currentEqualLines.Last() == indexWithColor - 1)
				{
					currentEqualLines.Add(indexWithColor);
				}
				else
				{
					if (lastEqualLines.Count < currentEqualLines.Count)
					{
						lastEqualLines = currentEqualLines;
					}
					
					currentEqualLines = new List<int> { indexWithColor };
				}
			}
			
			// The last run is never compared inside the loop, so it is checked here.
			if (lastEqualLines.Count < currentEqualLines.Count)
			{
				lastEqualLines = currentEqualLines;
			}
			
			if(lastEqualLines.Count == 0)
			{
				return -1;
			}
			
			// The run [1, 2] averages to 1.5, which rounds half-to-even to 2.
			int position = Convert.ToInt32(Convert.ToDouble(lastEqualLines.Sum()) / Convert.ToDouble(lastEqualLines.Count()));
			
			return position;
		}
    }
}
