using System;
using System.Runtime.InteropServices;
using System.Drawing;

namespace LumosLIB.Tools
{
  public static class GDITools
  {
    [DllImport("gdi32.dll")]
    static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

    public enum DeviceCap
    {
      VERTRES = 10,
      DESKTOPVERTRES = 117,
    }

    /// <summary>
    /// Ermittelt das Scaling der aktuellen Bildschirmauflösung und der Anzeigedaten der Bildschirme. 
    /// </summary>
    /// <returns></returns>
    public static float GetScalingFactor()
    {
      // Uses the desktop device context. The HDC must be released before the Graphics object is
      // disposed, hence the finally block.
      using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
      {
        float dpiX = g.DpiX;        
        IntPtr desktop = g.GetHdc();
        try
        {
          int logicalScreenHeight = GetDeviceCaps(desktop, (int)DeviceCap.VERTRES);
          int physicalScreenHeight = GetDeviceCaps(desktop, (int)DeviceCap.DESKTOPVERTRES);
          // Physical height divided by logical height, corrected by 96/dpi. For example, 2160 /
          // 1080 = 2 at 96 dpi returns 2.
          float scalingFactor = (float)physicalScreenHeight / (float)logicalScreenHeight;
          return scalingFactor * (96f / dpiX);
        }
        finally { g.ReleaseHdc(); }
      }
    }
    /// <summary>
    /// Konvertiert Ein Punkt in Pixel
    /// </summary>
    /// <param name="point"></param>
    /// <returns></returns>
    public static float PointToPixel(this float point) => (point * 1.5757576f);
  }
}
