/*
 * Decides whether a sign passes by comparing the average colors that two HOG cascades,
 * NormalCascade and ReverceCascade, keep for three regions with indexes 0 to 2. Each color is read
 * under its own mutex, put into a one-pixel OpenCV Mat, converted to HSV and reduced to saturation
 * or hue. GetSignCheckResult first requires enough saturation spread among the three regions of
 * each cascade, and only then compares hue region by region between the two cascades. GetTextLog
 * computes the same figures but returns them as a log line instead of a verdict.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OpenCVForUnity;

namespace Assets.Scenes.SignCheck.Scripts.Cascades
{
    public class AveredgeColorChangesCascade
    {
        // pozitive changes
        public HogCascade NormalCascade;
        public HogCascade ReverceCascade;
        /// <summary>
        /// Hue gap in OpenCV's 8-bit hue units (0 to 180) that at least two of the three regions
        /// must exceed for acceptance.
        /// </summary>
        public int PositiveDiference;
        /// <summary>
        /// Hue gap that a single region must exceed to accept on its own.
        /// </summary>
        public int PositiveBigDiference;
        public int PositiveColorSaturation;

        // negative changes
        public int NormalNumbersDiference;
        /// <summary>
        /// Same minimum for the reverse cascade's three regions; failing either side gives
        /// NotAccept.
        /// </summary>
        public int ReverceNumbersDiference;

        public SignCheckResult GetSignCheckResult()
        {
            // A missing cascade entry yields a new RGB rather than null, so only a null AvColor
            // stored in an entry reaches the null check in the hue loop.
            List<RGB> normalRgb = new List<RGB>()
            {
                GetNormalRgbAvColor(0),
                GetNormalRgbAvColor(1),
                GetNormalRgbAvColor(2)
            };
            
            List<RGB> reverceRgb = new List<RGB>()
            {
                GetReverceRgbAvColor(0),
                GetReverceRgbAvColor(1),
                GetReverceRgbAvColor(2)
            };
            
            // Pairwise saturation differences 0-1, 0-2 and 1-2; Convert.ToInt32 rounds to the
            // nearest integer with halves going to even, and a null color gives -1.
            List<int> normalDiff = new List<int>()
            {
                Convert.ToInt32(GetSaturationDifrence(normalRgb[0], normalRgb[1])),
                Convert.ToInt32(GetSaturationDifrence(normalRgb[0], normalRgb[2])),
                Convert.ToInt32(GetSaturationDifrence(normalRgb[1], normalRgb[2])),
            };
            
            List<int> reverceDiff = new List<int>()
            {
                Convert.ToInt32(GetSaturationDifrence(reverceRgb[0], reverceRgb[1])),
                Convert.ToInt32(GetSaturationDifrence(reverceRgb[0], reverceRgb[2])),
                Convert.ToInt32(GetSaturationDifrence(reverceRgb[1], reverceRgb[2])),
            };

            // first check normal satutations != satutations all signs
            if (normalDiff.Max() < NormalNumbersDiference || reverceDiff.Max() < ReverceNumbersDiference)
            {
                // Example with NormalNumbersDiference 30: normal differences (12, 25, 18) have a
                // maximum of 25 < 30, so the check stops here whatever the reverse side shows.
                return SignCheckResult.NotAccept;
            }
            
            List<int> hueDeferences = new List<int>();
            for (int i = 0; i < 3; i++)
            {
                var normal = normalRgb[i];
                var reverce = reverceRgb[i];
                // Circular hue distance between the same region of both cascades, 0 to 90 for two
                // colors, or -1 when either is null.
                var hueDifrence = Convert.ToInt32(GetHueDifrence(normal, reverce));
            
                if (normal == null || reverce == null)
                {
                    // A region without an average color on either side gives NotComplete instead
                    // of a verdict.
                    return SignCheckResult.NotComplete;
                }
                
                hueDeferences.Add(hueDifrence);
            }
            
            // Example with PositiveDiference 10: hue differences (12, 5, 15) have two values above
            // 10, so the sign is accepted.
            if (hueDeferences.Where(item => item > PositiveDiference).ToList().Count >= 2)
            {
                return SignCheckResult.Accept;
            }
            // Example with PositiveBigDiference 30: (5, 40, 2) fails the two-region rule but
            // passes on the single 40.
            if (hueDeferences.Where(item => item > PositiveBigDiference).ToList().Count >= 1)
            {
                return SignCheckResult.Accept;
            }

            return SignCheckResult.NotAccept;
        }

        /// <summary>
        /// Recomputes the saturation and hue figures of GetSignCheckResult without applying any
        /// threshold, giving for example "REZ:  [norm: diffMax=25, satMax=180] [reverce:
        /// diffMax=40, satMax=200] maxHUE=15 (12;5;15)".
        /// </summary>
        public string GetTextLog()
        {
            var rez = "REZ: ";
            var logs = new[] {"0_1", "0_2", "2"};
            var maxHueDif = -1000000;
            List<RGB> normalRgb = new List<RGB>
            {
                GetNormalRgbAvColor(0),
                GetNormalRgbAvColor(1),
                GetNormalRgbAvColor(2)
            };

            List<RGB> reverceRgb = new List<RGB>
            {
                GetReverceRgbAvColor(0),
                GetReverceRgbAvColor(1),
                GetReverceRgbAvColor(2)
            };

            List<int> normalDiff = new List<int>
            {
                Convert.ToInt32(GetSaturationDifrence(normalRgb[0], normalRgb[1])),
                Convert.ToInt32(GetSaturationDifrence(normalRgb[0], normalRgb[2])),
                Convert.ToInt32(GetSaturationDifrence(normalRgb[1], normalRgb[2])),
            };
            // Absolute saturation of each region on OpenCV's 0 to 255 scale; only its maximum is
            // logged.
            List<int> normalSat = new List<int>
            {
                Convert.ToInt32(GetSaturationValue(normalRgb[0])),
                Convert.ToInt32(GetSaturationValue(normalRgb[1])),
                Convert.ToInt32(GetSaturationValue(normalRgb[2])),
            };
            rez += $" [norm: diffMax={normalDiff.Max()}, satMax={normalSat.Max()}]";

            List<int> reverceDiff = new List<int>
            {
                Convert.ToInt32(GetSaturationDifrence(reverceRgb[0], reverceRgb[1])),
                Convert.ToInt32(GetSaturationDifrence(reverceRgb[0], reverceRgb[2])),
                Convert.ToInt32(GetSaturationDifrence(reverceRgb[1], reverceRgb[2])),
            };
            List<int> reverceSat = new List<int>
            {
                Convert.ToInt32(GetSaturationValue(reverceRgb[0])),
                Convert.ToInt32(GetSaturationValue(reverceRgb[1])),
                Convert.ToInt32(GetSaturationValue(reverceRgb[2])),
            };
            rez += $" [reverce: diffMax={reverceDiff.Max()}, satMax={reverceSat.Max()}]";

            List<int> hueValues = new List<int>();
            for (int i = 0; i < 3; i++)
            {
                var normal = normalRgb[i];
                var reverce = reverceRgb[i];
                var hue = Convert.ToInt32(GetHueDifrence(normal, reverce));

                hueValues.Add(hue);
            }
            rez += $" maxHUE={hueValues.Max()} ({hueValues[0]};{hueValues[1]};{hueValues[2]})";

            return rez;
        }
        
        /// <summary>
        /// Euclidean distance of two Lab colors over L, a and b (CIE76 delta E); -1 when either
        /// color is null.
        /// </summary>
        private double GetDe(Lab c1, Lab c2)
        {
            if (c1 == null || c2 == null)
            {
                return -1;
            }
            
            double ldif = c1.L - c2.L;
            double adif = c1.A - c2.A;
            double bdif = c1.B - c2.B;
            double rez = Math.Sqrt(Math.Pow(ldif, 2) + Math.Pow(adif, 2) + Math.Pow(bdif, 2));

            return rez;
        }

        /// <summary>
        /// Builds a one-pixel 8-bit Mat from R, G, B in the channel order COLOR_RGB2HSV expects,
        /// converts it and returns channel 1, the saturation from 0 to 255. Both Mats are disposed
        /// to free their native memory. A null color gives -1.
        /// </summary>
        public double GetSaturationValue(RGB color)
        {
            if (color == null)
            {
                return -1;
            }
            
            Mat input = new Mat(1, 1, CvType.CV_8UC3, new Scalar(color.R, color.G, color.B));
            Mat output = new Mat();
            Imgproc.cvtColor(input, output, Imgproc.COLOR_RGB2HSV);

            double[] hsv = output.get(0, 0);

            double rez = hsv[1];
            input.Dispose();
            output.Dispose();

            return rez;
        }

        /// <summary>
        /// OpenCV stores 8-bit hue as 0 to 180, so the distance wraps around: hues 10 and 170 give
        /// raw 160 and over 20, and the smaller value, 20, is returned.
        /// </summary>
        public double GetHueDifrence(RGB c1, RGB c2)
        {
            if (c1 == null || c2 == null)
            {
                return -1;
            }
            double c1v = GetHueValue(c1);
            double c2v = GetHueValue(c2);
            double raw = Math.Abs(c1v - c2v);
            double over = 180 - Math.Abs(c1v - c2v);
            double rez = raw < over ? raw : over;

            return rez;
        }
        
        /// <summary>
        /// Absolute gap between two saturations; for example, 200 and 50 give 150.
        /// </summary>
        public double GetSaturationDifrence(RGB c1, RGB c2)
        {
            if (c1 == null || c2 == null)
            {
                return -1;
            }
            double c1v = GetSaturationValue(c1);
            double c2v = GetSaturationValue(c2);
            var rez = Math.Abs(c1v - c2v);
            
            return rez;
        }

        /// <summary>
        /// Compares only the b channel of Lab and returns its absolute difference, or -1 for a null
        /// color.
        /// </summary>
        private double GetLabDifrence(RGB c1, RGB c2)
        {
            if (c1 == null || c2 == null)
            {
                return -1;
            }
            
            double c1v = GetLabBValue(c1);
            double c2v = GetLabBValue(c2);
            double rez = Math.Abs(c1v - c2v);

            return rez;
        }

        /// <summary>
        /// Same one-pixel conversion as GetSaturationValue, but returns channel 0, the hue halved
        /// to fit 0 to 180; the color is dereferenced without a null check.
        /// </summary>
        public static double GetHueValue(RGB color)
        {
            Mat input = new Mat(1, 1, CvType.CV_8UC3, new Scalar(color.R, color.G, color.B));
            Mat output = new Mat();
            Imgproc.cvtColor(input, output, Imgproc.COLOR_RGB2HSV);

            double[] hsv = output.get(0, 0);            

            double rez = hsv[0];
            input.Dispose();
            output.Dispose();

            return rez;
        }

        /// <summary>
        /// In 8-bit Lab, OpenCV offsets b by 128, so 128 is neutral; the offset cancels out when
        /// two values are subtracted.
        /// </summary>
        private double GetLabBValue(RGB color)
        {
            Mat input = new Mat(1, 1, CvType.CV_8UC3, new Scalar(color.R, color.G, color.B));
            Mat output = new Mat();
            Imgproc.cvtColor(input, output, Imgproc.COLOR_RGB2Lab);

            double[] lab = output.get(0, 0);

            double rez = lab[2];
            input.Dispose();
            output.Dispose();

            return rez;
        }

        public RGB GetNormalRgbAvColor(int index)
        {
            return GetRgbAvColor(NormalCascade, index);
        }
        private RGB GetReverceRgbAvColor(int index)
        {
            return GetRgbAvColor(ReverceCascade, index);
        }

        /// <summary>
        /// Returns an empty RGB when the cascade has no color list or fewer than index+1 entries,
        /// for example index 2 with two entries. Otherwise it holds that entry's AvColorMutex only
        /// while reading AvColor, so a writer taking the same mutex cannot interleave with the
        /// read.
        /// </summary>
        private RGB GetRgbAvColor(HogCascade cascade, int index)
        {
            RGB rgb = null;
            if (cascade.AveredgeColors == null || cascade.AveredgeColors.Count <= index)
            {
                return new RGB();
            }
            
            cascade.AveredgeColors[index].AvColorMutex.WaitOne();
            rgb = cascade.AveredgeColors[index].AvColor;
            cascade.AveredgeColors[index].AvColorMutex.ReleaseMutex();

            return rgb;
        }
    }
}
