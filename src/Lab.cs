/// <summary>
/// Holds L, A and B values filled by RgbToLabConverter.RgbToLab.
/// </summary>
public class Lab
{
    public double L;
    public double A;
    public double B;
}
