/*
 * Splits a color space, spanned by single-bit component flags, into planar triangles whose
 * vertices are the components' static colors, and tests where a color lies among them.
 * _createTemplate builds every three-component triangle once and caches each triangle in
 * s_triangles and each sorted list in s_spaces, so spaces with the same flags share triangles.
 * Each CHQIColorSpace wraps those shared triangles in its own CHQIWeightedTriangle objects, which
 * hold the per-space color, barycentric weights and check state. Setting Color on the space pushes
 * it into every wrapper, which resets its state so the bounding-box test and the exact barycentric
 * test are recomputed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LumosLIB.Kernel.Color
{
  /// <summary>
  /// Axis-aligned bounding box on the X/Y color plane, used as a cheap pre-test before the
  /// barycentric test.
  /// </summary>
  struct SRectDbl
  {
    public double minX, maxX, minY, maxY;
    /// <summary>
    /// Sets each minimum to the largest double and each maximum to the most negative one, so the
    /// first point fed in replaces all four bounds.
    /// </summary>
    public void invalidate()
    {
      maxX = Double.MinValue;
      maxY = Double.MinValue;
      minX = Double.MaxValue;
      minY = Double.MaxValue;
    }
  }
  public class CHQIColorSpace
  {
    /// <summary>
    /// Defines a planar triangle. Each color space is split into a few of those, so that smooth
    /// interpolation between any color can be made.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{m_components} size {m_cache.perim}")]
    protected class CHQITriangle : IComparable<CHQITriangle>
    {
      /// <summary>
      /// Side vectors, dot products, barycentric scale and size key, derived from the vertices by
      /// _updCache.
      /// </summary>
      STCache m_cache;
      /// <summary>
      /// Vertex 0 is the origin for both side vectors.
      /// </summary>
      CHQIColor[] m_tri = new CHQIColor[3];
      SRectDbl m_rcPlanar = new SRectDbl();
      CHQIColor.Components m_components = CHQIColor.Components.Black;
      /// <summary>
      /// The bounds and the cache are derived here once from the vertices' current X/Y.
      /// </summary>
      public CHQITriangle(CHQIColor colA, CHQIColor colB, CHQIColor colC, CHQIColor.Components cmp)
      {
        m_tri[0] = colA; m_tri[1] = colB; m_tri[2] = colC; m_components = cmp;
        _updPlanar();
        _updCache();
      }

      protected void _updPlanar()
      {
        m_rcPlanar.invalidate();
        foreach (CHQIColor col in m_tri)
        {
          if (col.X < m_rcPlanar.minX)
            m_rcPlanar.minX = col.X;
          if (col.X > m_rcPlanar.maxX)
            m_rcPlanar.maxX = col.X;
          if (col.Y < m_rcPlanar.minY)
            m_rcPlanar.minY = col.Y;
          if (col.Y > m_rcPlanar.maxY)
            m_rcPlanar.maxY = col.Y;
        }
      }

      protected void _updCache()
      {
        // Side C runs from vertex 0 to vertex 1 and side B from vertex 0 to vertex 2; side A
        // (vertex 1 to 2) feeds only the size key.
        m_cache.sideCx = m_tri[1].X - m_tri[0].X;
        m_cache.sideCy = m_tri[1].Y - m_tri[0].Y;
        m_cache.sideBx = m_tri[2].X - m_tri[0].X;
        m_cache.sideBy = m_tri[2].Y - m_tri[0].Y;
        double sideAx = m_tri[2].X - m_tri[1].X;
        double sideAy = m_tri[2].Y - m_tri[1].Y;

        //Compute dot products
        m_cache.dotBB = m_cache.sideBx * m_cache.sideBx + m_cache.sideBy * m_cache.sideBy;
        m_cache.dotCB = m_cache.sideCx * m_cache.sideBx + m_cache.sideCy * m_cache.sideBy;
        m_cache.dotCC = m_cache.sideCx * m_cache.sideCx + m_cache.sideCy * m_cache.sideCy;

        /// calculate barycentric coords weighting
        m_cache.scale = 1.0 / (m_cache.dotCC * m_cache.dotBB - m_cache.dotCB * m_cache.dotCB);

        // Not the true perimeter but the square root of the summed squared side lengths, used as a
        // size key for sorting. Example: vertices (0,0), (1,0), (0,1) give sqrt(1 + 1 + 2) = 2.
        m_cache.perim = Math.Sqrt(m_cache.sideCx * m_cache.sideCx + m_cache.sideCy * m_cache.sideCy +
          m_cache.sideBx * m_cache.sideBx + m_cache.sideBy * m_cache.sideBy + 
          sideAx * sideAx + sideAy * sideAy);
      }

      /// <summary>
      /// Auxiliary interface function, to see whether a color is part of this component.
      /// </summary>
      /// <param name="c"></param>
      /// <returns></returns>
      public bool has(CHQIColor c)
      {
        // == compares references, since CHQIColor defines no equality operator, so only the same
        // color instances match.
        return (m_tri[0] == c || m_tri[1] == c || m_tri[2] == c);
      }

      /// <summary>
      /// Internal function, meaning a faster algorithm first uses the enclosing rect to check
      /// whether the point is even in this triangle.
      /// </summary>
      /// <param name="x"></param>
      /// <param name="y"></param>
      /// <returns></returns>
      public bool checkPlanar(double x, double y)
      {
        // Inclusive box test; true only means the point may lie in the triangle.
        return (x >= m_rcPlanar.minX && x <= m_rcPlanar.maxX && y >= m_rcPlanar.minY && y <= m_rcPlanar.maxY);
      }

      /// <summary>
      /// Check for barycentric coordinates - this function also calculates the weighting values for
      /// the corresponding color components.
      /// </summary>
      /// <param name="x"></param>
      /// <param name="y"></param>
      /// <param name="w1"></param>
      /// <param name="w2"></param>
      /// <param name="w3"></param>
      /// <returns></returns>
      public double checkBarycentric(double x, double y, ref double w1, ref double w2, ref double w3)
      {
        // Returning positive infinity makes callers treat the triangle as off, because only a zero
        // offset counts as inside.
        if (m_cache.scale == 0)
          return Double.PositiveInfinity;
        // The point relative to vertex 0, projected onto sides C and B to solve for the weights.
        double sideX = x - m_tri[0].X;
        double sideY = y - m_tri[0].Y;

        //Compute dot products
        double dotCA = sideX * m_cache.sideCx + sideY * m_cache.sideCy;
        double dotBA = sideX * m_cache.sideBx + sideY * m_cache.sideBy;


        //Compute barycentric coordinates
        w1 = (m_cache.dotBB * dotCA - m_cache.dotCB * dotBA) * m_cache.scale;
        // w1 weights vertex 1, w2 vertex 2 and w3 vertex 0, and the three sum to 1. Example: a
        // point at vertex 1 gives dotCA = dotCC and dotBA = dotCB, so w1 = 1, w2 = 0 and w3 = 0.
        w2 = (m_cache.dotCC * dotBA - m_cache.dotCB * dotCA) * m_cache.scale;
        double u = w1 + w2;
        w3 = 1.0 - u;

        // if color is completely off, u is 1+m_off
        double m_off = -Math.Min(Math.Min(w1, w2), Math.Min(w3, 0));
        // Zero when no weight is negative (inside or on an edge); otherwise the magnitude of the
        // most negative weight, so a larger value means farther outside.
        return m_off;
      }

      public double Perimeter { get { return m_cache.perim; } }

      /// <summary>
      /// Orders by size key so List.Sort puts the smallest triangles first; any triangle sorts
      /// after null.
      /// </summary>
      public int CompareTo(CHQITriangle other)
      {
        if (other == null) return 1;
        return Perimeter.CompareTo(other.Perimeter);
      }
    }

    [System.Diagnostics.DebuggerDisplay("{m_triangle.m_components} size {m_triangle.m_cache.perim}")]
    protected class CHQIWeightedTriangle : IComparable<CHQIWeightedTriangle>
    {
      /// <summary>
      /// The values combine bits: squarechecked is 0x12, fullchecked 0x22 and insidesquare 0x32.
      /// </summary>
      public enum checkState : int { invalid = 0, off = 1, squarechecked = 0x2+0x10, fullchecked = 0x22, insidesquare = 0x32};
      private double Scale { get; set; }
      /// <summary>
      /// Shared triangle from the static cache; this wrapper owns only the color, weights, offset
      /// and state.
      /// </summary>
      CHQITriangle m_triangle = null;
      double[] m_weights = new double[3];
      double m_off = 0;
      checkState m_state = checkState.invalid;
      CHQIColor m_color = null;

      public CHQIWeightedTriangle(CHQITriangle tri=null, CHQIColor c=null)
      {
        m_triangle = tri;
        m_color = c;
      }

      /// <summary>
      /// Copies the weights into this instance's own array, so later checks on either object leave
      /// the other's weights unchanged.
      /// </summary>
      public CHQIWeightedTriangle(CHQIWeightedTriangle other)
      {
        m_triangle = other.m_triangle;
        m_color = other.m_color;
        m_off = other.m_off;
        m_state = other.m_state;
        other.m_weights.CopyTo(m_weights, 0);
      }


      public CHQIColor Color
      {
        get
        {
          return m_color;
        }
        set
        {
          // Assigning the same instance keeps cached results; a different instance resets the
          // state so both checks recompute.
          if (value == m_color)
            return;
          m_color = value;
          m_state = checkState.invalid;
        }
      }

      public bool checkPlanar()
      {
        // Returns early only if the state holds every bit of insidesquare; otherwise the box test
        // runs again.
        if (m_state.HasFlag(checkState.insidesquare))
          return true;
        if (m_color == null || m_triangle == null)
          return false;
        bool bHas = m_triangle.checkPlanar(m_color.X, m_color.Y);
        // Records squarechecked on a hit and off on a miss, replacing any earlier fullchecked
        // state.
        if (bHas)
        {
          m_state = checkState.squarechecked;
          return true;
        }
        m_state = checkState.off;
        return false;
      }

      public bool checkBarycentric()
      {
        // A previous fullchecked result is reused without recomputing until Color changes the
        // state.
        if (m_state == checkState.fullchecked)
          return true;
        if (m_color == null || m_triangle == null)
          return false;
        m_off = m_triangle.checkBarycentric(m_color.X, m_color.Y, ref m_weights[0], ref m_weights[1], ref m_weights[2]);
        // Only an exact zero offset counts as inside; any negative weight yields a positive offset
        // and the state becomes off.
        if (0 == m_off)
        {
          m_state = checkState.fullchecked;
          return true;
        }
        m_state = checkState.off;
        return false;
      }



      public int CompareTo(CHQIWeightedTriangle other)
      {
        if (other == null) return 1;
        return m_triangle.Perimeter.CompareTo(other.m_triangle.Perimeter);
      }

    }

    /// <summary>
    /// Triangles keyed by the OR of their three component flags, shared by every color space that
    /// contains those three components.
    /// </summary>
    private static Dictionary<CHQIColor.Components, CHQITriangle> s_triangles = new Dictionary<CHQIColor.Components, CHQITriangle>();
    /// <summary>
    /// Sorted triangle lists keyed by the full component set, filled by _createTemplate.
    /// </summary>
    private static Dictionary<CHQIColor.Components, List<CHQITriangle>> s_spaces =
                new Dictionary<CHQIColor.Components, List<CHQITriangle>>();

    protected static List<CHQITriangle> _createTemplate(CHQIColor.Components components)
    {
      List<CHQITriangle> triangles = new List<CHQITriangle>();
      CHQIColor.Components[] comps = new CHQIColor.Components[32];
      // Walks all 32 bit positions in ascending order; shifting 0x80000000 left gives 0, which
      // ends the loop.
      uint val = 1;
      int idx = 0;
      while (val > 0)
      {
        // With a single-bit value, HasFlag is true when that bit is set, so comps receives each
        // set flag once, lowest first.
        if (components.HasFlag((CHQIColor.Components)val))
        {
          comps[idx] = (CHQIColor.Components)val; 
          idx++;
        }
        val <<= 1;
      }
      // The nested loops with a < b < c visit every unordered triple once. Example: _RGBW has four
      // flags (White, RedLED, GreenLED, BlueLED) and gives four triangles; with fewer than three
      // flags no triangle is built and the list is empty.
      int left = idx - 2, center = idx - 1;
      CHQIColor.Components[] ccs = new CHQIColor.Components[3];
      for (int a = 0; a < left; a++)
      {
        ccs[0] = comps[a];
        for (int b = a + 1; b < center; b++)
        {
          ccs[1] = comps[b];
          for (int c = b + 1; c < idx; c++)
          {
            ccs[2] = comps[c];

            CHQIColor.Components added = (ccs[0] | ccs[1] | ccs[2]);
            CHQITriangle there = null;
            // staticColor returns null for a flag without a defined static color, so each flag
            // used needs one in CHQIColor for the triangle to be built.
            if (!s_triangles.TryGetValue(added, out there))
            {
              there = new CHQITriangle(
                CHQIColor.staticColor(ccs[0]),
                CHQIColor.staticColor(ccs[1]),
                CHQIColor.staticColor(ccs[2]),
                added);
              s_triangles.Add(added, there);
            }
            triangles.Add(there);
          }
        }
      }
      // Smaller triangles come first in every space built from this list.
      triangles.Sort();
      // Add throws on a duplicate key; the constructor calls this only after its TryGetValue
      // misses.
      s_spaces.Add(components, triangles);
      return triangles;
    }

    /// <summary>
    /// Quite intuitive: the components that span the color space.
    /// </summary>
    protected CHQIColor.Components m_components = CHQIColor.Components.Black;

    /// <summary>
    /// Internal cached ordered list of triangles, to quickly search for color matches
    /// </summary>
    protected List<CHQIWeightedTriangle> m_triangles = null;

    public CHQIColorSpace(CHQIColor.Components components)
    {
      List<CHQITriangle> template = null;
      // The template is built only on the first use of these flags; later spaces reuse the cached
      // list.
      if (!s_spaces.TryGetValue(components, out template))
        template = _createTemplate(components);
      m_triangles = new List<CHQIWeightedTriangle>();

      foreach (CHQITriangle tri in template)
      {
        // Each space gets fresh wrappers without a color, so per-color state is never shared
        // between spaces even though the triangles are.
        m_triangles.Add(new CHQIWeightedTriangle(tri, null));
      }
    }


    /// <summary>
    /// The color of the space.
    /// </summary>
    protected CHQIColor m_color = null;
    public CHQIColor Color 
    { 
      get 
      { 
        return m_color; 
      }
      set
      {
        // Reference comparison; a new instance with equal values still propagates and invalidates
        // every wrapper.
        if (m_color == value)
          return;
        m_color = value;
        foreach (var wt in m_triangles)
          wt.Color = value;
      }
    }
  }
}
