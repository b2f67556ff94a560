// Writes the files Cascades200's CascadePaths name (src/Assets/StreamingAssets/HogCascades/200/), the
// "SVM" weights SignCheck.InitHogCascade reads: space-separated, HOG descriptor size + 1, the last the
// bias. No cascade trained on the real note can be had: each file is a HOG template of the drawn sign
// (example/SignCheck200Frames.cs) as HogRunnable sees a frame (field 1 px short of the right and bottom
// edges, scaled by the cascade's Scale, gray), with the cascade's own HOG parameters. The weights are
// the template's descriptor less its mean, scaled so that the template scores 2 and a blank window -2,
// the cascade's Hit of 0 halfway. It finds the drawn sign, not a real note.
// Run from the repository root: dotnet run --project tools/HogTemplate200
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Assets.Scenes.SignCheck.Scripts.BanknotesCascades;
using Example;
using OpenCvSharp;

static Size ToCv(OpenCVForUnity.Size size) => new Size(size.width, size.height);

foreach (var cascade in Cascades200.Get200HogCascades().HogCascades)
{
    var origin = new Point(528, 288);
    using var frame = SignCheck200Frames.DrawFrame(cascade.IsReverseCascade, SignCheck200Frames.NormalNumbers, origin, null);
    using var field = new Mat(frame, new Rect(0, 0, frame.Cols - 1, frame.Rows - 1));
    using var scaled = new Mat();
    Cv2.Resize(field, scaled, new Size(0, 0), cascade.Scale, cascade.Scale, InterpolationFlags.Linear);
    using var gray = new Mat();
    Cv2.CvtColor(scaled, gray, ColorConversionCodes.BGR2GRAY);

    using var hog = new HOGDescriptor(ToCv(cascade.WinSize), ToCv(cascade.BlockSize), ToCv(cascade.BlockStride),
        ToCv(cascade.CellSize), cascade.Nbins, gammaCorrection: false);
    var location = new Point(origin.X * cascade.Scale, origin.Y * cascade.Scale);
    var descriptor = hog.Compute(gray, ToCv(cascade.CellSize), new Size(0, 0), new[] { location });
    var mean = descriptor.Average(v => (double) v);
    var norm2 = descriptor.Sum(v => (v - mean) * (v - mean));
    var weights = descriptor.Select(v => (v - mean) * 4 / norm2).Append(-2.0);

    var path = Path.Combine("src", "Assets", "StreamingAssets", cascade.CascadePath);
    Directory.CreateDirectory(Path.GetDirectoryName(path));
    File.WriteAllText(path, string.Join(" ", weights.Select(w => w.ToString("G5", CultureInfo.InvariantCulture))));
    Console.WriteLine(path + ": " + descriptor.Length + " + 1 weights");
}
