using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace LumosLIB.Kernel.Color
{
  /// <summary>
  /// Defines a color space based on a Hue/Quality/Intensity model.
  /// </summary>
  [DebuggerDisplay("{m_name} ({m_hue}/{m_quality}/{m_intensity})")]
  public class CHQIColor
  {
    /// <summary>
    /// lists color components and additional features of a LED element.
    /// </summary>
    [Flags]
    public enum Components : int
    {
      Black 		= 0,	// no component
      Red 			= 0x0001, Green = 0x0002, Blue = 0x0004,
      Amber			= 0x0008, Orange= 0x0010, Lime = 0x0020, Azure = 0x0040, Indigo = 0x0080,
      Cyan			= 0x0100, Yellow= 0x0200, Magenta = 0x0400,
      UV 				= 0x0800,
      White			= 0x1000, WarmWhite = 0x2000, ColdWhite = 0x4000,
      Reserved	= 0x8000,
      RedLED		= 0x10000, GreenLED = 0x20000, BlueLED = 0x40000, CyanLED = 0x80000,
      Userrange	= 0x100000,

      _RGBideal = Red|Green|Blue,
      _RGB 		= RedLED|GreenLED|BlueLED,
      _RGBW 		= _RGB|White,
      _RGBWideal	= _RGBideal|White,
      _RGBA 		= _RGB|Amber,
      _RGBAW 		= _RGBA|White,
      _RGBWAV		= _RGB|WarmWhite|Amber|UV,
      _CMY 		= Cyan|Yellow|Magenta,
      _ETCX7		= RedLED|Orange|Lime|GreenLED|CyanLED|Azure|Indigo,
    };

    /// <summary>
    /// Lists conversion types. They determine what is done to a color value when ARGB values are
    /// calculated.
    /// </summary>
    [Flags]
    public enum Conversion : int
    {
      NormalizedQuality = 0x1,
      MaximizedIntensity = 0x2,
      OverexposeToWhite = 0x4,
      MaximizeSpectrality = 0x8,
      NormAlphaQuality = 0x1001,
      ColorPlane = 0x100B
    };

    /// <summary>
    /// Lookup table for the DeBruijn-based bit index calculation.
    /// </summary>
    protected static readonly int[] _deBruijnSequence32 = new int[]{
        0, 1, 28, 2, 29, 14, 24, 3, 30, 22, 20, 15, 25, 17, 4, 8,
        31, 27, 13, 23, 21, 19, 16, 7, 26, 12, 18, 6, 11, 5, 10, 9};

    /// <summary>
    /// There is no color with all components deasserted, so use this to return an error.
    /// </summary>
    public const uint CLR_NONE = 0;

    /// <summary>
    /// sin(60°), used for the triangular color plane.
    /// </summary>
    public const double SIN60 = 0.8660254037844386;

    /// <summary>
    /// Twice sin(60°).
    /// </summary>
    public const double SIN60X2 = 1.7320508075688772;

    /// <summary>
    /// A number of colors are defined already. This is the dictionary to store them.
    /// </summary>
    protected static Dictionary<CHQIColor.Components, CHQIColor> s_Colors = new Dictionary<Components, CHQIColor>();

    /// <summary>
    /// Helper function to use DeBruijn sequences to determine the log2-equivalent of an integer.
    /// </summary>
    /// <see cref="http://stackoverflow.com/questions/439557/what-is-the-ior-for-in-java"/>
    /// <param name="val"></param>
    /// <returns></returns>
    public static int getBit(uint val)
    {
      // Values with more than one bit set return -1; zero passes this test and maps to index 0,
      // the same as 1.
      if (((val & (val - 1)) != 0))
        return -1;
      // Multiplying a single set bit by the de Bruijn constant puts a unique 5-bit pattern in the
      // top bits; e.g. 8 gives table entry 3.
      return _deBruijnSequence32[(int)((val * 0x077CB531U) >> 27)];
    }

    /// <summary>
    /// Internal function to define a basic static color.
    /// </summary>
    /// <param name="comp"></param>
    /// <param name="h"></param>
    /// <param name="q"></param>
    /// <param name="i"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    public static bool defStaticColor(Components comp, double h, double q, double i, String name = null)
    {
      // Only single-bit components, or Black, can become static colors; combined masks such as
      // _RGB are rejected here.
      int bit = getBit((uint)comp);
      if (bit < 0) // is < 0 when comp had more than 1 bit.
        return false;
      // Dictionary.Add throws when the same component is defined twice, so each component may
      // appear only once in the static setup.
      s_Colors.Add(comp, new CHQIColor(h, q, i, name, true));
      return true;
    }

    /// <summary>
    ///  External interface to lookup static colors that are defined for basic colors and simple
    ///  LED elements.
    /// </summary>
    /// <param name="comp"></param>
    /// <returns></returns>
    public static CHQIColor staticColor(Components comp)
    {
      CHQIColor tmp;
      // Returns null for combined masks or undefined components, because TryGetValue leaves tmp at
      // its default.
      s_Colors.TryGetValue(comp, out tmp);
      return tmp;
    }

    /// <summary>
    /// Before using color space, we need to create a set of basic colors.
    /// </summary>
    static CHQIColor()
    {
      defStaticColor(Components.Red, 0, 1, 1, "red");
      defStaticColor(Components.Yellow, 60, 1, 1, "yellow");
      defStaticColor(Components.Green, 120, 1, 1, "green");
      defStaticColor(Components.Cyan, 180, 1, 1, "cyan");
      // Blue is registered under the name "indigo", so Indigo and Blue share a name in the table.
      defStaticColor(Components.Blue, 240, 1, 1, "indigo");
      defStaticColor(Components.Magenta, 300, 1, 1, "magenta");

      defStaticColor(Components.Black, 0, 0, 0, "black");
      defStaticColor(Components.Amber, 45, 1, 1, "amber");
      defStaticColor(Components.Orange, 28.8, 0.99, 1, "orange");
      defStaticColor(Components.Lime, 80, 0.95, 1, "lime");
      defStaticColor(Components.Azure, 220, 1, 1, "azure");
      defStaticColor(Components.Indigo, 251.9, 0.90, 1, "indigo");
      defStaticColor(Components.UV, 260, 1, 0.40, "uv");
      // The white entries use intensity 1.887 instead of 1; the scale is relative to the nominal
      // LED power.
      defStaticColor(Components.White, 0, 0, 1.887, "white");
      defStaticColor(Components.WarmWhite, 60, 0.05, 1.887, "warm white");
      defStaticColor(Components.ColdWhite, 220, 0.027, 1.887, "cold white");

      defStaticColor(Components.RedLED, 5.2, 0.99, 1, "redLED");
      defStaticColor(Components.GreenLED, 125.5, 0.98, 1, "greenLED");
      defStaticColor(Components.BlueLED, 239.9, 0.90, 1, "blueLED");
      defStaticColor(Components.CyanLED, 163.6, 1, 1, "cyanLED");
    }

    private double m_hue = 0;				// this color with max intensity 1.0
    /// <summary>
    /// The hue angle of the color, in degrees 0..360.
    /// </summary>
    public double Hue{get{return m_hue;}}

    private double m_quality = 0;		// 1.0 = spectral, 0.0 = white
    /// <summary>
    /// The quality of the color, which can be thought of its distance to the neutral color.
    /// </summary>
    public double Quality { get { return m_quality; } }

    private double m_intensity = 0;// intensity factor
    /// <summary>
    /// The radiated power of the respective LED element, where one means the nominal power output.
    /// This value is not a property of the elements's color directly.
    /// </summary>
    public double Intensity { get { return m_intensity; } set { m_intensity = value; } }

    private double m_radian = 0; /// var for phase
    /// <summary>
    /// The absolute orientation angle on the spectral hue plane, stored in einheits of radians
    /// rather than degrees of 0-360 in the Hue member. Thus this number may be outside this
    /// @c [0]..[2*PI] range. For degrees, use the Hue property directly.
    /// </summary>
    public double Radian{get{return m_radian;}}

    private double m_x = 0;		/// var planar cartesian coords
    /// <summary>
    /// The X component of a cartesian on the color plane, where the plane is triangular-shaped
    /// such that another component shall be at (-sqrt3/2, -1/2)
    /// </summary>
    public double X { get { return m_x; } }
    private double m_y = 0;
    /// <summary>
    /// The Y component of a cartesian on the color plane, where the plane is triangular-shaped
    /// such that another component shall be at (-sqrt3/2, -1/2)
    /// </summary>
    public double Y { get { return m_y; } }

    /// <summary>
    /// The name of the color space. This is a very basic member. Maybe it should be moved somewhere else.
    /// </summary>
    private String m_name = "";

    /// <summary>
    /// Defines if the color is final, ie can be changed after the initial setup () - or not.
    /// </summary>
    protected bool m_final = false;

    /// <summary>
    /// Constructor of a new color. It has a name, and has some default values.
    /// </summary>
    /// <param name="h">The hue of the color, in degrees 0..360 (360==first value)</param>
    /// <param name="q">The quality of the color, which is the saturaturation.</param>
    /// <param name="i">The radiance - the nominal power of the LED.</param>
    /// <param name="name">The name of the color.</param>
    public CHQIColor(double h = 0, double q = 0, double i = 0, string name = "", bool final = false)
    {
      // The name and values are set before m_final is assigned, because setHQI ignores calls on
      // final colors.
      m_name = name;
      setHQI(h, q, i);
      m_final = final;
    }

    /// <summary>
    /// Copy constructor, in case we didn't already have the member-based one.
    /// </summary>
    /// <param name="other"></param>
    public CHQIColor(CHQIColor other)
    {
      // m_final is not copied, so a copy of a static color is always editable.
      m_name = other.m_name;
      m_hue = other.m_hue;
      m_quality = other.m_quality;
      m_intensity = other.m_intensity;
      m_radian = other.m_radian;
      m_x = other.m_x;
      m_y = other.m_y;
    }

    /// <summary>
    /// Unsets color components to zero.
    /// </summary>
    public void clear()
    {
      if (m_final)
        return;
      m_hue = 0;
      m_quality = 0;
      m_intensity = 0;
      m_radian = 0;
      m_x = 0; m_y = 0;
    }

    /// <summary>
    /// Updates all color values in terms of Hue/Quality/Intensity.
    /// </summary>
    /// <param name="h"></param>
    /// <param name="q"></param>
    /// <param name="i"></param>
    public void setHQI(double h, double q, double i = -1)
    {
      if (m_final)
        return;
      // The plane coordinates are recomputed only when hue or quality change, and an unchanged
      // intensity is left alone.
      if (!h.Equals(m_hue) || !q.Equals(m_quality))
      {
        m_hue = h;
        m_quality = q;
        // Hue runs in the opposite direction to the radian angle and is offset by 120 degrees, so
        // hue 120 (green) maps to radian 0, the +Y axis, and hue 0 (red) maps to 2π/3.
        m_radian = 120.0 - h;
        if (m_radian < 0)
          m_radian += 360;
        m_radian *= (Math.PI / 180.0);
        _updXY();
      }
      // -1 is the marker for "keep the current intensity", so an intensity of -1 cannot be set
      // through this method.
      if (!i.Equals(-1))
        m_intensity = i;
    }

    /// <summary>
    /// Artithmetic add operator, returns the sum of two colors where Intensity is summed too.
    /// </summary>
    /// <param name="a">Summand 1</param>
    /// <param name="b">Summand 2</param>
    /// <returns></returns>
    public static CHQIColor operator +(CHQIColor a, CHQIColor b)
    {
      CHQIColor ret = new CHQIColor(a);
      // A zero-intensity summand leaves the copy of a unchanged, including a's hue and quality.
      if (b.m_intensity.Equals(0))
        return ret;

      ret.m_intensity = a.m_intensity + b.m_intensity;
      if (ret.m_intensity.Equals(0))
      {
        ret.m_x = 0;
        ret.m_y = 0;
      }
      else
      {
        // The plane position is the intensity-weighted mean; e.g. equal intensities at x=1 and x=0
        // give x=0.5 with intensity 2.
        ret.m_x = (a.m_x * a.m_intensity + b.m_x * b.m_intensity) / ret.m_intensity;
        ret.m_y = (a.m_y * a.m_intensity + b.m_y * b.m_intensity) / ret.m_intensity;
      }
      ret._updHQ();
      return ret;
    }

    /// <summary>
    /// Artithmetic substraction operator, returns the difference of two colors where Intensity is determined in the same way.
    /// </summary>
    /// <param name="a">Minuend</param>
    /// <param name="b">Subtrahend</param>
    /// <returns></returns>
    public static CHQIColor operator -(CHQIColor a, CHQIColor b)
    {
      CHQIColor ret = new CHQIColor(a);
      if (b.m_intensity.Equals(0))
        return ret;

      ret.m_intensity = a.m_intensity - b.m_intensity;
      if (ret.m_intensity.Equals(0))
      {
        ret.m_x = 0;
        ret.m_y = 0;
      }
      else
      {
        // Subtracting gives a weighted extrapolation, which can land outside the unit circle or
        // flip sign when b is the brighter one.
        ret.m_x = (a.m_x * a.m_intensity - b.m_x * b.m_intensity) / ret.m_intensity;
        ret.m_y = (a.m_y * a.m_intensity - b.m_y * b.m_intensity) / ret.m_intensity;
      }
      ret._updHQ();
      return ret;
    }

    /// <summary>
    /// Scaling changes only the intensity; the hue and plane position stay as they are.
    /// </summary>
    public static CHQIColor operator *(CHQIColor a, double d)
    {
      CHQIColor ret = new CHQIColor(a);
      ret.m_intensity *= d;
      return ret;
    }
    public static CHQIColor operator /(CHQIColor a, double d)
    {
      CHQIColor ret = new CHQIColor(a);
      ret.m_intensity /= d;
      return ret;
    }
    /// <summary>
    /// Allows to setup color values in terms of cartesian X/Y plane coordinates and the respective Intensity.
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="i"></param>
    public void setXYI(double x, double y, double i = -1)
    {
      if (m_final)
        return;
      // The plane coordinates only drive hue and quality; the intensity is handled separately
      // below.
      if (!x.Equals(m_x) || !y.Equals(m_y))
      {
        m_x = x;
        m_y = y;
        _updHQ();
      }
      if (!i.Equals(-1))
        m_intensity = i;
    }

    /// <summary>
    /// Color values can also be set in terms of UI RGB, for easier spectro->planar conversion.
    /// </summary>
    /// <param name="r"></param>
    /// <param name="g"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public void fromRGB(double r, double g, double b)
    {
      if (m_final)
        return;
      // The intensity is the channel sum, so the plane position is the mean of unit-weighted
      // corners. Red sits at (SIN60,-0.5), green at (0,1) and blue at (-SIN60,-0.5).
      m_intensity = r + g + b;
      if (m_intensity>0)
      {
        // When all channels are zero, x and y keep their previous values while the intensity
        // becomes 0.
        m_y = (g * 3 / 2) / m_intensity - 0.5;
        m_x = ((r - b) * SIN60) / m_intensity;
      }
      _updHQ();
    }

    /// <summary>
    /// Internal function that processes Hue/Quality into X/Y Color coordinates.
    /// </summary>
    protected void _updXY()
    {
      // X uses sine and Y uses cosine, so radian 0 points along +Y, the green corner.
      m_x = Math.Sin(m_radian) * m_quality;
      m_y = Math.Cos(m_radian) * m_quality;
    }

    /// <summary>
    /// Internal function that processes X/Y Color coordinates into Hue/Quality.
    /// </summary>
    protected void _updHQ()
    {
      // updates 1st abstract level: hue and quality
      m_quality = Math.Sqrt(m_x * m_x + m_y * m_y);
      // The Atan2 arguments are swapped, (x, y), to match the sine/cosine convention in _updXY.
      m_radian = Math.Atan2(m_x, m_y);
      /// as hue is a cyclic degree value between 0..360, we clip it correspondingly
      m_hue = Tools.ColorTools.TrimHue(120.0 - m_radian * 180.0 / Math.PI);
    }

    /// <summary>
    /// This function clips values that are off range the justified color S(uperset).
    /// Clipping off colors to the boundaries of the color ring triangle results in decay to white.
    /// </summary>
    public void clipQ()
    {
      if (m_final)
        return;
      // clipping Quality > 1 to one
      m_quality = Math.Max(0, Math.Min(1, m_quality));
      _updXY();
    }

    #region red green blue amber white math
    // components stored in CHQI floating point properties need to be converted
    // to 32-bit unsigned integer ARGB with 8bit fields.

    /// <summary>
    /// The simple ARGB calculation, nothing fancy here.
    /// </summary>
    /// <param name="scale">Can scale the intensity value. When not passed, the instance's local Intensity member is used.</param>
    /// <param name="flags">Conversion parameters</param>
    /// <returns></returns>
    public uint getARGB(double scale = 1, Conversion flags = 0)
    {
      return getARGB(m_x, m_y, m_intensity * scale, flags);
    }

    /// <summary>
    /// The allround plain calculation of ARGB values, independent of the instance.
    /// ARGB values can be calculated several ways, as quality-based ARGB values will always
    /// overlap. This function is globally available and intended to use in other libraries where
    /// which may not link to the entire LIB.
    /// http://stackoverflow.com/questions/3944071/multiple-return-values/3952327
    /// </summary>
    /// <param name="x">planar X coordinate, normally Qual*sin(Phi)</param>
    /// <param name="y">planar Y coordinate, normally Qual*cos(Phi)</param>
    /// <param name="i">nominal intensity, all intensity-based sub-components are scaled relative to this basic power</param>
    /// <param name="flags">Conversion Flags, signed (negative) quality is significant</param>
    /// <returns></returns>
    static public uint getARGB(double x, double y, double i, Conversion flags = 0)
    {
      double qual = Math.Sqrt(x * x + y * y);
      // With NormalizedQuality, points outside the unit circle return CLR_NONE. Flags that include
      // NormAlphaQuality allow a 0.02 margin.
      if (flags.HasFlag(Conversion.NormalizedQuality) && qual > 1)
      {
        // NormAlphaQuality (0x1001) and ColorPlane (0x100B) both include bit 0x1, so either one
        // switches on the check above.
        if (!flags.HasFlag(Conversion.NormAlphaQuality) || qual > 1.02)
          return CLR_NONE;
      }
      if (i.Equals(0))
        return 0xff000000;

      double fRed = 0, fGreen = 0, fBlue = 0, fAlpha = 1.0;

      bool bWhiteLess = true;

      // This inverts fromRGB's barycentric mapping: green is 0 at y=-0.5 and 1 at y=1. The near-1
      // values are snapped to stop rounding from clipping.
      fGreen = (y + 1.0 / 2.0) * (2.0 / 3.0);
      if (fGreen > 0.999 && fGreen < 1.001)
        fGreen = 1;
      fRed = (x + SIN60 - fGreen *
        SIN60) / SIN60X2;
      if (fRed > 0.999 && fRed < 1.001)
        fRed = 1;
      // The three weights always sum to 1 before scaling; points outside the triangle make one or
      // more of them negative.
      fBlue = 1.0 - fRed - fGreen;

      // spectral - emulate sawtooth-like overlap, restrict light to be below 1
      fRed *= i;
      fGreen *= i;
      fBlue *= i;

      double fRedNeg = -Math.Min(fRed, 0);
      double fGreenNeg = -Math.Min(fGreen, 0);
      double fBlueNeg = -Math.Min(fBlue, 0);


      if (flags.HasFlag(Conversion.MaximizeSpectrality))
      { // convert negative color portions and maximize it
        fRedNeg *= 3.0;
        fGreenNeg *= 3.0;
        fBlueNeg *= 3.0;
      }
      // additive color channel maximizer
      // negative values mean color of other two colors is added 1:1
      // we cannot compensate negative white-ness
      fRedNeg *= fRedNeg / 3.0;
      fGreenNeg *= fGreenNeg / 3.0;
      fBlueNeg *= fBlueNeg / 3.0;

      if (fRedNeg + fGreenNeg + fBlueNeg > 0)
      {
        fBlue += (fRedNeg + fGreenNeg);
        fGreen += (fRedNeg + fBlueNeg);
        fRed += (fGreenNeg + fBlueNeg);
        bWhiteLess = false;
      }

      if (flags.HasFlag(Conversion.OverexposeToWhite))
      {	// now add overexposure to white
        fRedNeg = Math.Max(fRed - 1, 0);
        fGreenNeg = Math.Max(fGreen - 1, 0);
        fBlueNeg = Math.Max(fBlue - 1, 0);

        fRed = Math.Min(fRed, 1);
        fGreen = Math.Min(fGreen, 1); fBlue = Math.Min(fBlue, 1);

        if (fRedNeg + fGreenNeg + fBlueNeg > 0)
        {
          // CutEdge is 2*quality. Overflow past 1 is spread toward white less strongly as the
          // color moves further out.
          double CutEdge = 2 * qual;
          if (CutEdge > 0)
          {
            fBlue += (1 - fBlue) * (fGreenNeg + fRedNeg) / CutEdge;
            fGreen += (1 - fGreen) * (fBlueNeg + fRedNeg) / CutEdge;
            fRed += (1 - fRed) * (fGreenNeg + fBlueNeg) / CutEdge;
          }
          bWhiteLess = false;
        }
      }
      // normalize
      if (flags.HasFlag(Conversion.MaximizedIntensity))
      {
        double fMax = Math.Max(Math.Max(fRed, fGreen), fBlue);
        if (fMax > 1)
        {
          fRed /= fMax; fGreen /= fMax; fBlue /= fMax;
          bWhiteLess = false;
        }
      }
      // fRed et al are kept between 0..1 now.
      if (fRed < 0)
      {
        fRed = 0;
        bWhiteLess = false;
      }
      else if (fRed > 1)
      {
        fRed = 1;
        bWhiteLess = false;
      }
      if (fGreen < 0)
      {
        fGreen = 0;
        bWhiteLess = false;
      }
      else if (fGreen > 1)
      {
        fGreen = 1;
        bWhiteLess = false;
      }
      if (fBlue < 0)
      {
        fBlue = 0;
        bWhiteLess = false;
      }
      else if (fBlue > 1)
      {
        fBlue = 1;
        bWhiteLess = false;
      }
      // apply quality
      if (flags.HasFlag(Conversion.NormAlphaQuality))
      { // use quality for alpha channel. quality is not modulated at all.
        // Alpha falls linearly from 1 at quality 1.0 to 0 at quality 1.02; e.g. quality 1.01 gives
        // 0.5.
        fAlpha = (1.02-qual)*50;
      }
      // this should be last thing to do
      fAlpha = Math.Min(fAlpha, 1);
      // Any clipping or redistribution lowers alpha to 0.9 or less, so full alpha always means an
      // exact in-triangle color with no white added.
      if (!bWhiteLess)
        fAlpha *= 0.9; // reserve one alpha-step for white

      // reconstruct final uint - we cannot create this as signed
      uint A, R, G, B;
      // 255.1 makes 1.0 reach 255 despite rounding, and Min guards against going over the 8-bit
      // field.
      A = Math.Min((uint)(fAlpha * 255.1), 0xff);
      R = Math.Min((uint)(fRed * 255.1), 0xff);
      G = Math.Min((uint)(fGreen * 255.1), 0xff);
      B = Math.Min((uint)(fBlue * 255.1), 0xff);

      // The channels are packed as 0xAARRGGBB.
      B += (G << 8) + (R << 16) + (A << 24);
      return B;
    }
    #endregion // red green blue amber white math

  }
}
