/*
 * Input channel of type BEAT named "Beat" that keeps a running beat count as a ulong in its
 * channel value.
 */
using org.symefen.lumos.Kernel.Input;

namespace org.symefen.lumos.Kernel.Beat
{
    public class BeatChannel : AbstractInputChannel
    {
        public BeatChannel(string id, IInputLayer parent)
            : base(id, parent)
        {
            Name = "Beat";
        }

        protected override EInputChannelType ChannelType
        {
            get { return EInputChannelType.BEAT; }
        }

        public void IncrementBeat()
        {
            // Any value that is not a ulong, null included, restarts the count at 1; otherwise 5
            // becomes 6.
            if (!(ChannelValue is ulong))
            {
                ChannelValue = 1UL;
            }
            else
            {
                ChannelValue = (ulong)ChannelValue + 1;
            }
        }
    }
}
