/*
 * Runs the kernel twice. In the first run it registers an application setting with a default,
 * reads it back with its type, and changes it, expecting a single change event. It also checks
 * that a project value overrides the application value when read through the combined
 * project-and-application view. Between runs it checks that the application value was written to
 * the profile's config file, and in the second run that this stored value is read again while the
 * project value is gone.
 */
using System.Collections.Generic;
using System.IO;
using org.symefen.lumos.Kernel.Resource;
using org.symefen.lumos.Kernel.Settings;
using Xunit;

namespace Kernel.Tests.Settings
{
    public class SettingsManagerTests
    {
        private const string PATH = "TEST.DMX_FRAMERATE";

        [Fact]
        public void SettingsAreRegisteredReadSetAndKeptForTheNextRun()
        {
            using (new KernelRun())
            {
                var sm = SettingsManager.getInstance();
                sm.registerSetting(new SettingsMetadata(PATH, ESettingsRegisterType.APPLICATION), 25);
                Assert.Equal(25, sm.getSetting<int>(ESettingsType.APPLICATION, PATH));
                Assert.Equal(typeof(int), sm.getSettingType(PATH));

                var changes = new List<SettingChangedEventArgs>();
                sm.SettingChanged += (s, e) => changes.Add(e);
                Assert.True(sm.setSetting(ESettingsType.APPLICATION, PATH, 30));
                // Setting the same value again reports no change and raises no event, which is why
                // the list holds exactly one entry.
                Assert.False(sm.setSetting(ESettingsType.APPLICATION, PATH, 30));
                var change = Assert.Single(changes);
                Assert.Equal(PATH, change.SettingsPath);
                Assert.Equal(30, change.NewValue);

                // With no project value yet, the combined read falls back to the application value
                // 30; once the project holds 40, that value wins.
                Assert.Equal(30, sm.getSetting<int>(ESettingsType.PROJECT_APPLICATION, PATH));
                sm.setSetting(ESettingsType.PROJECT, PATH, 40);
                Assert.Equal(40, sm.getSetting<int>(ESettingsType.PROJECT_APPLICATION, PATH));
            }

            // Checked after the first using block ends, since the test expects the file to exist
            // once that run is over.
            string file = Path.Combine(TestProfile.ConfigHome, FileDatasourceConstants.LUMOS_PROFILE_PATH_BASE,
                FileDatasourceConstants.LUMOS_PROFILE_PATH_KERNEL, "Config", SettingsManager.APPLICATION_SETTINGS_RESOURCE);
            Assert.True(File.Exists(file));

            using (new KernelRun())
            {
                var sm = SettingsManager.getInstance();
                Assert.Equal(30, sm.getUnregisteredSetting(ESettingsType.APPLICATION, PATH, 0));
                // the stored value wins over the default of a new registration
                sm.registerSetting(new SettingsMetadata(PATH, ESettingsRegisterType.APPLICATION), 25);
                Assert.Equal(30, sm.getSetting<int>(ESettingsType.APPLICATION, PATH));
                // The project value 40 set in the first run is not present in the second run.
                Assert.Null(sm.getSetting<int?>(ESettingsType.PROJECT, PATH, false));
            }
        }
    }
}
