/*
 * Builds the relative paths and names under which the kernel stores its resources, and resolves
 * the profile and log folders from environment variables. Callers pick a location with
 * getRelativePath. A data type can yield both a user folder and a library folder, while a resource
 * type yields one folder, and both overloads can first nest the name under a backup subfolder. The
 * log path setup falls back on the versioned profile lookup in getEnvVariable, so both depend on
 * the program version being readable.
 */
using System;
using System.IO;
using LumosLIB.Kernel;
using LumosLIB.Tools;

namespace org.symefen.lumos.Kernel.Resource
{
    public static class FileDatasourceConstants
    {
        public static readonly string APP_PROFILE_FOLDER_ENV_VARIABLE = "SYMEFEN3_PROFILE";
        public static readonly string LOG_PATH_ENV_VARIABLE = "SYMEFEN3_LOGPATH";

        /// <summary>
        /// returns the base path for the profile folder without the version and kernel info
        /// </summary>
        public static readonly string LUMOS_PROFILE_PATH_BASE = Path.Combine("BrisaBex Projects e.V.".TrimEnd(new[] { '.' }), "BrisaBex"); //the '.' is removed due to a bug with azure copying

        public static readonly string LUMOS_PROFILE_PATH_KERNEL = "Kernel";
        public static readonly string LUMOS_PROFILE_PATH_GUI = "GUI";
        private static readonly string PICTURE_FOLDER = "Pictures";
        public static readonly string USER_DDF_FOLDER = "UserDevices";
        public static readonly string USER_DEVICE_IMAGES_FOLDER = Path.Combine(USER_DDF_FOLDER, "Images");
        public static readonly string LIB_DDF_FOLDER = "LibDevices";
        public static readonly string LIB_DEVICE_IMAGES_FOLDER = Path.Combine(LIB_DDF_FOLDER, "Images");
        public static readonly string USER_ICONS_FOLDER = Path.Combine(USER_DDF_FOLDER, "Icons");
        public static readonly string LIB_ICONS_FOLDER = Path.Combine(LIB_DDF_FOLDER, "Icons");
        private static readonly string SYMBOL_FOLDER = "Symbols";
        private static readonly string SOUND_FOLDER = "Sounds";
        private static readonly string BACKUP_FOLDER = "Backup";
        private static readonly string AUTOSAVE_PROJECT_FOLDER = "AutosaveProject";

        public static readonly string RESOURCE_FOLDER = "Config";
        private static readonly string TEMP_FOLDER = "Temp";

        private static readonly string CONFIG_FOLDER = "Config";
        private static readonly string LOG_CONF_FILE = "log4net_conf.xml";
        public static readonly string PROJECT_XML_FILENAME = "Project.xml";

        /// <summary>
        /// tries to determine the profile path for the program by receiving the according environment variable 
        /// returns null, if environment variable is not set or target folder does not exist 
        /// </summary>
        private static string getEnvVariable(string envBase) {
            // tries the most specific name first, e.g. for version 3.2.1 it checks
            // SYMEFEN3_PROFILE_3_2_1, then SYMEFEN3_PROFILE_3_2, then SYMEFEN3_PROFILE, and the
            // first usable match wins
            foreach (var env in new[] { envBase + "_" + LumosConstants.SYMEFEN_VERSION.Major + "_" + LumosConstants.SYMEFEN_VERSION.Minor + "_" + LumosConstants.SYMEFEN_VERSION.Revision,
                envBase + "_" + LumosConstants.SYMEFEN_VERSION.Major + "_" + LumosConstants.SYMEFEN_VERSION.Minor,
                envBase}) {
                // User scope is checked before machine scope, so a per-user setting overrides a
                // machine-wide one of the same name.
                var envPath = Environment.GetEnvironmentVariable(env,EnvironmentVariableTarget.User) ??
                    Environment.GetEnvironmentVariable(env, EnvironmentVariableTarget.Machine);

                // A blank value or a path to a missing folder does not end the search; the loop
                // moves on to the next, less specific name, and null comes back only when all
                // three fail.
                if (!string.IsNullOrWhiteSpace(envPath) && Directory.Exists(envPath))
                    return envPath;
            }

            return null;
        }

        public static string getProfilePathByEnvVariable() {
            return getEnvVariable(APP_PROFILE_FOLDER_ENV_VARIABLE);
        }

        /// <summary>
        /// if wanted, initializes the log path variable after the versions are initialized
        /// </summary>
        public static void initializeLogPathEnvVariable() {
            // Uses the same user-then-machine lookup as getEnvVariable, but only for the one
            // unversioned name.
            var lpEnv = Environment.GetEnvironmentVariable(LOG_PATH_ENV_VARIABLE, EnvironmentVariableTarget.User) ??
                    Environment.GetEnvironmentVariable(LOG_PATH_ENV_VARIABLE, EnvironmentVariableTarget.Machine);

            // A usable log folder already set in the environment is left as is; only when it is
            // blank or missing is a replacement chosen and stored.
            if (string.IsNullOrWhiteSpace(lpEnv) || !Directory.Exists(lpEnv)) {
                lpEnv = getProfilePathByEnvVariable();

                if (string.IsNullOrWhiteSpace(lpEnv) || !Directory.Exists(lpEnv)) {
                    // The last fallback is the roaming application data folder joined with the
                    // profile base path, and unlike the earlier candidates this folder is not
                    // checked for existence.
                    lpEnv = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                    lpEnv = Path.Combine(lpEnv, LUMOS_PROFILE_PATH_BASE);
                }

                // With no target argument this sets the variable for the current process only, so
                // code later in this process can read it while the stored user and machine values
                // stay unchanged.
                Environment.SetEnvironmentVariable(LOG_PATH_ENV_VARIABLE, lpEnv);
            }
        }

        public static string getLogConfigRelativePath() {
            return Path.Combine(CONFIG_FOLDER, LOG_CONF_FILE);
        }

        /// <summary>
        /// Non-backup shorthand for the overload below.
        /// </summary>
        public static string[] getRelativePath(EResourceDataType type, string name) {
            return getRelativePath(type, name, false);
        }

        public static string[] getRelativePath(EResourceDataType type, string name, bool backup) {
            // The backup folder is prefixed to the name, not to the type folder, so a backup icon
            // a.png resolves to UserDevices/Icons/Backup/a.png and LibDevices/Icons/Backup/a.png.
            if (backup) {
                name = Path.Combine(BACKUP_FOLDER, name);
            }

            // Types stored in both user and library folders return the user path first; unknown
            // types get an empty array rather than null.
            switch (type) {
                case EResourceDataType.ICON:
                    return new[] { Path.Combine(USER_ICONS_FOLDER, name), Path.Combine(LIB_ICONS_FOLDER, name) };
                case EResourceDataType.DEVICE_IMAGE:
                    return new[] { Path.Combine(USER_DEVICE_IMAGES_FOLDER, name), Path.Combine(LIB_DEVICE_IMAGES_FOLDER, name) };
                case EResourceDataType.DDF:
                    return new[] { Path.Combine(USER_DDF_FOLDER, name), Path.Combine(LIB_DDF_FOLDER, name) };
                case EResourceDataType.PICTURE:
                    return new[] { Path.Combine(PICTURE_FOLDER, name) };
                case EResourceDataType.SYMBOL:
                    return new[] { Path.Combine(SYMBOL_FOLDER, name) };
                case EResourceDataType.SOUND:
                    return new[] { Path.Combine(SOUND_FOLDER, name) };
                default:
                    return new String[] { };
            }
        }

        public static string getRelativePath(EResourceType type, string name, bool backup = false) {
            if (backup) {
                name = Path.Combine(BACKUP_FOLDER, name);
            }
            // APPLICATION, PROJECT and CONFIG all land in a folder named Config, because
            // RESOURCE_FOLDER and CONFIG_FOLDER hold the same value; unknown types return null.
            switch (type) {
                case EResourceType.APPLICATION:
                    return Path.Combine(RESOURCE_FOLDER, name);
                case EResourceType.PROJECT:
                    return Path.Combine(RESOURCE_FOLDER, name);
                case EResourceType.TEMP:
                case EResourceType.KERNEL_TEMP:
                    return Path.Combine(TEMP_FOLDER, name);
                case EResourceType.CONFIG:
                    return Path.Combine(CONFIG_FOLDER, name);
                case EResourceType.PROJECT_AUTOSAVE:
                    return Path.Combine(AUTOSAVE_PROJECT_FOLDER, name);
                default:
                    return null;
            }
        }

        public static string getAutosaveProjectFilename(string projectName) {
            var now = DateTime.Now;
            // Every time field is zero-padded, so a project named Show saved at 9:05:07 ends in
            // _09_05_07 after the four-digit year and two-digit month and day.
            var filename = string.Format("{0} - {1:D4}_{2:D2}_{3:D2}_{4:D2}_{5:D2}_{6:D2}", projectName, now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second);

            // Invalid characters are stripped before the folder is prefixed, so the separator that
            // getRelativePath adds is kept, and the .zip extension is appended after both steps.
            filename = LumosTools.RemoveInvalidFilenameChars(filename);
            filename = getRelativePath(EResourceType.PROJECT_AUTOSAVE, filename);
            filename += ".zip";

            return filename;
        }
    }
}
