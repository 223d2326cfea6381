/*
 * GUI view of an attachable that can be looked up and carries parameters, with its ID, parent ID,
 * type, name, group and a fanned-clone flag.
 */
using LumosLIB.Kernel;
using org.symefen.lumos.Kernel.Naming;

namespace org.symefen.lumos.Kernel.PropertyValue.Attachable {
    public interface IGUIPropertyAttachable : ILookupable, IParameterable<AttachableParameter> {
        string ID { get;  }
        bool IsFannedClone { get; }
        string ParentID { get; }
        string Type { get; }
        string Name { get; }
        string AttachableGroup { get; }
    }
}
