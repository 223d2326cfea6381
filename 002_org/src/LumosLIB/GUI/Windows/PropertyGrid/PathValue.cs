using System;
using System.Drawing.Design;
using System.IO;

namespace LumosLIB.GUI.Windows.PropertyGrid {
	/// <summary>
	/// Beschreibt ein Wert für eine Datei
	/// </summary>
	[Serializable]
	public class PathValue {
		/// <summary>
		/// Der Pfad
		/// </summary>
		public readonly string Value = string.Empty;
		
		/// <summary>
		/// Erzeugt ein neuen Wert
		/// </summary>
		/// <param name="value">Der initiale Pfad</param>
		public PathValue(string value) {
			// A null argument is kept as null, replacing the empty-string default.
			this.Value = value;
		}
		
		/// <summary>
		/// Wandelt den Wert in eine Zeichenkette
		/// </summary>
		/// <returns>Der Pfad</returns>
		public override string ToString() {
			return Value;
		}


		/// <summary>
		/// Erzeugt ein Hashcode
		/// </summary>
		/// <returns>Der Hashcode des Path</returns>
		public override int GetHashCode() {
			// Hashes like the path string itself.
			return Value == null ? 0 : Value.GetHashCode();
		}
		
		/// <summary>
		/// Vergleicht den Pfad mit einem Objekt
		/// </summary>
		/// <param name="obj">Das Zielobjekt</param>
		/// <returns>True, das Objekt entspricht dem Pfad</returns>
		public override bool Equals(object obj) {
			// Matches PathValues and strings with the same text, e.g. new PathValue("a").Equals("a") is
			// true.
			PathValue other = obj as PathValue;
			if (other != null)
				return string.Equals(Value, other.Value);
			return string.Equals(Value, obj as string);
		}

		/// <summary>
		/// Explizites kasting von PathValue nach string
		/// </summary>
		/// <param name="p">Der PathValue</param>
		/// <returns>Der PathValue als String</returns>
		public static explicit operator string(PathValue p)
		{ 
			// p must not be null. A null PathValue throws NullReferenceException here.
			return p.ToString();
		}

		/// <summary>
		/// Explizites kasting von String nach PathValue
		/// </summary>
		/// <param name="p">Der String</param>
		/// <returns>Der String als PathValue</returns>
		public static explicit operator PathValue(string p)
		{
			return new PathValue(p);
		}
	}
}
