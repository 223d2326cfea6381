/*
 * Declares a disposable factory that reports its vendor ID, lists interface metadata, and creates
 * an IDMXInterface from one metadata entry.
 */
using System;
using System.Collections.Generic;

namespace DMXLIB
{
    public interface IDMXInterfaceFactory : IDisposable
    {
        string VendorID
        {
            get;
        }

        void initialize();

        IEnumerable<DMXInterfaceMetadata> Interfaces 
        {
            get;
        }

        IEnumerable<DMXInterfaceMetadata> SupportedInterfaces
        {
            get;
        }

        IDMXInterface CreateInterface(DMXInterfaceMetadata meta);
    }
}
