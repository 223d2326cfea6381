using System.Collections.Generic;
using org.symefen.lumos.Kernel.Run;
using org.symefen.lumos.Kernel.Statistic;

namespace org.symefen.lumos.Kernel.Monitoring {
	/// <summary>
	/// allows the access to registered monitor slots
	/// and allows the registration of statistics modules
	/// </summary>
	public interface IMonitoringManager {
        /// <summary>
        /// returns a list of all registered monitors
        /// </summary>
        IEnumerable<MonitorSlot> MonitorSlots { get; }

        /// <summary>
        /// returns the monitor slot for that name
        /// without parent token
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        MonitorSlot findMonitorSlot(string name);

        /// <summary>
        /// returns the monitor slot for that name
        /// </summary>
        /// <param name="user"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        MonitorSlot findMonitorSlot(string user, string name);

        /// <summary>
        /// returns or creates the given monitor slot
        /// </summary>
        /// <param name="user"></param>
        /// <param name="name"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        MonitorSlot getMonitorSlot(string user, string name, EMonitorSlotType type);

        /// <summary>
        /// Returns all monitor slots of that user
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        IEnumerable<MonitorSlot> getMonitorSlots(string user);

        /// <summary>
        /// Returns all monitorslots of that type
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        IEnumerable<MonitorSlot> getMonitorSlots(EMonitorSlotType type);

        /// <summary>
        /// Returns all monitorslots of that user and type
        /// </summary>
        /// <param name="type"></param>
        /// <param name="user"></param>
        /// <returns></returns>
        IEnumerable<MonitorSlot> getMonitorSlots(string user, EMonitorSlotType type);

        /// <summary>
        /// registers a new statistic module
        /// </summary>
        /// <param name="module"></param>
        void registerStatisticModule(IStatisticModule module);

        /// <summary>
        /// deregisters a statistic module
        /// </summary>
        /// <param name="module"></param>
        void deregisterStatisticModule(IStatisticModule module);

        /// <summary>
        /// returns all registered statistic modules
        /// </summary>
        IEnumerable<IStatisticModule> StatisticModules { get; }
    }
}
