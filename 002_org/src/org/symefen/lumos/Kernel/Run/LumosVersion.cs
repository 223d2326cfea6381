/*
 * Represents a four-part numeric version as an immutable struct that parses from dotted text,
 * prints in invariant culture and orders part by part from Major to Build. Equality and the
 * comparison operators all go through CompareTo, so they always agree.
 */
using System;
using System.Globalization;

namespace org.symefen.lumos.Kernel.Run
{
	/// <summary>
	/// A version "Major.Minor.Revision.Build". A strict parse wants all four parts; otherwise one
	/// to four parts are taken and the missing ones are 0.
	/// </summary>
	[Serializable]
	public struct LumosVersion : IComparable<LumosVersion>, IEquatable<LumosVersion>
	{
		public static readonly LumosVersion Empty = new LumosVersion(0, 0, 0, 0);

		public readonly int Major;
		public readonly int Minor;
		public readonly int Revision;
		public readonly int Build;

		public LumosVersion(int major, int minor, int revision, int build)
		{
			Major = major;
			Minor = minor;
			Revision = revision;
			Build = build;
		}

		/// <summary>
		/// Also true for default(LumosVersion) and for a parsed "0", since missing parts become 0.
		/// </summary>
		public bool IsEmpty => Equals(Empty);

		public static LumosVersion FromString(string version, bool strict)
		{
			LumosVersion v;
			if (!TryFromString(version, out v, strict))
				throw new FormatException("Not a valid version: " + version);
			return v;
		}

		public static bool TryFromString(string version, out LumosVersion result, bool strict)
		{
			// On failure the out value is Empty.
			result = Empty;
			if (string.IsNullOrWhiteSpace(version)) return false;
			string[] parts = version.Trim().Split('.');
			if (parts.Length > 4 || (strict && parts.Length != 4)) return false;
			int[] numbers = new int[4];
			for (int i = 0; i < parts.Length; i++)
			{
				// NumberStyles.None accepts digits only: "-1", "+1", the part " 2" in "1. 2" and
				// an empty part such as in "1..2" all fail, as does a part beyond int.MaxValue.
				if (!int.TryParse(parts[i], NumberStyles.None, CultureInfo.InvariantCulture, out numbers[i])) return false;
			}
			result = new LumosVersion(numbers[0], numbers[1], numbers[2], numbers[3]);
			return true;
		}

		/// <summary>
		/// "Major.Minor", with ".Revision" when asked for.
		/// </summary>
		public string ToShortString(bool withRevision)
		{
			return withRevision ? string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}", Major, Minor, Revision)
				: string.Format(CultureInfo.InvariantCulture, "{0}.{1}", Major, Minor);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}.{3}", Major, Minor, Revision, Build);
		}

		public int CompareTo(LumosVersion other)
		{
			int c = Major.CompareTo(other.Major);
			if (c == 0) c = Minor.CompareTo(other.Minor);
			if (c == 0) c = Revision.CompareTo(other.Revision);
			if (c == 0) c = Build.CompareTo(other.Build);
			return c;
		}

		public bool Equals(LumosVersion other) => CompareTo(other) == 0;
		public override bool Equals(object obj) => obj is LumosVersion && Equals((LumosVersion)obj);
		/// <summary>
		/// All four parts feed the hash, so versions equal under CompareTo hash alike.
		/// </summary>
		public override int GetHashCode() => ((Major * 397 ^ Minor) * 397 ^ Revision) * 397 ^ Build;

		public static bool operator ==(LumosVersion a, LumosVersion b) => a.Equals(b);
		public static bool operator !=(LumosVersion a, LumosVersion b) => !a.Equals(b);
		public static bool operator <(LumosVersion a, LumosVersion b) => a.CompareTo(b) < 0;
		public static bool operator >(LumosVersion a, LumosVersion b) => a.CompareTo(b) > 0;
	}
}
