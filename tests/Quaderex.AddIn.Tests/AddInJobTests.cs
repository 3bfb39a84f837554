using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BririTix;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geometry;
using Quaderex.Internal;
using Xunit;

namespace Quaderex.AddIn.Tests
{
    /// <summary>Each job of the add-in, as the host stand-in loads it, as far as it runs under Mono.</summary>
    public class AddInJobTests : IDisposable
    {
        /// <summary>Leaves the add-in as a new login finds it: no licence, no viewers, no overlays.</summary>
        public void Dispose()
        {
            // The reset runs through AddIn.Run because it touches the window and its viewers,
            // which belong to the UI thread.
            AddIn.Run(() =>
            {
                PanoWindow window = ArcGISCommon.QuaderexPanoControl;
                // If no test has logged in yet, there is no window or client, so there is nothing
                // to reset.
                if (window == null || window.OrbitWebClient == null)
                    return;
                // The overlays and the last measurement are static, so they would otherwise carry
                // over into the next test.
                ArcGISCommon.dicPanoLayers.Clear();
                ArcGISCommon.Measurements = null;
                // Closing a viewer may open a modal box, and Dialogs closes it so the loop can go
                // on.
                using (new Dialogs())
                    foreach (string id in window.OrbitWebClient.GetPanorama().GetViewerIds())
                        window.OrbitWebClient.GetPanorama().CloseViewer(id);
                // The chained assignment clears all four flags at once, which is how the tests'
                // starting state expects them.
                window.orbitReady = window.publicationLoaded = ArcGISCommon.QuaderexActivated = ArcGISCommon.NewPanoWindow = false;
                // After a map click has been handled, clickX is NegativeInfinity, so this puts
                // back the value of "no pending click".
                window.clickX = window.clickY = double.NegativeInfinity;
                // Tests that assert on CurrentTool need to start without a leftover tool.
                ArcMap.Application.CurrentTool = null;
                // The measure test turns debug logging on, so it is switched off here for the next
                // test.
                Logger.isDebugEnabled = false;
            });
        }

        [Fact]
        public void TheStartupObjectReceivesTheHookAndTheApplicationResolves()
        {
            // GetThis, the hook the add-in received and ArcMap's static accessors must all resolve
            // to the host's own objects.
            AddIn.Run(() =>
            {
                Assert.IsType<AddInStartupObject>(AddIn.Host.StartupObject);
                Assert.Same(AddInStartupObject.GetThis(), AddIn.Host.StartupObject);
                Assert.Same(AddIn.Host.Application, AddInStartupObject.GetHook<IMxApplication>());
                Assert.Same(AddIn.Host.Application, ArcMap.Application);
                Assert.Same(AddIn.Host.Application.MxDocument.FocusMap, ArcMap.Document.FocusMap);
            });
        }

        [Fact]
        public void TheCommandsAndTheWindowExistUnderTheirIds()
        {
            AddIn.Run(() =>
            {
                Assert.IsType<LoginBtn>(AddIn.Host.Commands[ThisAddIn.IDs.LoginBtn]);
                Assert.IsType<OpenPanoWindowTool>(AddIn.Host.Commands[ThisAddIn.IDs.OpenPanoWindowTool]);
                Assert.IsType<PhotoPositionsForMapExtentBtn>(AddIn.Host.Commands[ThisAddIn.IDs.PhotoPositionsForMapExtentBtn]);
                Assert.IsType<AddLayer2PanoBtn>(AddIn.Host.Commands[ThisAddIn.IDs.AddLayer2PanoBtn]);
                Assert.IsType<HelpBtn>(AddIn.Host.Commands[ThisAddIn.IDs.HelpBtn]);
                // The count of five proves that the host registered no command beyond the five
                // checked above.
                Assert.Equal(5, AddIn.Host.Commands.Count);
                // The dockable window is looked up by a UID whose Value is the window's add-in id.
                UID id = new UIDClass { Value = ThisAddIn.IDs.PanoWindow };
                Assert.NotNull(ArcMap.DockableWindowManager.GetDockableWindow(id));
                Assert.IsType<PanoWindow>(AddIn.Host.PanoWindow);
            });
        }

        [Fact]
        public void LoginShowsThePanoramaWindowWhoseViewerIsRefusedItsLicence()
        {
            AddIn.Run(() =>
            {
                // There is no real licence server, so login ends with the licence refused and
                // orbitReady still false.
                PanoWindow window = AddIn.Login();

                Assert.Same(AddIn.Host.PanoWindow, window);
                Assert.True(window.DockableWindow.IsVisible());
                Assert.Same(window, window.OrbitWebClient.Parent);
                // The window's panorama CRS is the EPSG code 28992, which later tests pass to the
                // viewer as a string.
                Assert.Equal(28992, window.PanoCRS);
                Assert.False(window.orbitReady);
                Assert.Contains("License revoked!", AddIn.Log());
                // Hidden, the window ticks once and stops its timer.
                Func<int> ticks = () => AddIn.Log().Split(new[] { "timer1_Tick Begin" }, StringSplitOptions.None).Length;
                // Splitting the log on the marker gives one piece more than the number of ticks.
                // For example, two ticks give three pieces, so only differences between counts
                // matter.
                int before = ticks();
                window.DockableWindow.Show(false);
                Stopwatch watch = Stopwatch.StartNew();
                // The window stays hidden for 600 ms; a running timer would log several ticks, but
                // exactly one is expected.
                AddIn.Pump(() => watch.ElapsedMilliseconds > 600);
                Assert.Equal(before + 1, ticks());
                window.DockableWindow.Show(true);
                // Login must keep the older version's config file in the settings folder and place
                // the viewer's movie beside the application.
                Assert.True(File.Exists(Path.Combine(AddIn.SettingsFolder, "Orbit.ArcGIS.dll.config")));
                Assert.True(File.Exists(Path.Combine(System.Windows.Forms.Application.StartupPath, "WebClient_api.swf")));
            });
        }

        [Fact]
        public void ConnectingLoadsTheConfiguredPublicationAndSavesTheLoginConfiguration()
        {
            AddIn.Run(() =>
            {
                PanoWindow window = AddIn.Ready();
                // Ready stored "Amersfoort"; a different name and a cleared flag force InitViewer
                // to load a publication again.
                Config.SetConfigKey("publication", "Amersfoort 2016");
                window.publicationLoaded = false;

                using (Dialogs dialogs = new Dialogs())
                {
                    window.InitViewer("http://localhost/orbit", "bert", "geheim");
                    // A successful connection must not raise any dialog.
                    Assert.Empty(dialogs.Shown);
                }

                Assert.True(window.publicationLoaded);
                Assert.Equal("28992", window.OrbitWebClient.GetPublicationCRS());
                Assert.Equal("Amersfoort 2016", Config.GetConfigKey("publication"));
                Assert.Equal("http://localhost/orbit", Config.GetConfigKey("serverURL"));
                // With one server given, the server list holds just that URL.
                Assert.Equal("http://localhost/orbit", Config.GetConfigKey("serverList"));
                Assert.Equal("bert", Config.GetConfigKey("username"));
                // Reading back through GetEncryptedConfigKey gives the plain text, so the
                // encrypted store round-trips.
                Assert.Equal("geheim", Config.GetEncryptedConfigKey("password"));
            });
        }

        [Fact]
        public void AFailedConnectionReportsItsFault()
        {
            AddIn.Run(() =>
            {
                PanoWindow window = AddIn.Ready();
                using (Dialogs dialogs = new Dialogs())
                {
                    // With an empty URL and username, the connection error is reported in one
                    // dialog.
                    window.InitViewer("", "", "");
                    Assert.Equal(new[] { "Orbit Mobile Mapping: Server connection error: No server URL or username is set." }, dialogs.Shown);
                }
                // The failed connection sets the reboot flag; it is cleared so later tests do not
                // see it.
                Assert.True(sessionVariable.getReboot());
                sessionVariable.setReboot(false);
            });
        }

        [Fact]
        public void AMapClickOpensAViewerThereTurnedTowardTheClick()
        {
            AddIn.Run(() =>
            {
                PanoWindow window = AddIn.Ready();
                // The map point under screen pixel (300, 280) is computed first, so the opened
                // photo can be compared with it.
                IPoint clicked = ArcMap.Document.ActiveView.ScreenDisplay.DisplayTransformation.ToMapPoint(300, 280);
                using (new Dialogs())
                {
                    AddIn.Host.ClickCommand(ThisAddIn.IDs.OpenPanoWindowTool);
                    Assert.Equal(ThisAddIn.IDs.OpenPanoWindowTool, ArcMap.Application.CurrentTool.Name);
                    AddIn.Host.ClickMap(MouseButtons.Left, 300, 280);
                }

                // Single() also asserts that the click opened exactly one viewer.
                PanoramaViewer viewer = window.OrbitWebClient.GetPanorama().GetViewer(window.OrbitWebClient.GetPanorama().GetViewerIds().Single());
                PanoramaPhoto photo = viewer.GetPhoto();
                // The nearest photo may lie up to 5 map units off in x and 20 in y from the click.
                Assert.True(Math.Abs(photo.Location.x - clicked.X) <= 5 && Math.Abs(photo.Location.y - clicked.Y) <= 20);
                // This turns the math angle into a compass bearing. A click due north (dx 0, dy >
                // 0) gives atan2 = 90°, so pan 0, and due east gives pan 90.
                double toward = 90 - Math.Atan2(clicked.Y - photo.Location.y, clicked.X - photo.Location.x) * 180 / Math.PI;
                Assert.Equal(toward, viewer.GetPan(), 6);
                // After the viewer opens, the tool is released and the stored click is cleared.
                Assert.Null(ArcMap.Application.CurrentTool);
                Assert.Equal(double.NegativeInfinity, window.clickX);
            });
        }

        [Fact]
        public void TheMapToolWithoutServerSettingsOrPublicationSaysWhatIsMissing()
        {
            AddIn.Run(() =>
            {
                PanoWindow window = AddIn.Ready();
                window.publicationLoaded = false;
                // An empty server URL alone is enough to trigger the missing-credentials message,
                // even with a username and password set.
                Config.SetConfigKey("serverURL", "");
                Config.SetConfigKey("username", "bert");
                Config.SetEncryptedConfigKey("password", "geheim");
                using (Dialogs dialogs = new Dialogs())
                {
                    AddIn.Host.ClickCommand(ThisAddIn.IDs.OpenPanoWindowTool);
                    // The second click has server settings but an empty publication, so the
                    // dialogs come in this order: credentials first, then publication.
                    Config.SetConfigKey("serverURL", "http://localhost/orbit");
                    Config.SetConfigKey("publication", "");
                    AddIn.Host.ClickCommand(ThisAddIn.IDs.OpenPanoWindowTool);
                    Assert.Equal(new[] { "Quaderex Mobile Mapping: The Server URL, Username and/or Password are missing, they must be set on login window.",
                        "Quaderex Mobile Mapping: The publication is missing, it must be set on login window." }, dialogs.Shown);
                }
                // Neither refused click may leave the map tool current.
                Assert.Null(ArcMap.Application.CurrentTool);
            });
        }

        [Fact]
        public void ViewersHaveConesThatFollowTheirStateAndGoWhenTheyClose()
        {
            AddIn.Run(() =>
            {
                PanoWindow window = AddIn.Ready();
                Panorama panorama = window.OrbitWebClient.GetPanorama();
                using (new Dialogs())
                {
                    // OpenViewerAtXY returns the new viewer ids, and the first one is taken.
                    string id = panorama.OpenViewerAtXY(155020, 463040, "28992", null)[0];
                    panorama.GetViewer(id).SetPan(90);
                    // Panning the open viewer must leave cone graphics in the FOVs tracker.
                    Assert.NotEmpty(ConeGraphics());
                    Assert.True(panorama.CloseViewer(id));
                }
                // Once the viewer is closed, its cone must be gone from the tracker.
                Assert.Empty(ConeGraphics());
            });
        }

        [Fact]
        public void PhotoPositionsOfTheMapExtentAreDrawn()
        {
            AddIn.Run(() =>
            {
                AddIn.Ready();
                using (new Dialogs())
                    AddIn.Host.ClickCommand(ThisAddIn.IDs.PhotoPositionsForMapExtentBtn);

                IEnvelope extent = ArcMap.Document.ActiveView.Extent;
                List<IGeometry> drawn = ((ScreenDisplayClass)ArcMap.Document.ActiveView.ScreenDisplay).Drawn.Select(d => d.Value).ToList();
                Assert.True(((PhotoPositionsForMapExtentBtn)AddIn.Host.Commands[ThisAddIn.IDs.PhotoPositionsForMapExtentBtn]).ToggleState);
                Assert.Equal(10, drawn.Count);
                Assert.All(drawn.Cast<IPoint>(), p => Assert.True(p.X >= extent.XMin && p.X <= extent.XMax && p.Y >= extent.YMin && p.Y <= extent.YMax));
                using (new Dialogs())
                    AddIn.Host.ClickCommand(ThisAddIn.IDs.PhotoPositionsForMapExtentBtn);
                Assert.Null(ArcGISCommon.PhotoPositions);
            });
        }

        [Fact]
        public void TheOverlayDialogListsOnlyFeatureLayersNotYetOverlaid()
        {
            AddIn.Run(() =>
            {
                PanoWindow window = AddIn.Ready();
                List<string> listed = null;
                using (new Dialogs())
                    window.OrbitWebClient.GetPanorama().OpenViewerAtXY(155020, 463000, "28992", null);
                // get_Layers(null, true) lists the layers recursively, and Next takes the first
                // one, which is then marked as already overlaid.
                ILayer overlaid = ArcMap.Document.FocusMap.get_Layers(null, true).Next();
                ArcGISCommon.dicPanoLayers[overlaid] = new PanoLayerInfo { Name = overlaid.Name };
                // The inspection runs before Dialogs closes the box, so it captures the combo box
                // items while the dialog is open.
                using (new Dialogs(form => listed = form.Controls.OfType<ComboBox>().Single().Items.Cast<string>().ToList()))
                    AddIn.Host.ClickCommand(ThisAddIn.IDs.AddLayer2PanoBtn);

                // The layer marked above must be missing from the list, leaving the two others in
                // this order.
                Assert.Equal(new[] { "Stoepranden", "Percelen" }, listed);
            });
        }

        [Fact]
        public void HelpNeedsAnAddressAndHandsItToTheShell()
        {
            AddIn.Run(() =>
            {
                // Reading Host creates and shows the host if no earlier test did, before Config is
                // touched.
                Assert.NotNull(AddIn.Host);
                Config.SetConfigKey("helpURL", "");
                using (Dialogs dialogs = new Dialogs())
                {
                    AddIn.Host.ClickCommand(ThisAddIn.IDs.HelpBtn);
                    // An empty help address ends in this error dialog instead of a shell call.
                    Assert.Equal(new[] { "Quaderex Mobile Mapping: ERROR 14: Could not Help." }, dialogs.Shown);
                }

                string help = Path.Combine(AddIn.Home, "help.sh"), opened = Path.Combine(AddIn.Home, "opened");
                // The help address becomes a shell script that leaves a marker file behind when
                // run.
                File.WriteAllText(help, "#!/bin/sh\ntouch '" + opened + "'\n");
                // The script needs the execute bit before the shell can run it directly.
                System.Diagnostics.Process.Start("chmod", "+x " + help).WaitForExit();
                Config.SetConfigKey("helpURL", help);
                AddIn.Host.ClickCommand(ThisAddIn.IDs.HelpBtn);
                // The shell runs the script in its own process, so the test waits up to five
                // seconds for the marker file.
                AddIn.Pump(() => File.Exists(opened));
                Assert.True(File.Exists(opened));
            });
        }

        [Fact]
        public void MeasureEventsAreLoggedAndMadeIntoAMeasurement()
        {
            AddIn.Run(() =>
            {
                PanoWindow window = AddIn.Ready();
                ((log4net.Repository.Hierarchy.Hierarchy)log4net.LogManager.GetRepository()).Root.Level = log4net.Core.Level.Debug;
                ((log4net.Repository.Hierarchy.Hierarchy)log4net.LogManager.GetRepository()).RaiseConfigurationChanged(EventArgs.Empty);
                // The add-in's own debug flag is switched on too, next to the log4net level, so
                // the measure events are written to the log.
                Logger.isDebugEnabled = true;
                AxShockwaveFlashObjects.ViewerMovie movie = AddIn.Movie(window);

                // The first point of a line is no line yet.
                movie.UserMeasure("panorama", PanoramaMeasureModes.MeasureDistanceLine, new[] { 155000.0, 463000, 4 });
                // A single point is no line yet, so no geometry is made.
                Assert.Null(ArcGISCommon.Measurements.Geometry);

                // Mono cannot release a non-COM object: the measurement's projection stops there.
                ArgumentException stop = Assert.Throws<ArgumentException>(() =>
                    movie.UserMeasure("panorama", PanoramaMeasureModes.MeasureDistanceLine, new[] { 155000.0, 463000, 4 }, new[] { 155003.0, 463004, 4 }));

                // The stack trace shows that the failure came from ReleaseComObject.
                Assert.Contains("ReleaseComObject", stop.StackTrace);
                Assert.Contains("Got a MeasureStartEvent event, mode = 'measureDistanceLine'", AddIn.Log());
                // The two points differ by 3 and 4, so the horizontal length is sqrt(9 + 16) = 5.
                Assert.Contains("  > LengthXY = 5", AddIn.Log());
                Assert.Equal("polyline", sessionVariable.getMeasureType());
                // The polyline is compared with 5 to six decimals.
                Assert.Equal(5, ((IPolyline)ArcGISCommon.Measurements.Geometry).Length, 6);
            });
        }

        [Fact]
        public void TheSnapshotGoesToTheClipboard()
        {
            AddIn.Run(() =>
            {
                PanoWindow window = AddIn.Ready();
                Panorama panorama = window.OrbitWebClient.GetPanorama();
                // The clipboard is cleared first, so any image found later must come from the
                // snapshot.
                Clipboard.Clear();
                using (Dialogs dialogs = new Dialogs())
                {
                    panorama.GetViewer(panorama.OpenViewerAtXY(155000, 463000, "28992", null)[0]).UpdateSnapshot();
                    Assert.Contains("Orbit Mobile Mapping: Snapshot copied to clipboard.", dialogs.Shown);
                }
                Assert.True(Clipboard.ContainsImage());
            });
        }

        [Fact]
        public void TheAddViewerButtonMakesTheMapToolCurrent()
        {
            AddIn.Run(() =>
            {
                PanoWindow window = AddIn.Ready();
                // The viewer's add-viewer button asks for a new window, makes the map tool current
                // and prompts in the status bar.
                AddIn.Movie(window).UserAddViewer();

                Assert.True(ArcGISCommon.NewPanoWindow);
                Assert.Equal(ThisAddIn.IDs.OpenPanoWindowTool, ArcMap.Application.CurrentTool.Name);
                Assert.Equal("Click on map to open new panorama...", ArcMap.Application.StatusBar.Message[0]);
            });
        }

        [Fact]
        public void OpeningADocumentOffersTheGeographicTransformations()
        {
            AddIn.Run(() =>
            {
                AddIn.Ready();
                using (Dialogs dialogs = new Dialogs())
                {
                    // Opening a document starts the chooser for geographic transformations.
                    AddIn.Host.Application.MxDocument.Open(AddIn.Host.Application.MxDocument.FocusMap);
                    // Mono cannot create a class by its ProgID, so the chooser stops before its list is made.
                    Assert.Equal(": Unmanaged activation is not supported", dialogs.Shown.Single());
                }
            });
        }

        /// <summary>
        /// Reads the cone graphics from the private tracker of the FOVs layer through reflection.
        /// </summary>
        private static IEnumerable<object> ConeGraphics()
        {
            // When no FOVs layer exists, there are no cones, so an empty sequence is returned.
            if (ArcGISCommon.FOVs == null)
                return new object[0];
            object tracker = typeof(Quaderex.CustomLayers.FOVs).GetField("m_FOVGraphicTracker", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(ArcGISCommon.FOVs);
            // Each value of the tracker's graphics dictionary is one cone graphic.
            return ((ESRI.ArcGIS.EngineCore.GraphicTracker)tracker).Graphics.Values;
        }
    }
}
