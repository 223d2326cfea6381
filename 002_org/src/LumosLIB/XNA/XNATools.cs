/*
 * Static extension helpers for moving between System.Drawing and XNA types. They convert colours
 * via ColorTools, rectangles field by field, and points to and from Vector2. Grow overloads pad a
 * rectangle by the same amount on every side. Two methods describe the graphics hardware as
 * newline-separated text: one through a WMI query and one through XNA's adapter list.
 */
using LumosLIB.Kernel.Log;
using LumosLIB.Tools;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Drawing;
using System.Linq;
using System.Management;
using RectangleF = System.Drawing.RectangleF;
using Color = System.Drawing.Color;
using Rectangle = System.Drawing.Rectangle;
using Point = System.Drawing.Point;

namespace LumosLIB.XNA {
    public static class XNATools {
        private static readonly ILumosLog log = LumosLogger.getInstance(typeof(XNATools));
        public static readonly object XNASynchronizationObject = new object();

        public static Color ToWindowsColor(this Microsoft.Xna.Framework.Color xnacolor) {
            return ColorTools.FromXnaColor(xnacolor);
        }

        public static Microsoft.Xna.Framework.Color FromWindowsColor(this System.Drawing.Color color) {
            return ColorTools.ToXnaColor(color);
        }

        public static Microsoft.Xna.Framework.Rectangle ToXnaRectangle(this Rectangle rect) {
            return new Microsoft.Xna.Framework.Rectangle(rect.X, rect.Y, rect.Width, rect.Height);
        }

        public static Microsoft.Xna.Framework.Rectangle ToXnaRectangle(this RectangleF rect) {
            // The float-to-int casts truncate toward zero, so (1.7, -1.7) becomes (1, -1) and
            // fractional sizes are dropped.
            return new Microsoft.Xna.Framework.Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height);
        }

        public static Rectangle ToRectangle(this Microsoft.Xna.Framework.Rectangle rect) {
            return new Rectangle(rect.X, rect.Y, rect.Width, rect.Height);
        }

        public static Rectangle ToRectangle(this RectangleF rect) {
            return new Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height);
        }

        public static System.Drawing.Rectangle Grow(this System.Drawing.Rectangle rect, int value) {
            // Moves the origin out by value and adds twice value to each size. For example,
            // (10,10,20,20) grown by 5 gives (5,5,30,30). A negative value shrinks the rectangle.
            return new System.Drawing.Rectangle(rect.X - value, rect.Y - value, rect.Width + value * 2, rect.Height + value * 2);
        }

        public static RectangleF Grow(this RectangleF rect, float value) {
            return new RectangleF(rect.X - value, rect.Y - value, rect.Width + value * 2, rect.Height + value * 2);
        }

        public static Microsoft.Xna.Framework.Rectangle Grow(this Microsoft.Xna.Framework.Rectangle rect, int value) {
            return new Microsoft.Xna.Framework.Rectangle(rect.X - value, rect.Y - value, rect.Width + value * 2, rect.Height + value * 2);
        }

        public static Vector2 ToVector2(this Point p) {
            return new Vector2(p.X, p.Y);
        }

        public static Point ToPoint(this Vector2 v) {
            // Truncates toward zero like the rectangle casts, so (2.9, -0.5) maps to (2, 0).
            return new Point((int)v.X, (int)v.Y);
        }

        /// <summary>
        /// Queries Win32_VideoController through WMI and joins the Description property of each
        /// controller with newlines. Any exception is logged as a warning and yields "Unknown
        /// graphics card" instead of propagating.
        /// </summary>
        public static string CheckGraphicsCard() {
            try {
                using (ManagementObjectSearcher gpuSearcher = new ManagementObjectSearcher("SELECT * FROM Win32_VideoController"))
                using (ManagementObjectCollection gpuCollection = gpuSearcher.Get()) {
                    // The objects are copied into an array so that the finally block can dispose
                    // each one after the text is built.
                    ManagementObject[] gpus = gpuCollection.OfType<ManagementObject>().ToArray();
                    try {
                        return gpus
                            .SelectMany(c => c.Properties.OfType<PropertyData>())
                            .Where(c => c.Name == "Description")
                            .Select(c => c.Value)
                            .Implode(Environment.NewLine);
                    }
                    finally {
                        // Runs whether or not the join succeeds, so the per-object handles are
                        // released before the searcher and collection are disposed.
                        foreach (ManagementObject gpu in gpus)
                            gpu.Dispose();
                    }
                }
            }
            catch (Exception e) {
                log.Warn("Unable to Check Graphics Card: {0}", e, e.Message);
                return "Unknown graphics card";
            }
        }

        public static string CheckGraphicsCardXNA() {
            // Builds one line per XNA adapter with its description. The profile reads HiDef when
            // the adapter supports GraphicsProfile.HiDef, and Reach otherwise.
            return GraphicsAdapter.Adapters.Select(e => $"Device: {e.Description}, Profile: {(e.IsProfileSupported(GraphicsProfile.HiDef)? "HiDef" : "Reach")}").Implode(System.Environment.NewLine);
        }
        
    }
}
