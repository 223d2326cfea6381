using System;

namespace org.symefen.lumos.Kernel.TimeCode
{
    /// <summary>
    /// A timecode position hours:minutes:seconds:frames at the frame rate Format; Backward marks a
    /// position counted back from the end.
    /// </summary>
    [Serializable]
    public struct Timecode
    {
        public byte Hour { get; }
        public byte Minute { get; }
        public byte Second { get; }
        public byte Frame { get; }
        public ETimecodeFormat Format { get; }
        public bool Backward { get; }

        public Timecode(byte hour, byte minute, byte second, byte frame, ETimecodeFormat format, bool backward)
        {
            Hour = hour;
            Minute = minute;
            Second = second;
            Frame = frame;
            Format = format;
            Backward = backward;
        }
    }
}
