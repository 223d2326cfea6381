using LumosLIB.Kernel.Log;
using LumosLIB.Tools;
using System;
using System.Linq;
using org.symefen.lumos.Kernel.Input;

namespace LumosLIB.Kernel.Input
{
    public static class InputTools
    {
        private static readonly ILumosLog log = LumosLogger.getInstance(typeof(InputTools));

        /// <summary>
        /// Transforms the given value into the range of the type provided by:
        /// - meta.ChannelType;
        /// - Compatible Types:
        ///     EInputChannelType.BEAT
        ///       - ulong
        ///  
        ///     EInputChannelType.NUMERIC
        ///       - double[]
        /// 
        /// To Test if a given value is compatible with this range: value is double[]
        /// 
        /// </summary>
        public static double[] ToRangeType(object value, InputChannelMetadata meta)
        {
            if (value == null)
            {
                return null;
            }

            if (value is double[])
            {
                return (double[])value;
            }

            if (value is object[])
            {
                // meta is read only in these log calls, so a null meta throws only on this path.
                log.Warn("Input Value for ID {0} and Type {1} is object[] which is defenitely wrong!", meta.ID, meta.ChannelType);

                var temp = (object[])value;
                if (temp.All(c => LumosTools.IsNumeric(c)))
                {
                    // For example, {1, 2.5f} becomes {1.0, 2.5}.
                    return temp.Select(c => Convert.ToDouble(c)).ToArray();
                }
                else
                {
                    log.Warn("Unable to Convert Input Value for ID {0} and Type {1} to double[]!", meta.ID, meta.ChannelType);
                }
            }
            else
            {
                if (LumosTools.IsNumeric(value))
                {
                    return new[] { Convert.ToDouble(value) };
                }
            }
            return null;
        }
    }
}
