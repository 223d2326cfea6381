/*
 * Presents a wrapped ILumosLog as an ILog, using the base decorator's plain forwarding.
 */
using DMXLIB;

namespace LumosLIB.Kernel.Log
{
    public class DMXLIBLogAdapter : AbstractLogDecorator, ILog
    {
        public DMXLIBLogAdapter(ILumosLog log) : base(log)
        {
        }
    }
}
