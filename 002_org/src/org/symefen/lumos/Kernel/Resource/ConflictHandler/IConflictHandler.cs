/*
 * Marked for assembly scanning; implementations receive a ConflictContext to handle.
 */
using LumosLIB.Attributes;

namespace org.symefen.lumos.Kernel.Resource.ConflictHandler {
    [AssemblyScanInterface]
    public interface IConflictHandler {
        void handleConflict(ConflictContext ctx);
    }
}
