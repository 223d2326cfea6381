// Stand-in for NLayer.NAudioSupport (the glue that lets NAudio's Mp3FileReader decode with the
// managed NLayer decoder), which is not served. NAudio's own decoder needs the Windows codec
// manager (msacm32.dll); this one hands every frame to NLayer's MpegFrameDecoder and gives
// 32-bit float samples. Own code.
using System;
using NAudio.Wave;

namespace NLayer.NAudioSupport
{
    public class Mp3FrameDecompressor : IMp3FrameDecompressor
    {
        private readonly MpegFrameDecoder decoder = new MpegFrameDecoder();
        private readonly FrameView frameView = new FrameView();

        public Mp3FrameDecompressor(WaveFormat mp3Format)
        {
            OutputFormat = WaveFormat.CreateIeeeFloatWaveFormat(mp3Format.SampleRate, mp3Format.Channels);
        }

        public WaveFormat OutputFormat { get; private set; }

        public int DecompressFrame(Mp3Frame frame, byte[] dest, int destOffset)
        {
            frameView.Load(frame);
            return decoder.DecodeFrame(frameView, dest, destOffset);
        }

        public void Reset()
        {
            decoder.Reset();
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// An NAudio frame seen as an NLayer frame; ReadBits reads the bits after the 4-byte
        /// header.
        /// </summary>
        private sealed class FrameView : IMpegFrame
        {
            private byte[] data;
            private int length;
            private int bitPosition;

            public void Load(Mp3Frame frame)
            {
                data = frame.RawData;
                length = frame.FrameLength;
                SampleRate = frame.SampleRate;
                FrameLength = frame.FrameLength;
                BitRate = frame.BitRate;
                BitRateIndex = frame.BitRateIndex;
                SampleCount = frame.SampleCount;
                ChannelModeExtension = frame.ChannelExtension;
                IsCopyrighted = frame.Copyright;
                HasCrc = frame.CrcPresent;
                // the header bits: version (2), layer (2), protection (1), bitrate (4), sample rate (2), padding, private, mode (2)
                SampleRateIndex = (data[2] >> 2) & 3;
                int version = (data[1] >> 3) & 3;
                Version = version == 3 ? MpegVersion.Version1 : version == 2 ? MpegVersion.Version2 : version == 0 ? MpegVersion.Version25 : MpegVersion.Unknown;
                int layer = (data[1] >> 1) & 3;
                Layer = layer == 3 ? MpegLayer.LayerI : layer == 2 ? MpegLayer.LayerII : layer == 1 ? MpegLayer.LayerIII : MpegLayer.Unknown;
                ChannelMode = (MpegChannelMode)((data[3] >> 6) & 3);
                Reset();
            }

            public int SampleRate { get; private set; }
            public int SampleRateIndex { get; private set; }
            public int FrameLength { get; private set; }
            public int BitRate { get; private set; }
            public MpegVersion Version { get; private set; }
            public MpegLayer Layer { get; private set; }
            public MpegChannelMode ChannelMode { get; private set; }
            public int ChannelModeExtension { get; private set; }
            public int SampleCount { get; private set; }
            public int BitRateIndex { get; private set; }
            public bool IsCopyrighted { get; private set; }
            public bool HasCrc { get; private set; }
            public bool IsCorrupted => false;

            public void Reset()
            {
                bitPosition = (HasCrc ? 6 : 4) * 8;
            }

            public int ReadBits(int bitCount)
            {
                if (bitCount < 1 || bitCount > 32) throw new ArgumentOutOfRangeException(nameof(bitCount));
                int value = 0;
                for (int i = 0; i < bitCount; i++, bitPosition++)
                {
                    int index = bitPosition >> 3;
                    int bit = index < length ? (data[index] >> (7 - (bitPosition & 7))) & 1 : 0;
                    value = (value << 1) | bit;
                }
                return value;
            }
        }
    }
}
