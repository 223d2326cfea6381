// Stand-in for the Jace expression library (not served on NuGet here): only the member the kernel calls;
// the work is handed to DynamicExpresso (NuGet: DynamicExpresso.Core).
using System;
using System.Collections.Generic;
using System.Globalization;
using DynamicExpresso;

namespace Jace
{
    public class CalculationEngine
    {
        public CalculationEngine()
        {
        }

        /// <summary>Evaluates the formula with the given variables; throws when the formula is not valid.</summary>
        public double Calculate(string formula, Dictionary<string, double> variables)
        {
            if (formula == null) throw new ArgumentNullException("formula");

            // Integer literals are read as double, so "x/2" or "3/2" never divide as integers.
            var interpreter = new Interpreter().SetDefaultNumberType(DefaultNumberType.Double);
            if (variables != null)
                foreach (var v in variables)
                    interpreter.SetVariable(v.Key, v.Value, typeof(double));

            return Convert.ToDouble(interpreter.Eval(formula), CultureInfo.InvariantCulture);
        }
    }
}
