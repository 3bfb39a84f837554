/*
 * Checks how Config loads, reads and writes the add-in's settings, both through its getters and in
 * the files under AddIn.SettingsFolder. Parallel test runs are turned off for the assembly because
 * every test shares the same static Config and the same settings folder.
 */
using System.IO;
using BririTix;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Quaderex.AddIn.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this host check runs before every test
        /// body.
        /// </summary>
        public SettingsTests()
        {
            AddIn.Run(() => Assert.NotNull(AddIn.Host));
        }

        [Fact]
        public void LoadingUpdatesTheSettingsOfAnOlderVersionFromTheShippedOnes()
        {
            AddIn.Run(() =>
            {
                // Loading has replaced the older stored settings: the version key holds the
                // shipped value, and the old help link is gone.
                Assert.Equal("11.2", Config.GetConfigKey("version"));
                Assert.NotEqual("http://localhost/old-help", Config.GetConfigKey("helpURL"));
                Assert.True(File.Exists(Path.Combine(AddIn.SettingsFolder, "log4net.config")));
            });
        }

        [Fact]
        public void KeysAreStoredAndReadBack()
        {
            AddIn.Run(() =>
            {
                Config.SetConfigKey("publication", "Amersfoort");
                Config.SetConfigKey("serverURL", "http://localhost/orbit");

                Assert.Equal("Amersfoort", Config.GetConfigKey("publication"));
                Assert.Equal("http://localhost/orbit", Config.GetConfigKey("serverURL"));
                // A key that was never set reads back as an empty string, not null.
                Assert.Equal("", Config.GetConfigKey("nothing"));
                // SetConfigKey writes through to the config file on disk, not only to memory.
                Assert.Contains("http://localhost/orbit", File.ReadAllText(Path.Combine(AddIn.SettingsFolder, "Orbit.ArcGIS.dll.config")));
            });
        }

        [Fact]
        public void ThePasswordIsStoredEncrypted()
        {
            AddIn.Run(() =>
            {
                Config.SetEncryptedConfigKey("password", "geheim");

                // The plain getter and the file text both show something other than the value
                // given; only GetEncryptedConfigKey turns it back.
                Assert.NotEqual("geheim", Config.GetConfigKey("password"));
                Assert.DoesNotContain("geheim", File.ReadAllText(Path.Combine(AddIn.SettingsFolder, "Orbit.ArcGIS.dll.config")));
                Assert.Equal("geheim", Config.GetEncryptedConfigKey("password"));
            });
        }
    }
}
