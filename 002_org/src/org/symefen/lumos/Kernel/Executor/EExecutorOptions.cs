/*
 * Bit flags for executor options that combine with bitwise OR. Each member is a distinct power of
 * two, so AUTO__GO | AUTO__STOP is 8 + 16 = 24.
 */
using System;
using LumosLIB.Attributes;

namespace org.symefen.lumos.Kernel.Executor {

    [Flags]
    [ParameterDescription("Options", "Options")]
	public enum EExecutorOptions {
		/// <summary>
		/// RELEASE__AT__ZERO has no ParameterDescription, unlike the other four flags, and no
		/// member stands for the value 0.
		/// </summary>
		RELEASE__AT__ZERO = 1,
        [ParameterDescription("Options#ToggleFlash", "Toggle Flash Button")]
		FLASH__TOGGLE = 2,
        [ParameterDescription("Options#ShowProgrammerFilter", "Show Programmer Filter")]
        SHOW__PROGRAMMER__FILTER = 4, 
        [ParameterDescription("Options#AutoGO", "Auto GO")]
		AUTO__GO = 8, 
        [ParameterDescription("Options#AutoStop", "Auto Stop")] 
		AUTO__STOP = 16
	}
}
