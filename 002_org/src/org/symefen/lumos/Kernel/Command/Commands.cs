
/*
 * Shared string keys naming the kernel factory and the command that creates a selected device
 * group.
 */
namespace org.symefen.lumos.Kernel.Command
{
    public static class Commands
    {
        public static readonly string KernelFactory = "Kernel";
        public static readonly string CreateSelectedDeviceGroup = "createSelectedDeviceGroup";
    }
}
