/*
 * Checks two add-in rules that read shared static state. The first is whether a panorama can be
 * shown, which depends on the control held in ArcGISCommon.QuaderexPanoControl and two flags on
 * it. The second is which field-of-view colour Config picks from a category, a photo and a project
 * label. Each test runs its body through AddIn.Run after logging in. The colour test turns a
 * project label off and back on, so later tests see the label in use again.
 */
using System.Collections.Generic;
using BririTix;
using Xunit;

namespace Quaderex.AddIn.Tests
{
    public class PanoramaRulesTests
    {
        [Fact]
        public void APanoramaIsViableOnlyWithAReadyViewerAndAPublication()
        {
            AddIn.Run(() =>
            {
                PanoWindow window = AddIn.Login();
                ArcGISCommon.QuaderexPanoControl = null;
                // The checks walk five cases: no control, neither flag, only orbitReady, both
                // flags, and only publicationLoaded; only a set control with both flags true is
                // viable.
                Assert.False(ArcGISCommon.CheckPanoramaViability());
                ArcGISCommon.QuaderexPanoControl = window;
                window.orbitReady = false;
                window.publicationLoaded = false;
                Assert.False(ArcGISCommon.CheckPanoramaViability());
                window.orbitReady = true;
                Assert.False(ArcGISCommon.CheckPanoramaViability());
                window.publicationLoaded = true;
                Assert.True(ArcGISCommon.CheckPanoramaViability());
                window.orbitReady = false;
                Assert.False(ArcGISCommon.CheckPanoramaViability());
            });
        }

        [Fact]
        public void FovColoursComeFromTheProjectLabelsOrFallBack()
        {
            AddIn.Run(() =>
            {
                Panorama panorama = AddIn.Login().OrbitWebClient.GetPanorama();
                PanoramaPhoto photo = null;
                // The handler keeps the first photo found, and the assertions below rely on the
                // search having raised the event before SearchPhotoPositionsNearby returns.
                panorama.SearchPhotoPositionsEvents += (owc, e) => photo = e.GetList()[0];
                panorama.SearchPhotoPositionsNearby(155000, 463040, "28992", 1);

                Assert.Equal(new byte[] { 230, 120, 20 }, Fov("cone", photo, null));
                Assert.Equal(new byte[] { 34, 148, 71 }, Fov("lijn", null, "Rondrit 2015"));
                Assert.Equal(new byte[] { 34, 71, 148 }, Fov("lijn", null, "Rondrit 1999"));
                Assert.Equal(new byte[] { 34, 71, 148 }, Fov("punt", null, null));
                Assert.Equal(new byte[] { 230, 120, 20 }, Fov("default", null, null));
                panorama.SetProjectLabelUse("Rondrit 2016", false);
                // With Rondrit 2016 out of use, the default category yields the triple asserted
                // above for Rondrit 2015, so the default follows which labels are in use.
                Assert.Equal(new byte[] { 34, 148, 71 }, Fov("default", null, null));
                panorama.SetProjectLabelUse("Rondrit 2016", true);
            });
        }

        /// <summary>
        /// GetFovColor returns nothing and leaves its result in the static fovR, fovG and fovB
        /// fields, so they must be read right after the call; packing them into one array lets
        /// Assert.Equal compare all three at once.
        /// </summary>
        private static byte[] Fov(string category, PanoramaPhoto photo, string label)
        {
            Config.GetFovColor(category, photo, label);
            return new[] { Config.fovR, Config.fovG, Config.fovB };
        }
    }
}
