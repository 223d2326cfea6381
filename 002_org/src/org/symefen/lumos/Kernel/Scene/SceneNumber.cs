using System;
using System.Text.RegularExpressions;

namespace org.symefen.lumos.Kernel.Scene {
    /// <summary>
    /// The number of a scene in its cue list: whole numbers with optional dotted sub-numbers,
    /// e.g. "3", "3.5" or "3.5.1".
    /// </summary>
    [Serializable]
    public sealed class SceneNumber : IEquatable<SceneNumber> {
        private static readonly Regex FORMAT = new Regex(@"^\d+(\.\d+)*$");

        private readonly string text;

        private SceneNumber(string text) {
            this.text = text;
        }

        public static bool Valid(string s) => s != null && FORMAT.IsMatch(s);

        /// <exception cref="FormatException">the text is not a scene number</exception>
        public static explicit operator SceneNumber(string s) {
            if (!Valid(s)) throw new FormatException("Not a scene number: " + s);
            return new SceneNumber(s);
        }

        public static explicit operator string(SceneNumber n) => n?.text;

        public bool Equals(SceneNumber other) => other != null && other.text == text;

        public override bool Equals(object obj) => Equals(obj as SceneNumber);

        public override int GetHashCode() => text.GetHashCode();

        public override string ToString() => text;
    }
}
