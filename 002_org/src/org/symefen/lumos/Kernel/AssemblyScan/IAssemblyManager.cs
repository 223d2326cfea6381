/*
 * Manages registered assemblies. They are looked up by full name, either as loaded Assembly
 * objects or as raw bytes, and IAssemblyListener instances can be registered with it.
 * registerAssembly reports its outcome as a bool.
 */
using System;
using System.Reflection;

namespace org.symefen.lumos.Kernel.AssemblyScan {
     public interface IAssemblyManager
    {

        void registerAssemblyListener(IAssemblyListener listener);
        bool registerAssembly(System.Reflection.Assembly a, EAssemblyType type);
        void deregisterAssembly(Assembly a);
        Assembly getAssembly(String fullName);
        byte[] getAssemblyBytes(String fullName);
    }

}
