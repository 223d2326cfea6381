/*
 * Holds program-wide constants: descriptive strings, identifiers, named handles, registry key
 * paths, path separator characters, a connection timeout, the project file format number,
 * disallowed fanning operators, DMX channel limits and service base addresses.
 */
using System;
using org.symefen.lumos.Kernel.Run;

namespace LumosLIB.Kernel
{
    public static class LumosConstants
    {
        public const string PROGRAM_NAME = "DMXControl";
        public const string PROGRAM_DESCRIPTION_KERNEL = "DMXControl 3 Kernel";
        public const string PROGRAM_DESCRIPTION_GUI = "DMXControl 3 GUI";
        public const string PROGRAM_COMPANY = "Example Lighting Association";
        public const string PROGRAM_C_YEAR = "2020";
        public const ushort DMXCP_MANUFACTURER_ID = 688;
        public const byte SYMEFEN3_DEVICE_ID_PREFIX = 220;

        public const string PROGRAM_VERSION = "3.2.779.1";

        /// <summary>
        /// Built from PROGRAM_VERSION during static initialization of this class, so changing that
        /// constant also changes this value.
        /// </summary>
        public static readonly LumosVersion SYMEFEN_VERSION = LumosVersion.FromString(LumosConstants.PROGRAM_VERSION, true);

        public const string GIT_HASH = "3a07ec925ad2447d439781b6382a7e3afe32ff50 ";

        public static readonly string LUMOS_MUTEX = "Lumos:Thisshouldonlyrunonce";

        public static readonly string LUMOSGUI_MUTEX = "LumosGUI:Thisshouldonlyrunonce";

        public static readonly string LUMOS_EVENT_HANDLE = "vendor.example:Lumos:KernelEventHandle";

        public static readonly string INSTDIR_REGKEY = @"HKEY_LOCAL_MACHINE\Software\Microsoft\Windows\CurrentVersion\App Paths\Lumos.exe";

        public static readonly string INSTLANG_REGKEY = @"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\DMXControl3";

        public static readonly string INSTALLER_LOG_FILE = "install.log";

        /// <summary>
        /// Separates segments of naming paths; settings paths use '.' instead.
        /// </summary>
        public static readonly char NAMING_PATH_SEPERATOR_CHAR = '/';

        public static readonly char SETTINGS_PATH_SEPERATOR_CHAR = '.';

        /// <summary>
        /// Amount of seconds after a connection if each side automatically aborts the handshake and closes the connection.
        /// </summary>
        public static readonly int CONNECTION_TIMEOUT_SECONDS = 30;

        /// <summary>
        /// Format version of Lumos Project files
        /// </summary>
        public static readonly int PROJECT_FILE_VERSION = 6;

        /// <summary>
        /// Thirteen one-character strings, including a space, that are treated as disallowed
        /// fanning operators.
        /// </summary>
        public static readonly string[] INVALID_FANNING_OPS = new[] { "+", "-", "r", "*", "/", ";", ".", ",", " ", "(", ")", "{", "}" };

        /// <summary>
        /// Both limits multiply a universe count by the universe size from LumosDMXConstants, so
        /// they follow any change to those constants.
        /// </summary>
        public static readonly int MAX_DMX_OUT_CHANNEL = DMXLIB.LumosDMXConstants.MAX_DMX_OUT_UNIVERSES * DMXLIB.LumosDMXConstants.UNIVERSE_SIZE;
        public static readonly int MAX_DMX_IN_CHANNEL = DMXLIB.LumosDMXConstants.MAX_DMX_IN_UNIVERSES * DMXLIB.LumosDMXConstants.UNIVERSE_SIZE;
        

        public static readonly string[] CONTRIBUTORS = new[] { "Olaf", "Bernd", "Tobias", "Lukas", "Henrik", "Kai", "Sven", "Nils", "Jonas", "Uwe", "Erik", "Timo", "Lars", "Rolf", "Dirk", "Felix", "Ole" };


        public static readonly String DDF_LIB_BASE_URL = @"https://ddf.api.example/v0";
        public static readonly String DDF_LIB_STAGING_BASE_URL = @"https://ddf-staging.api.example/v0";
    }
}
