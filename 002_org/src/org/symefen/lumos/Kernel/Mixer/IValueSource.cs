/*
 * Contract for a value source with an ID, a name and an active flag.
 */
namespace org.symefen.lumos.Kernel.Mixer {
    public interface IValueSource {
        string SourceID { get; }
        string Name { get; }
        bool Active { get; }
    }
}
