/*
 * Callback contract for types that are added or removed, tagged with the kind of assembly they
 * belong to.
 */
using System;

namespace org.symefen.lumos.Kernel.AssemblyScan
{
    public interface IAssemblyListener
    {
        Type[] ListeningTypes { get; }

        void scanNewType(Type t, EAssemblyType type);
        void typeRemoved(Type t, EAssemblyType type);



    }
}
