/// <summary>
/// A mutable color triple; Copy returns a separate instance with equal values.
/// </summary>
public class RGB
{
    public double R;
    public double G;
    public double B;

    internal RGB Copy()
    {
        return new RGB
        {
            R = this.R,
            G = this.G,
            B = this.B,
        };

    }
}
