/*
 * Drives the Panorama and Oblique modules of a started web client and checks what their searches,
 * viewers, project labels and measurements return and which events they raise. Each test builds
 * its own ReadyClient, which initializes the client when it is constructed. The tests subscribe
 * handlers that keep the last event or append a line to a list. They then call the API, or make
 * the movie act as a user through ViewerMovie. The asserts read results straight after each call,
 * so they rely on every event having been raised before the call that causes it returns.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Xunit;

namespace Quaderex.Tests
{
    public class PanoramaTests
    {
        [Fact]
        public void PhotoPositionAndCoverageSearchesDeliverWhatLiesInTheBox()
        {
            // The default start argument makes the constructor call InitializeOrbit, so the
            // modules can be used at once.
            ReadyClient c = new ReadyClient();
            Panorama panorama = c.Client.GetPanorama();
            SearchPhotoPositionsEvent positions = null;
            SearchCoveragesEvent coverages = null;
            panorama.SearchPhotoPositionsEvents += (o, e) => positions = e;
            panorama.SearchCoveragesEvents += (o, e) => coverages = e;

            // The box runs from 155005,462990 to 155025,463050, and the returned request number is
            // what the event must carry back.
            int first = panorama.SearchPhotoPositions(155005, 462990, 155025, 463050, "28992");
            Assert.Equal(new[] { "1002", "1003", "1007", "1008" }, positions.GetList().Select(p => p.PhotoId));
            // The identifier lets a handler match an answer to the request that produced it.
            Assert.Equal(first, positions.GetRequestIdentifier());
            // The same handler is reused, so positions now holds only the nearby result and the
            // box result is discarded.
            panorama.SearchPhotoPositionsNearby(155040, 463000, "28992", 10);
            Assert.Equal(new[] { "1004", "1005" }, positions.GetList().Select(p => p.PhotoId));
            panorama.SearchCoverages(new List<string> { "Rondrit 2016" }, 154990, 463030, 155005, 463050, "28992");

            Assert.True(coverages.IsSuccess());
            PanoramaCoverage coverage = Assert.Single(coverages.GetList());
            Assert.Equal("Rondrit 2016", coverage.LabelName);
            Assert.Equal(5, coverage.Paths[0].Count);
            // The fifth point has x 155040, outside the searched x range of 154990 to 155005, so
            // coverage paths are not clipped to the box; the points also carry a z value.
            Assert.Equal(155040.0, coverage.Paths[0][4].x);
            Assert.Equal(4.4, coverage.Paths[0][4].z);
        }

        [Fact]
        public void OpeningAViewerRaisesItsEventsAndItsViewReadsBack()
        {
            ReadyClient c = new ReadyClient();
            Panorama panorama = c.Client.GetPanorama();
            List<string> events = new List<string>();
            // Each handler appends a line, so the list records the exact order in which the events
            // fired.
            panorama.OpenPanoramaViewerEvents += (o, e) => events.Add("opened " + e.GetViewerId());
            panorama.ChangePanoramaViewerPhotoEvents += (o, e) => events.Add("photo " + e.GetViewerId() + " " + e.GetPanoramaPhoto().PhotoId);
            panorama.ChangePanoramaViewerStateEvents += (o, e) => events.Add("state " + e.GetViewerId() + " " + e.GetPan() + " " + e.GetTilt() + " " + e.GetFOV());
            panorama.ClosePanoramaViewerEvents += (o, e) => events.Add("closed " + e.GetViewerId());
            PanoramaLoadingOptions options = new PanoramaLoadingOptions();
            // The 60 set here is the FOV reported in every state event below.
            options.SetFOV(60);

            // OpenViewerAtXY returns an array of viewer ids, and Single also asserts that exactly
            // one viewer opened.
            string id = panorama.OpenViewerAtXY(155031, 463002, "28992", options).Single();
            PanoramaViewer viewer = panorama.GetViewer(id);
            viewer.SetPan(45);
            viewer.SetTilt(-5);
            viewer.LoadPhotoById("1006");
            Assert.Equal(45.0, viewer.GetPan());
            Assert.Equal(-5.0, viewer.GetTilt());
            panorama.OpenViewerById("1001", null);

            // Opening at XY fires opened and photo 1004; each of SetPan and SetTilt fires its own
            // state event; LoadPhotoById fires photo 1006. OpenViewerById then closes viewer 1 and
            // opens a new one under the same id "1".
            Assert.Equal(new[] { "opened 1", "photo 1 1004", "state 1 45 0 60", "state 1 45 -5 60", "photo 1 1006", "closed 1", "opened 1", "photo 1 1001" }, events);
            Assert.Equal(new[] { "1" }, panorama.GetViewerIds());
            // Near 150000,460000 no viewer id comes back, and the next two lines show no viewer
            // was added.
            Assert.Empty(panorama.OpenViewerAtXY(150000, 460000, "28992", null));
            // CloseViewer returns true for an open id and leaves no viewers behind.
            Assert.True(panorama.CloseViewer("1"));
            Assert.Empty(panorama.GetViewerIds());
        }

        [Fact]
        public void PhotosOpenAddedOrInTheFirstViewer()
        {
            ReadyClient c = new ReadyClient();
            Panorama panorama = c.Client.GetPanorama();

            panorama.OpenPhotoByXY(155000, 463000, "28992", null);
            panorama.OpenPhotoById("1007", null);
            panorama.OpenPhotoByLatLon(52.15517, 5.387798, null, "replace");

            // With a null mode, each of the first two calls adds a viewer, giving ids 1 and 2; the
            // "replace" mode loads into viewer 1 instead of adding a third.
            Assert.Equal(new[] { "1", "2" }, panorama.GetViewerIds());
            Assert.Equal("1005", panorama.GetViewer("1").GetPhoto().PhotoId);
            Assert.Equal("1007", panorama.GetViewer("2").GetPhoto().PhotoId);
        }

        [Fact]
        public void ViewersLookAtAPointAndTakeSnapshots()
        {
            ReadyClient c = new ReadyClient();
            Panorama panorama = c.Client.GetPanorama();
            string snapshotOf = null;
            panorama.UpdatePanoramaViewerSnapshotEvents += (o, e) => snapshotOf = e.GetViewerId();
            PanoramaViewer viewer = panorama.GetViewer(panorama.OpenViewerAtXY(155000, 463000, "28992", null)[0]);

            // A pan of 0 toward a point straight up the y axis, and 90 toward one along x, puts
            // the camera at 155000,463000, with pan measured from +y toward +x.
            viewer.LookAtXY(155000, 463010, "28992");
            Assert.Equal(0.0, viewer.GetPan(), 6);
            // The target is 10 away horizontally and the tilt comes out at 45, so it lies 10 above
            // the camera's eye, which puts the eye at a height of 4.
            viewer.LookAtXYZ(155010, 463000, 14, "28992");
            Assert.Equal(90.0, viewer.GetPan(), 6);
            Assert.Equal(45.0, viewer.GetTilt(), 6);
            viewer.UpdateSnapshot();

            Assert.Equal("1", snapshotOf);
            // GetSnapshot returns base64 image bytes, which are decoded here and opened as an
            // image to check its width.
            using (Image snapshot = Image.FromStream(new MemoryStream(Convert.FromBase64String(viewer.GetSnapshot()))))
                Assert.Equal(64, snapshot.Width);
        }

        [Fact]
        public void ProjectLabelsHaveColoursAndTheirUseFiltersPhotos()
        {
            ReadyClient c = new ReadyClient();
            Panorama panorama = c.Client.GetPanorama();
            string changed = null;
            panorama.ChangePanoramaProjectLabelUseEvents += (o, e) => changed = e.GetProjectLabel();
            // The photo nearest 155000,463040 belongs to Rondrit 2016 while that label is in use.
            PanoramaPhoto photo = panorama.GetViewer(panorama.OpenViewerAtXY(155000, 463040, "28992", null)[0]).GetPhoto();

            Assert.Equal(new[] { "Rondrit 2015", "Rondrit 2016" }, panorama.GetProjectLabels());
            Assert.Equal("Rondrit 2016", panorama.FindProjectLabelForPhoto(photo));
            // Label colours come back as one string of three dot-separated numbers.
            Assert.Equal("230.120.20", panorama.GetProjectLabelColor("Rondrit 2016"));
            // Changing a label's use raises ChangePanoramaProjectLabelUseEvents with that label's
            // name.
            panorama.SetProjectLabelUse("Rondrit 2016", false);

            Assert.Equal("Rondrit 2016", changed);
            Assert.False(panorama.GetProjectLabelUse("Rondrit 2016"));
            Assert.True(panorama.GetProjectLabelUse("Rondrit 2015"));
            // Opening at the same point again now yields photo 1001, so photos of a label out of
            // use are skipped when choosing a photo.
            Assert.Equal("1001", panorama.GetViewer(panorama.OpenViewerAtXY(155000, 463040, "28992", null)[0]).GetPhoto().PhotoId);
            // The result is true at 463010 but false at 463200, 200 units further along y.
            Assert.True(panorama.SetFocusCoordinate(155000, 463010, "28992", true));
            Assert.False(panorama.SetFocusCoordinate(155000, 463200, "28992", true));
        }

        [Fact]
        public void MeasureEventsReachTheirOwnModule()
        {
            ReadyClient c = new ReadyClient();
            List<string> events = new List<string>();
            MeasureProperties completed = null;
            Map map = c.Client.GetMap();
            Panorama panorama = c.Client.GetPanorama();
            map.MeasureStartEvents += (o, e) => events.Add("map start " + e.GetMode());
            map.MeasureUpdateEvents += (o, e) => events.Add("map update " + e.GetProperties().GetLengthXY());
            map.MeasureCompleteEvents += (o, e) => events.Add("map complete " + e.GetMode());
            map.MeasureClearEvents += (o, e) => events.Add("map clear " + e.GetMode());
            panorama.MeasureStartEvents += (o, e) => events.Add("panorama start " + e.GetMode());
            panorama.MeasureStopEvents += (o, e) => events.Add("panorama stop " + e.GetMode());
            panorama.MeasureCompleteEvents += (o, e) => completed = e.GetProperties();

            // This is a map measure from 0,0 to 3,4, so its XY length is the 3-4-5 hypotenuse, 5,
            // as the update line shows.
            c.Movie.UserMeasure("map", MapMeasureModes.MeasureDistance, new[] { 0.0, 0, 0 }, new[] { 3.0, 4, 0 });
            c.Movie.UserClearMeasure("map", MapMeasureModes.MeasureDistance);
            // The panorama must be put in measuring mode before the user measure, and
            // StopMeasuring then raises the stop event.
            panorama.StartMeasuring(PanoramaMeasureModes.MeasureAreaFree);
            c.Movie.UserMeasure("panorama", PanoramaMeasureModes.MeasureAreaFree, new[] { 0.0, 0, 0 }, new[] { 4.0, 0, 0 }, new[] { 4.0, 3, 3 });
            panorama.StopMeasuring();

            // The map measure raises only map events and the panorama one only panorama events; no
            // event crosses to the other module.
            Assert.Equal(new[] { "map start measureDistance", "map update 5", "map complete measureDistance", "map clear measureDistance", "panorama start measureAreaFree", "panorama stop measureAreaFree" }, events);
            // For the triangle 0,0,0 / 4,0,0 / 4,3,3, the plan area is half of 4 by 3, which is 6.
            // The 3D area is half the length of the cross product (0,-12,12), which is 6·√2, that
            // is √72. The height is the z span from 0 to 3.
            Assert.Equal(6.0, completed.GetAreaXY(), 6);
            Assert.Equal(Math.Sqrt(72), completed.GetAreaXYZ(), 6);
            Assert.Equal(3.0f, completed.GetHeight());
            // An area measure has no single coordinate; its three points come back as a list, and
            // the XY error is -1.
            Assert.Null(completed.GetCoordinate());
            Assert.Equal(3, completed.GetCoordinates().Count);
            Assert.Equal(-1.0, completed.GetErrorXY());
            // The complete handler is still attached after StopMeasuring, so this distance
            // replaces completed. Its width of 5 is the plan distance from 0,0 to 3,4, which
            // ignores the z of 2.
            c.Movie.UserMeasure("panorama", PanoramaMeasureModes.MeasureDistanceTri, new[] { 0.0, 0, 0 }, new[] { 3.0, 4, 2 });
            Assert.Equal(5.0f, completed.GetWidth());
        }

        [Fact]
        public void TheObliqueModuleFollowsItsFocus()
        {
            ReadyClient c = new ReadyClient();
            Oblique oblique = c.Client.GetOblique();
            List<string> events = new List<string>();
            oblique.ChangeObliqueFocusCoordinateEvents += (o, e) => events.Add("focus " + e.GetCoordinate().x + " " + e.GetCoordinateCRS());
            oblique.ChangeObliqueViewerPhotoEvents += (o, e) => events.Add("photo " + e.GetViewerId() + " " + (e.GetObliquePhoto() != null));
            oblique.UpdateObliqueViewerSnapshotEvents += (o, e) => events.Add("snapshot " + e.GetViewerId());
            Assert.Null(oblique.GetFocusCoordinate());

            // Setting the focus opens an oblique viewer by itself, with an id in the form "o1"
            // unlike the panorama ids.
            oblique.SetFocusCoordinate(155030, 463030, "28992", false);
            ObliqueViewer viewer = oblique.GetViewer(oblique.GetViewerIds().Single());
            viewer.SetZoomFactor(2.5);
            viewer.SetTilt(30);
            viewer.UpdateSnapshot();

            // Only three lines arrive, so SetZoomFactor and SetTilt raise none of the subscribed
            // events, although their values still read back.
            Assert.Equal(new[] { "focus 155030 28992", "photo o1 True", "snapshot o1" }, events);
            Assert.Equal(155030.0, oblique.GetFocusCoordinate().x);
            Assert.NotNull(viewer.GetPhoto());
            Assert.Equal(2.5, viewer.GetZoomFactor());
            Assert.Equal(30.0, viewer.GetTilt());
            // Focusing the oblique module opens no panorama viewer.
            Assert.Empty(c.Client.GetPanorama().GetViewerIds());
        }
    }
}
