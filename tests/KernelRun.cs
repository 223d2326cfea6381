using System;
using org.symefen.lumos.Kernel.Main;
using Xunit;

namespace Kernel.Tests
{
    /// <summary>
    /// Starts the kernel (without network) for a test and stops it when disposed.
    /// </summary>
    internal sealed class KernelRun : IDisposable
    {
        private readonly KernelRunManager kernel = new KernelRunManager();

        public KernelRun()
        {
            kernel.ParseRunParameters("-nonetwork");
            Assert.True(kernel.Start());
        }

        public void Dispose()
        {
            kernel.Stop();
        }
    }
}
