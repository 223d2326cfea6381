/*
 * Timecode frame rates 24, 25, 29.97 and 30, in namespace TimeCode, unlike the sibling Timecode
 * types.
 */
using log4net;
using LumosLIB.Attributes;
using org.symefen.lumos.Kernel.Settings;


namespace org.symefen.lumos.Kernel.TimeCode
{
    public enum ETimecodeFormat
    {
        Frame_24,
        Frame_25,
        Frame_29_97,
        Frame_30,
    }

}
