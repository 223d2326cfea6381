namespace LumosLIB.Kernel.Color
{
  /// <summary>
  /// Values of a CHQI triangle that stay the same for every point tested against it: the sides
  /// from the first corner, their dot products, the barycentric scale and the size measure.
  /// </summary>
  struct STCache
  {
    public double sideCx, sideCy, sideBx, sideBy;
    public double dotBB, dotCB, dotCC;
    public double scale;
    public double perim;
  }
}
