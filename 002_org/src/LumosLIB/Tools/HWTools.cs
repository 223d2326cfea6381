using System;
using System.Linq;
using System.Management;

namespace LumosLIB.Tools
{
  /// <summary>
  /// Tools für Hardwarezugriffe
  /// </summary>
  public static class HWTools
  {
    /// <summary>
    /// Ermittelt die Anzahl der Kerne in diesem Server
    /// </summary>
    public static Int32 CoreCount
    {
      get
      {
        // Adds up cores across all processor sockets. Each access runs a new WMI query.
        Int32 Cores = 0;
        using (var sc = new ManagementObjectSearcher("Select NumberOfCores from Win32_Processor"))
        using (var results = sc.Get())
        foreach (var item in results)
        {
          uint corecount = (uint)item["NumberOfCores"];
          Cores += (Int32)corecount;
        }
        return Cores;
      }      
    }
  }
}
