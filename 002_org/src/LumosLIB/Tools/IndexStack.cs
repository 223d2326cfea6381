using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace LumosLIB.Tools
{
  /// <summary>
  /// Ein Stack dessen Elemente man als Index adressieren kann
  /// </summary>
  /// <typeparam name="T">irgendein Object</typeparam>
  public class IndexStack<T> : Stack<T>
  {
    /// <summary>
    /// Stack enumeration starts at the top, so index 0 is the most recently pushed item. Each
    /// lookup walks the stack, costing O(pos).
    /// </summary>
    public T this[int pos]
    {
      get
      {
        if ((pos < 0) || (pos >= this.Count))
          throw new ArgumentOutOfRangeException();
        return this.ElementAt<T>(pos);
      }
    }
  }
}
