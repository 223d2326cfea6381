/*
 * For each parameter, passes valueGetter's result for it straight to valueSetter with that same
 * parameter, in enumeration order.
 */
using System;
using System.Collections.Generic;
using LumosLIB.Kernel;

namespace LumosLIB.Tools.Saving
{
    public static class ParameterCopyUtil
    {
        public static void CopyParameter<T>(IEnumerable<T> parameters, Func<T, Object> valueGetter, Action<T, Object> valueSetter)
            where T:GenericParameter
        {
            parameters.ForEach(c => valueSetter(c, valueGetter(c)));
        }
    }
}
