/*
 * Checks that enums marked with ParameterDescription become parameters. A flags enum gives one
 * parameter per described member, and a plain enum gives one parameter whose options hold the enum
 * values. The flag getter and setter are driven through lambdas over a local variable, so the test
 * sees exactly which bits each call reads, sets or clears.
 */
using System;
using System.Linq;
using LumosLIB.Attributes;
using LumosLIB.Kernel;
using LumosLIB.Tools;
using Xunit;

namespace Kernel.Tests.Tools
{
    public class ParameterToolsTests
    {
        [Flags, ParameterDescription("Opts", "Options")]
        public enum EOpts
        {
            [ParameterDescription("Opts#A", "Option A")] A = 1,
            [ParameterDescription("Opts#B", "Option B")] B = 2,
            /// <summary>
            /// Has no ParameterDescription, and the expected names show that it yields no
            /// parameter.
            /// </summary>
            Unnamed = 4
        }

        [ParameterDescription("Mode", "Mode")]
        public enum EMode
        {
            [ParameterDescription("M1", "One")] One,
            /// <summary>
            /// The third argument is the description that GetValueContainer returns later.
            /// </summary>
            [ParameterDescription("M2", "Two", "the second")] Two
        }

        [Fact]
        public void EnumsBecomeParameters()
        {
            var flags = ParameterTools.GetParametersFromFlagsEnum<EOpts, GenericParameter>((n, d, t, cat) => new GenericParameter(n, t, EGenericParameterOptions.DEFAULT, null), true).ToList();
            Assert.Equal(new[] { "Opts#A", "Opts#B" }, flags.Select(p => p.Name));

            EOpts value = EOpts.B;
            // flags[0] is option A and value holds only B, so the predicate returns false.
            Assert.False(ParameterTools.GetValueForFlagsParameter<EOpts>(flags[0], o => (value & o) != 0));
            // Setting A calls the add lambda and clearing B calls the remove lambda: 2 | 1 = 3,
            // then 3 & ~2 = 1, which is A.
            ParameterTools.SetValueForFlagsParameter<EOpts>(flags[0], true, o => value |= o, o => value &= ~o);
            ParameterTools.SetValueForFlagsParameter<EOpts>(flags[1], false, o => value |= o, o => value &= ~o);
            Assert.Equal(EOpts.A, value);
            // The single-parameter builder rejects a flags enum with ArgumentException.
            Assert.Throws<ArgumentException>(() => ParameterTools.GetParameterFromEnum<EOpts, GenericParameter>((n, d, t, v) => null));

            GenericParameter mode = ParameterTools.GetParameterFromEnum<EMode, GenericParameter>((n, d, t, v) => new GenericParameter(n, t, EGenericParameterOptions.DEFAULT, v));
            Assert.Equal("Mode", mode.Name);
            var options = mode.EnumValues.Cast<ParameterValueContainer>().ToList();
            Assert.Equal(new object[] { EMode.One, EMode.Two }, options.Select(o => o.Value));
            Assert.Equal("the second", ParameterTools.GetValueContainer(EMode.Two).Description);
            // Flag IDs join the enum name and the member name with '#', matching the Opts#A
            // description above.
            Assert.Equal("Opts#A", ParameterTools.GetFlagsID("Opts", "A"));
        }
    }
}
