// Stand-in for Microsoft.Xna.Framework (XNA 4.0), which has no build for .NET Framework 4.8 that can
// be had here. It holds only the members ColorTools and XNATools use: Color, Vector2/3/4 and
// Rectangle as plain values, and a GraphicsAdapter list that reports the one default adapter
// (no device is opened). Own code.
using System;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework
{
    /// <summary>A colour with 8-bit components, packed as A B G R (R in the low byte).</summary>
    [Serializable]
    public struct Color
    {
        public byte R, G, B, A;

        public Color(byte r, byte g, byte b, byte a)
        {
            R = r; G = g; B = b; A = a;
        }

        /// <summary>Components in 0..1; the colour is opaque.</summary>
        public Color(Vector3 v) : this(ToByte(v.X), ToByte(v.Y), ToByte(v.Z), 255)
        {
        }

        /// <summary>Components (W is alpha) in 0..1.</summary>
        public Color(Vector4 v) : this(ToByte(v.X), ToByte(v.Y), ToByte(v.Z), ToByte(v.W))
        {
        }

        public uint PackedValue
        {
            get { return (uint)(R | (G << 8) | (B << 16) | (A << 24)); }
        }

        private static byte ToByte(float f)
        {
            return (byte)Math.Round(Math.Max(0f, Math.Min(1f, f)) * 255f);
        }
    }

    [Serializable]
    public struct Vector2
    {
        public float X, Y;

        public Vector2(float x, float y)
        {
            X = x; Y = y;
        }
    }

    [Serializable]
    public struct Vector3
    {
        public float X, Y, Z;

        public Vector3(float x, float y, float z)
        {
            X = x; Y = y; Z = z;
        }
    }

    [Serializable]
    public struct Vector4
    {
        public float X, Y, Z, W;

        public Vector4(float x, float y, float z, float w)
        {
            X = x; Y = y; Z = z; W = w;
        }
    }

    [Serializable]
    public struct Rectangle
    {
        public int X, Y, Width, Height;

        public Rectangle(int x, int y, int width, int height)
        {
            X = x; Y = y; Width = width; Height = height;
        }
    }
}

namespace Microsoft.Xna.Framework.Graphics
{
    public enum GraphicsProfile
    {
        Reach,
        HiDef
    }

    /// <summary>
    /// The adapter list holds one default adapter; without a rendering device only the Reach
    /// profile is reported as supported.
    /// </summary>
    public sealed class GraphicsAdapter
    {
        private static readonly ReadOnlyCollection<GraphicsAdapter> adapters =
            new ReadOnlyCollection<GraphicsAdapter>(new[] { new GraphicsAdapter("Default adapter") });

        private GraphicsAdapter(string description)
        {
            Description = description;
        }

        public static ReadOnlyCollection<GraphicsAdapter> Adapters
        {
            get { return adapters; }
        }

        public string Description { get; private set; }

        public bool IsProfileSupported(GraphicsProfile profile)
        {
            return profile == GraphicsProfile.Reach;
        }
    }
}

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>Named in a cref of IKeyboardHook only; no key is used.</summary>
    public enum Keys
    {
        None = 0
    }
}
