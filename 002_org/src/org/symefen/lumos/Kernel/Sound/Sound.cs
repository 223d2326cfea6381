/*
 * Wraps an optional sound path string, giving value equality and hashing on that path plus
 * conversions to and from string.
 */
using System;

namespace org.symefen.lumos.Kernel.Sound {
  [Serializable]
  public sealed class Sound : IEquatable<Sound> {

    /// <summary>
    /// Holds a null path, so it equals any Sound whose path is null.
    /// </summary>
    public static readonly Sound DEFAULT = new Sound();

    private string _sound = null;

    public Sound() : this(null) { }

    public Sound(string sound) {
      this.SoundPath = sound;
    }

    public string SoundPath {
      get {
        return _sound;
      }
      set {
        _sound = value;
      }
    }

    public override string ToString() {
      return SoundPath;
    }

    public override bool Equals(object obj) {
      if (obj is Sound) return Equals((Sound)obj);
      return false;
    }

    public override int GetHashCode() {
      return SoundPath?.GetHashCode() ?? 0;
    }

    public static explicit operator string(Sound i) {
      return i?.ToString();
    }
    /// <summary>
    /// A null string still yields a Sound object, with a null path.
    /// </summary>
    public static implicit operator Sound(string val) {
      return new Sound(val);
    }

    /// <summary>
    /// object.Equals treats two null paths as equal; a null other gives false.
    /// </summary>
    public bool Equals(Sound other) {
      return other != null && object.Equals(this.SoundPath, other.SoundPath);
    }
  }
}
