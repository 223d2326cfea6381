namespace LumosLIB.Tools
{
    /// <summary>
    /// HSV-values: Hue in degree (0..360), Saturation and Value as fractions (0..1)
    /// </summary>
    public class HSV
    {
        public double H { get; set; }
        public double S { get; set; }
        public double V { get; set; }

        public HSV()
        { }

        public HSV(double h, double s, double v)
        {
            H = h;
            S = s;
            V = v;
        }
    }
}
