using org.symefen.lumos.Kernel.PropertyType;

using System;
using System.Drawing;

namespace LumosLIB.Tools
{
  /// <summary>
  /// Hilfsfunktionen für Goboaufgaben
  /// </summary>
  public static class GoboTools
  {
    private static readonly Color[] GOBO_COLORS = new Color[] { Color.Black, Color.Red, Color.Green, Color.Blue, Color.Orange, Color.Purple };

    /// <summary>
    /// Erzeugt ein Bild dass die Gobonr: index zeichnet.
    /// </summary>
    /// <param name="index">Der Index des Gobos nur positiv</param>
    /// <param name="width">Breite des Gobos</param>
    /// <param name="height">Höhe des Gobos</param>
    /// <returns></returns>
    public static Image Number2Gobo(int index, int width, int height)
    {
      return Number2Gobo(index, width, height, Color.Black);
    }

    /// <summary>
    /// Erzeugt ein Bild dass die Gobonr: index zeichnet.
    /// </summary>
    /// <param name="index">Der Index des Gobos nur positiv</param>
    /// <param name="wheelindex">Der Index des Rades in 6er Schritten fängt bei 0 an</param>
    /// <param name="width">Breite des Gobos</param>
    /// <param name="height">Höhe des Gobos</param>
    /// <returns></returns>
    public static Image Number2Gobo(int index, int wheelindex, int width, int height)
    {
      if (wheelindex < 0)
        throw new ArgumentOutOfRangeException(nameof(wheelindex));
      // Wheels cycle through six colours. For example, wheel 7 uses Red, the same as wheel 1.
      var color = GOBO_COLORS[wheelindex % GOBO_COLORS.Length];
      return Number2Gobo(index, width, height, color);
    }

    /// <summary>
    /// Erzeugt ein Bild dass die Gobonr: index zeichnet.
    /// </summary>
    /// <param name="index">Der Index des Gobos nur positiv</param>
    /// <param name="width">Breite des Gobos</param>
    /// <param name="height">Höhe des Gobos</param>
    /// <param name="numberColor">Farbe der Nummer</param>
    /// <returns></returns>
    public static Image Number2Gobo(int index, int width, int height, Color numberColor)
    {
      if (index < 0)
        throw new ArgumentOutOfRangeException(nameof(index));
      // Widths or heights below 16 px are rejected.
      if (width < 16)
        throw new ArgumentOutOfRangeException(nameof(width));
      if (height < 16)
        throw new ArgumentOutOfRangeException(nameof(height));
      // The caller owns the returned Bitmap and must dispose it.
      Bitmap image = new Bitmap(width, height);
      var t = index.ToString();
      // Font size is 40% of the height, so the number scales with the image.
      float sz = (height * 0.4f);
      using (Graphics graph = Graphics.FromImage(image))
      {
        using (Brush background = new SolidBrush(Color.White))
        {
          using (Brush brush = new SolidBrush(numberColor))
          {
            using (Font font = new Font("Arial Black", sz))
            {
              SizeF size = graph.MeasureString(t, font);
              // The corners stay black and a white disc fills the rest. The extra pixel on each
              // side makes the disc reach the edges.
              graph.Clear(Color.Black);
              graph.FillEllipse(background, -1, -1, width + 1, height + 1);
              // The text is centred using its measured size.
              graph.DrawString(t, font, brush, new RectangleF()
              {
                Size = size,
                X = (width - size.Width) / 2.0f,
                Y = (height - size.Height) / 2.0f
              });
            }
          }
        }
      }
      return image;
    }

    /// <summary>
    /// Accepts a LumosGobo as it is or converts a Gobo. Anything else, including null, throws or
    /// returns null depending on throwOnConversionError.
    /// </summary>
    public static LumosGobo ToLumosGobo(IEnumObject value, Boolean throwOnConversionError = true)
    {
      if (value is LumosGobo)
        return (LumosGobo)value;
      else if (value is Gobo)
        return (LumosGobo)(value as Gobo);
      if (throwOnConversionError)
        throw new InvalidCastException();
      return null;
    }

    public static Boolean TryToGobo(object o, out Gobo g)
    {
      g = null;
      if (o is IEnumObject)
      {
        // Conversion runs without throwing, so a failed conversion only returns false.
        g = ToGobo((IEnumObject)o, false);
        return (g != null);
      }
      return false;
    }

    public static Gobo ToGobo(IEnumObject value, Boolean throwOnConversionError = true)
    {
      if (value is Gobo)
        return (Gobo)value;
      else if (value is LumosGobo)
      {
        LumosGobo g = (LumosGobo)value;
        // A LumosGobo that holds only the generic wheel gobo returns that gobo. Otherwise it
        // returns MinValue, or Gobo.Open when MinValue is null.
        if (g.HasOnlyGenericGobowheelGobo)
          return g.GenericGobowheelGobo;
        return g.MinValue ?? Gobo.Open;
      }
      if (throwOnConversionError)
        throw new InvalidCastException();
      return null;
    }

    public static Boolean TryConvertToLumosGobo(Object o, out LumosGobo g)
    {
      if (o is LumosGobo)
      {
        g = (LumosGobo)o;
        return true;
      }
      else if (o is Gobo)
      {
        g = (LumosGobo)(Gobo)o;
        return true;
      }
      g = null;
      return false;
    }
  }
}
