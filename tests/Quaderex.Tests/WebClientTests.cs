/*
 * Checks the OrbitWebClient itself. The tests cover the ready handshake with its container,
 * failure when the movie file is missing, calls by name and the types of their results, and the
 * publication session with its login configuration. They also cover the licence check, how
 * incoming event calls are filtered, and WKT layers with selection. Each test makes its own
 * ReadyClient, some without starting it, and records events through handlers. Parallel runs are
 * turned off for the assembly because one test moves the shared movie file away while it runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Quaderex.Tests
{
    public class WebClientTests
    {
        [Fact]
        public void CallsBeforeReadyThrowAndReadyReachesTheContainer()
        {
            // Passing false skips InitializeOrbit, so the client is not yet ready and API calls
            // throw SystemException.
            ReadyClient c = new ReadyClient(start: false);
            Assert.Throws<SystemException>(() => c.Client.GetVersion());
            Assert.Null(c.Ready);

            // The container's ProcessOrbitReady has been called with this same client by the time
            // InitializeOrbit returns.
            c.Client.InitializeOrbit(c);

            Assert.Same(c.Client, c.Ready);
            Assert.Equal("11.1.0 stand-in", c.Client.GetVersion());
        }

        [Fact]
        public void InitializeOrbitWithoutTheMovieFileThrows()
        {
            // The constructor has copied the movie into Application.StartupPath, which is the file
            // moved away here.
            ReadyClient c = new ReadyClient(start: false);
            string swf = Path.Combine(Application.StartupPath, "WebClient_api.swf");
            File.Move(swf, swf + ".away");
            try
            {
                // Without the movie file, InitializeOrbit throws and the container never hears
                // that the client is ready.
                Assert.Throws<SystemException>(() => c.Client.InitializeOrbit(c));
                Assert.Null(c.Ready);
            }
            finally
            {
                // The finally block puts the file back even when an assert fails, so the tests
                // that follow still find the movie.
                File.Move(swf + ".away", swf);
            }
        }

        [Fact]
        public void CallsByNameAndResultsOfEachTypeComeBack()
        {
            ReadyClient c = new ReadyClient();
            // CallOrbitMethod calls a movie method by its name, with null as the argument list,
            // and returns its result as is.
            Assert.Equal("October 6, 2015", c.Client.CallOrbitMethod("getVersionDate", null));
            // Before any publication is loaded, the CRS is null.
            Assert.Null(c.Client.GetPublicationCRS());
            c.Client.SetSetting("Locale", "nl_NL");
            Assert.Equal("nl_NL", c.Client.GetSetting("Locale"));
            // A setting that was never set returns null.
            Assert.Null(c.Client.GetSetting("ViewDepth"));
            c.Client.SetMapVisible(false);
            Assert.False(c.Client.GetMapVisible());
            c.Client.SetMapVisible(true);
            Assert.True(c.Client.GetMapVisible());

            string[] ids = c.Client.GetPanorama().OpenViewerAtXY(155012, 463001, "28992", null);
            PanoramaViewer viewer = c.Client.GetPanorama().GetViewer(ids[0]);
            PanoramaPhoto photo = viewer.GetPhoto();

            Assert.Equal(new[] { "1" }, ids);
            // With null loading options the viewer opens at a FOV of 90.
            Assert.Equal(90.0, viewer.GetFOV());
            Assert.Equal("1002", photo.PhotoId);
            Assert.Equal(155010.0, photo.Location.x);
            Assert.Equal(2.3, photo.CameraHeight);
            // The timestamp comes back as a string, not a parsed date.
            Assert.Equal("2015-05-12T10:01:00", photo.Timestamp);
        }

        [Fact]
        public void SessionConnectsLoadsAndClosesAPublication()
        {
            ReadyClient c = new ReadyClient();
            List<string> events = new List<string>();
            // The first CheckConnection, made before a server and credentials are set, is refused
            // with a fault; the same call then succeeds after both are given.
            c.Client.CheckConnectionEvents += (o, e) => events.Add(e.IsSuccess() ? "connected" : "refused: " + e.GetFault().FaultString);
            c.Client.LoadPublicationEvents += (o, e) => events.Add("loaded " + e.GetPublicationName());
            c.Client.ClosePublicationEvents += (o, e) => events.Add("closed " + e.GetPublicationName());
            c.Client.LoginConfigurationChangedEvents += (o, e) => events.Add("login changed");

            c.Client.CheckConnection();
            c.Client.SetServer("http://localhost/orbit");
            c.Client.SetCredentials("anna", "secret");
            c.Client.CheckConnection();
            c.Client.LoadPublication("Amersfoort", new Options());
            Assert.Equal("28992", c.Client.GetPublicationCRS());
            // The login configuration is built as XML from the server, credentials and loaded
            // publication given earlier.
            Assert.Equal("<LoginConfiguration><URL>http://localhost/orbit</URL><Username>anna</Username><Password>secret</Password><PublicationName>Amersfoort</PublicationName></LoginConfiguration>", c.Client.GetLoginConfiguration());
            // Setting the login configuration raises the login-changed event and replaces the user
            // name, as shown after ClosePublication.
            c.Client.SetLoginConfiguration("<LoginConfiguration><Username>bert</Username></LoginConfiguration>");
            c.Client.ClosePublication();

            Assert.Equal(new[] { "refused: No server URL or username is set", "connected", "loaded Amersfoort", "login changed", "closed Amersfoort" }, events);
            Assert.Contains("<Username>bert</Username>", c.Client.GetLoginConfiguration());
            // Closing the publication clears its CRS again, while SetCRS below works without one.
            Assert.Null(c.Client.GetPublicationCRS());
            c.Client.SetCRS("28992");
            Assert.Equal("28992", c.Client.GetCRS());
        }

        [Fact]
        public void StartupParametersOpenTheLoadedPublicationAtItsStartPhoto()
        {
            ReadyClient c = new ReadyClient();
            Panorama panorama = c.Client.GetPanorama();

            // Without a loaded publication, applying the startup parameters opens no viewer.
            c.Client.ApplyPublicationStartupParameters();
            Assert.Empty(panorama.GetViewerIds());
            c.Client.LoadPublication("Amersfoort 2016");
            c.Client.ApplyPublicationStartupParameters();

            // After loading, the startup parameters open exactly one viewer at photo 1006.
            Assert.Equal("1006", panorama.GetViewer(panorama.GetViewerIds().Single()).GetPhoto().PhotoId);
        }

        [Fact]
        public void AFailedPublicationLoadCarriesItsFault()
        {
            ReadyClient c = new ReadyClient();
            LoadPublicationEvent failure = null;
            c.Client.LoadPublicationEvents += (o, e) => failure = e;

            c.Client.LoadPublication("Nowhere");

            // An unknown name raises the load event as a failure, with no publication name and a
            // fault naming the request, and the CRS stays null.
            Assert.True(failure.IsFailure());
            Assert.Null(failure.GetPublicationName());
            Assert.Equal("The publication 'Nowhere' does not exist", failure.GetFault().FaultString);
            Assert.Null(c.Client.GetPublicationCRS());
        }

        [Fact]
        public void TheLicenceCheckIsRefused()
        {
            ReadyClient c = new ReadyClient();
            CheckLicenseEvent licence = null;
            c.Client.CheckLicenseEvents += (o, e) => licence = e;
            c.Client.SetDeveloperId("developer");
            c.Client.SetProductId("product");

            c.Client.CheckLicense();

            // The licence comes back revoked, not granted, and with no module list.
            Assert.True(licence.IsRevoked());
            Assert.False(licence.IsGranted());
            Assert.Null(licence.GetLicenseModules());
        }

        [Fact]
        public void UnknownAndValuelessEventsAreIgnored()
        {
            ReadyClient c = new ReadyClient();
            c.Client.SetDebug(true);
            int raised = 0;
            c.Client.SelectedObjectChangedEvents += (o, e) => raised++;

            // An event name the client does not know raises nothing.
            c.Client.GetFlashViewer().RaiseFlashCall("<invoke name=\"WebClientEvent_FV\" returntype=\"xml\"><arguments><string>somethingElse</string><array><property id=\"0\"><object></object></property></array></arguments></invoke>");
            // A selectedObjectChanged call with no argument array is ignored.
            c.Client.GetFlashViewer().RaiseFlashCall("<invoke name=\"WebClientEvent_FV\" returntype=\"xml\"><arguments><string>selectedObjectChanged</string></arguments></invoke>");
            // A selectedObjectChanged call whose object is null does raise the event once, which
            // is why the count is 1; deselecting works the same way, as the layer test shows.
            c.Client.GetFlashViewer().RaiseFlashCall("<invoke name=\"WebClientEvent_FV\" returntype=\"xml\"><arguments><string>selectedObjectChanged</string><array><property id=\"0\"><object><property id=\"object\"><null/></property></object></property></array></arguments></invoke>");

            Assert.Equal(1, raised);
        }

        [Fact]
        public void WktLayersTakeALegendAndAttributesAndNamesAreNotReused()
        {
            ReadyClient c = new ReadyClient();
            LegendParameters legend = new LegendParameters();
            legend.SetLineColor("255.0.0");
            legend.SetLineWidth(2);
            List<AttributeDefinition> definitions = new List<AttributeDefinition> { new AttributeDefinition("name", AttributeType.TYPE_STRING), new AttributeDefinition("lanes", AttributeType.TYPE_INT) };
            ObjectHolder selected = null;
            c.Client.SelectedObjectChangedEvents += (o, e) => selected = e.GetObject();

            // Attribute rows follow the order of the definitions, so "Stadsring" fills name and 2
            // fills lanes.
            Assert.True(c.Client.AddWKTLayer("roads", "LINESTRING (0 0, 10 10)", "28992", legend, definitions, new List<List<object>> { new List<object> { "Stadsring", 2 } }));
            // A layer name already in use is refused, even with a different geometry.
            Assert.False(c.Client.AddWKTLayer("roads", "POINT (1 1)", "28992"));
            Assert.True(c.Client.AddWKTToWKTLayer("roads", "LINESTRING (5 5, 6 6)", "28992", new List<List<object>> { new List<object> { "Zuidsingel", 1 } }));
            // Adding to a layer that does not exist returns false.
            Assert.False(c.Client.AddWKTToWKTLayer("rivers", "POINT (1 1)", "28992"));
            // The index starts at 0, so 1 selects the second feature, the one added by
            // AddWKTToWKTLayer.
            c.Movie.UserSelect("roads", 1);

            Assert.Equal("roads", selected.LayerName);
            Assert.Equal("LINESTRING (5 5, 6 6)", selected.Spatial);
            Assert.Equal("Zuidsingel", selected.Attributes["name"]);
            // The integer lanes value comes back as the double 1.0.
            Assert.Equal(1.0, selected.Attributes["lanes"]);
            Assert.Equal("Zuidsingel", c.Client.GetSelectedObject().Attributes["name"]);
            // Selecting with a null layer clears the selection, so both the event object and
            // GetSelectedObject become null.
            c.Movie.UserSelect(null, 0);
            Assert.Null(selected);
            Assert.Null(c.Client.GetSelectedObject());
            // RemoveLayer returns true only while the layer exists, so a second removal returns
            // false.
            Assert.True(c.Client.RemoveLayer("roads"));
            Assert.False(c.Client.RemoveLayer("roads"));
        }
    }
}
