// Writes src/Assets/StreamingAssets/HogCascades/2000/front.txt and angle.txt, the "SVM" weights
// SignCheck.InitHogCascade reads (space-separated, HOG descriptor size + 1, the last the bias).
// No cascade trained on the real note can be had: each file is a HOG template of the drawn sign
// (example/SignCheck2000Frames.cs): the mean descriptor of the window drawn at 1 px a sign unit,
// shifted by up to 1.5 units, less its own mean. The bias puts the threshold (HogCascade.Hit 0)
// 40% of the way from the best-scoring window of a drawn frame without the sign, searched as
// HogRunnable searches (Scale 0.35, HogScale 1.07, gray), to the template's own score.
// It finds the drawn sign, not a real note.
// Run from the repository root: dotnet run --project tools/HogTemplate2000
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Example;
using OpenCvSharp;

const double scale = 0.35;
const double hogScale = 1.07;
foreach (var isAngle in new[] { false, true })
{
    using var hog = new HOGDescriptor(SignCheck2000Frames.WindowSize(isAngle), new Size(8, 8), new Size(4, 4),
        new Size(8, 8), 9, gammaCorrection: false);
    var shifts = new[] { -1.5, 0, 1.5 };
    var sum = new double[hog.GetDescriptorSize()];
    foreach (var dx in shifts)
    {
        foreach (var dy in shifts)
        {
            using var window = SignCheck2000Frames.DrawWindow(isAngle, 0.5, dx, dy);
            using var gray = window.CvtColor(ColorConversionCodes.BGR2GRAY);
            var descriptor = hog.Compute(gray);
            for (var i = 0; i < sum.Length; i++)
            {
                sum[i] += descriptor[i] / (shifts.Length * shifts.Length);
            }
        }
    }

    var mean = sum.Average();
    var weights = sum.Select(v => v - mean).ToList();
    var self = weights.Zip(sum, (w, v) => w * v).Sum();

    using var frame = SignCheck2000Frames.DrawFrame(isAngle, 0.5, 0, false);
    using var field = new Mat(frame, new Rect(0, 0, frame.Cols - 1, frame.Rows - 1));
    using var small = field.Resize(new Size(0, 0), scale, scale);
    using var smallGray = small.CvtColor(ColorConversionCodes.BGR2GRAY);
    hog.SetSVMDetector(weights.Select(w => (float) w).Append(0f).ToArray());
    hog.DetectMultiScale(smallGray, out double[] scores, -1000, new Size(), new Size(), hogScale, 0);
    var background = scores.Max();
    var bias = -(background + 0.4 * (self - background));
    weights.Add(bias);

    var path = Path.Combine("src", "Assets", "StreamingAssets", "HogCascades", "2000", isAngle ? "angle.txt" : "front.txt");
    Directory.CreateDirectory(Path.GetDirectoryName(path));
    File.WriteAllText(path, string.Join(" ", weights.Select(w => w.ToString("G5", CultureInfo.InvariantCulture))));
    Console.WriteLine($"{path}: {sum.Length} + 1 weights, template {self:F1}, background {background:F1}, bias {bias:F1}");
}
