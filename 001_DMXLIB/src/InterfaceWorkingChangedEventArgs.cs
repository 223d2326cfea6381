/*
 * Carries the new working state when an interface's working status changes.
 */
using System;

namespace DMXLIB
{
    public sealed class InterfaceWorkingChangedEventArgs:EventArgs
    {
        public readonly bool NewState;

        public InterfaceWorkingChangedEventArgs(bool newState)
        {
            NewState = newState;
        }
    }
}
