using System;
using UnityEngine;

public class RgbToLabConverter : MonoBehaviour
{
    /// <summary>
    /// This constructs a new Lab color struct from the given sRGB color.
    /// </summary>
    /// <param name="inputColor">RGB color struct.</param>
    /// <returns></returns>
    public static Lab RgbToLab(Color inputColor)
    {
        return RgbToLab(new double[] { inputColor.r, inputColor.g, inputColor.b });
    }

    /// <summary>
    /// This constructs a new Lab color struct from the given sRGB color.
    /// </summary>
    /// <param name="inputColor">RGB32 color struct.</param>
    /// <returns></returns>
    public static Lab RgbToLab(Color32 inputColor)
    {
        return RgbToLab(new double[] { inputColor.r / 255d, inputColor.g / 255d, inputColor.b / 255d });
    }

    /// <summary>
    /// This constructs a new Lab color struct from the given sRGB color.
    /// </summary>
    /// <param name="inputColor">RGB color array.</param>
    /// <returns></returns>
    public static Lab RgbToLab(byte[] inputColor)
    {
        return RgbToLab(new double[] { inputColor[0] / 255d, inputColor[1] / 255d, inputColor[2] / 255d });
    }

    /// <summary>
    /// This constructs a new Lab color struct from the given sRGB color.
    /// </summary>
    /// <param name="inputColor">RGB struct.</param>
    /// <returns></returns>
    internal static Lab RgbToLab(RGB rgbColor)
    {
        if (rgbColor == null)
            return null;
        return RgbToLab(new double[] { rgbColor.R / 255d, rgbColor.G / 255d, rgbColor.B / 255d });
    }

    /// <summary>
    /// This constructs a new Lab color struct from the given sRGB [0, 1] color.
    /// </summary>
    /// <param name="inputColor">RGB color array.</param>
    /// <returns></returns>
    public static Lab RgbToLab(double[] inputColor)
    {
        double[] temp = new double[3];

        for (int i = 0; i < 3; i++)
        {
            temp[i] = RgbAdjustment(inputColor[i]);
        }

        double[] xyz = new double[3];

        // temp is on a 0..100 scale, so XYZ is normalised against white-point values that are also
        // near 100.
        xyz[0] = Math.Round(temp[0] * 0.4124 + temp[1] * 0.3576 + temp[2] * 0.1805, 4);
        xyz[1] = Math.Round(temp[0] * 0.2126 + temp[1] * 0.7152 + temp[2] * 0.0722, 4);
        xyz[2] = Math.Round(temp[0] * 0.0193 + temp[1] * 0.1192 + temp[2] * 0.9505, 4);

        xyz[0] = XyzAdjustment(xyz[0], 95.047);
        xyz[1] = XyzAdjustment(xyz[1], 100.0);
        xyz[2] = XyzAdjustment(xyz[2], 108.883);

        double l = (116.0 * xyz[1]) - 16.0;
        double a = 500.0 * (xyz[0] - xyz[1]);
        double b = 200.0 * (xyz[1] - xyz[2]);

        return new Lab()
        {
            L = l,
            A = a,
            B = b,
        };
    }

    private static double RgbAdjustment(double value)
    {
        // sRGB gamma expansion for input in 0..1, linear below 0.04045.
        value = (value > 0.04045) ? Math.Pow((value + 0.055) / 1.055, 2.4) : (value / 12.92);
        return value * 100d;
    }

    private static double XyzAdjustment(double value, double coefficient)
    {
        value = (value / coefficient);
        // Cube root above 0.008856; below it a linear segment keeps the Lab curve continuous.
        return (value > 0.008856) ? Math.Pow(value, (1d / 3d)) : (7.787 * value + 16.0 / 116.0);
    }
}
