/*
 * Enumerated item with an ID, an index, an image file and an optional image color.
 */
using System.Drawing;

namespace org.symefen.lumos.Kernel.PropertyType {
    public interface IEnumObject {
        string ID { get; }
        int Index { get; }
        string ImageFile { get;  }
        Color? ImageColor { get; }
    }
}
