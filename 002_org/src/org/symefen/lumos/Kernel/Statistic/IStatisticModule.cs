/*
 * A named statistic module: initialize, display text, and values loaded from or saved to
 * ManagedTreeItem nodes.
 */
using org.symefen.lumos.Kernel.Resource; 

namespace org.symefen.lumos.Kernel.Statistic
{
    public interface IStatisticModule
    {
        string Name { get; }

        void initialize();
        string ToDisplayString();
        void loadValues(ManagedTreeItem fromItem);
        void saveValues(ManagedTreeItem toItem);
    }
}
