using System;
using System.IO;
using ESRI.ArcGIS.ArcMapUI;
using Quaderex.Internal;
using Xunit;

namespace Quaderex.AddIn.Tests
{
    /// <summary>
    /// Starts the add-in once for all tests, with its settings in a fresh folder that holds the
    /// settings of an older version.
    /// </summary>
    internal static class AddIn
    {
        internal static readonly string Home = Path.Combine(Path.GetTempPath(), "quaderex-addin-tests-" + Guid.NewGuid().ToString("N"));
        internal static readonly string SettingsFolder = Path.Combine(Home, "Orbit", "Orbit for ArcGIS");
        private static MxApplicationClass application;

        internal static MxApplicationClass Application
        {
            get
            {
                if (application == null)
                {
                    Environment.SetEnvironmentVariable("XDG_DATA_HOME", Home);
                    Environment.SetEnvironmentVariable("temp", Path.GetTempPath());
                    Directory.CreateDirectory(SettingsFolder);
                    File.WriteAllText(Path.Combine(SettingsFolder, "Orbit.ArcGIS.dll"), "");
                    File.WriteAllText(Path.Combine(SettingsFolder, "Orbit.ArcGIS.dll.config"),
                        "<configuration><appSettings><add key=\"version\" value=\"10.0\" /><add key=\"helpURL\" value=\"http://localhost/old-help\" /><add key=\"username\" value=\"anna\" /></appSettings></configuration>");
                    application = new MxApplicationClass();
                    new AddInStartupObject().InitializeHook(application);
                    // The settings load on first use; they also put the movie beside the program.
                    BririTix.Config.GetConfigKey("version");
                }
                return application;
            }
        }

        /// <summary>A panorama window registered as the add-in's, with its viewer created.</summary>
        internal static PanoWindow NewPanoWindow()
        {
            Assert.NotNull(Application);
            PanoWindow window = new PanoWindow();
            BririTix.ArcGISCommon.QuaderexPanoControl = window;
            window.CreateViewer();
            return window;
        }
    }
}
