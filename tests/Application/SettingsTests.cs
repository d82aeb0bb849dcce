/*
 * Tests the settings layer over a temporary configuration file. SettingsCollectionWrapper holds
 * edits in memory and raises a change event per edit until SynchronizeSettings writes them, and it
 * flags a restart for a language change. SettingsManager converts values by type, keeps protected
 * keys apart, gives a default for a missing key and writes changes straight to the file. Each
 * check of what is on disk opens a fresh SettingsManager, so it sees the file rather than a cached
 * value.
 */
using System.Linq;
using lanleLor.Base.Settings;
using lanleLor.Configuration;
using Xunit;

namespace Tests.Application
{
    public class SettingsTests
    {
        [Fact]
        public void SettingsPage_EditsAreWrittenOnApply_AndRestoreDefaultsWritesTheShippedValues()
        {
            using (var files = new ApplicationTestFiles())
            {
                var settings = new SettingsCollectionWrapper(new SettingsManager(files.ConfigurationFile));
                settings.Initialize();
                var changed = new System.Collections.Generic.List<string>();
                // Records each changed setting's name, so the test can check that one edit raises
                // exactly one event.
                settings.SettingChangedEvent += (sender, args) => changed.Add(args.Name);

                settings["Telegrams per second"] = "7";
                Assert.True(settings.SettingsChanged);
                Assert.Equal(new[] { "Telegrams per second" }, changed);
                // A fresh manager still reads 4 here, so setting the indexer to "7" changed only
                // the wrapper, not the file.
                Assert.Equal(4, new SettingsManager(files.ConfigurationFile).GetValue<int>("Telegrams per second"));

                // Pending edits are written only now; a telegram-rate change leaves
                // AppNeedsRestart false, unlike the language change below.
                settings.SynchronizeSettings();
                Assert.False(settings.AppNeedsRestart);
                Assert.Equal(7, new SettingsManager(files.ConfigurationFile).GetValue<int>("Telegrams per second"));

                settings.RestoreDefaultSettings();
                // After restoring defaults and reloading, the wrapper, its changed flag and the
                // file all agree again on 4.
                settings.UpdateSettings();
                Assert.Equal("4", settings["Telegrams per second"]);
                Assert.False(settings.SettingsChanged);
                Assert.Equal(4, new SettingsManager(files.ConfigurationFile).GetValue<int>("Telegrams per second"));
            }
        }

        [Fact]
        public void ChangingALanguage_NeedsARestart_AndOnlyTypedSettingsAreListed()
        {
            using (var files = new ApplicationTestFiles())
            {
                var settings = new SettingsCollectionWrapper(new SettingsManager(files.ConfigurationFile));
                settings.Initialize();

                Assert.DoesNotContain(settings.SettingsItems, item => item.Name == "WindowWidth");
                var language = settings.SettingsItems.Single(item => item.Name == "Presentation language");
                Assert.Equal(new[] { "en-US", "de-DE" }, language.PossibleValues);

                language.Value = "de-DE";
                settings.SynchronizeSettings();

                // Unlike the telegram rate in the first test, a language change makes the program
                // ask for a restart.
                Assert.True(settings.AppNeedsRestart);
            }
        }

        [Fact]
        public void Values_AreConvertedByType_ProtectedKeysAreSeparate_AndMissingKeysGiveTheDefault()
        {
            using (var files = new ApplicationTestFiles())
            {
                var manager = new SettingsManager(files.ConfigurationFile);

                // The second argument selects the protected keys; "Brand" has a value only there,
                // so the unprotected read gives null.
                Assert.Equal("DRAVEVIO", manager.GetValue<string>("Brand", true));
                Assert.Null(manager.GetValue<string>("Brand", false));
                Assert.True(manager.GetValue("Show licence", false));
                Assert.Equal(1.0, manager.GetValue<double>("Zoom"));
                // A missing key gives default(int), 0, unless a default is passed, as with 5 on
                // the next line.
                Assert.Equal(0, manager.GetValue<int>("No such setting"));
                Assert.Equal(5, manager.GetValue("No such setting", 5));

                manager.SetValue("Zoom", 1.25);
                manager.AddPossibleValues("Selected address", "1.1.5");
                // Adding the same possible value twice stores it once, as the reopened list shows
                // a single "1.1.5".
                manager.AddPossibleValues("Selected address", "1.1.5");
                manager.AddSetting("Use hardware acceleration", "false", "false", "bool");

                var reopened = new SettingsManager(files.ConfigurationFile);
                Assert.Equal(1.25, reopened.GetValue<double>("Zoom"));
                Assert.Equal(new[] { "1.1.5" }, reopened.GetPossibleValues("Selected address"));
                // AddSetting was called with "false", yet the reopened file reads "true", so
                // adding a setting that already exists keeps its stored value.
                Assert.Equal("true", reopened["Use hardware acceleration"]);

                reopened.RemoveAllowedValues("Selected address");
                Assert.Empty(new SettingsManager(files.ConfigurationFile).GetPossibleValues("Selected address"));
            }
        }
    }
}
