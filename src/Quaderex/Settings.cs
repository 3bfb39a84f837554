/*
 * Holds a fixed set of string keys for settings, exposed as static fields so callers pass a named
 * field instead of typing the literal, and each key's text is exactly its field name.
 */
namespace Quaderex
{
    public class Settings
    {
        /// <summary>
        /// The private constructor stops instances from being created, so the class is used only
        /// through its static fields.
        /// </summary>
        private Settings()
        {

        }

        /// <summary>
        /// Because each value matches its field name, renaming a field without changing its string
        /// leaves the key text as it was.
        /// </summary>
        public static string OpenViewerCount = "OpenViewerCount";

        public static string ZoomScrollDirection = "ZoomScrollDirection";

        public static string Locale = "Locale";

        public static string TriangulationMeasurementCount = "TriangulationMeasurementCount";

        public static string AddOverlaysToSnapshots = "AddOverlaysToSnapshots";

        public static string MapPosition = "MapPosition";

        public static string ViewerLayout = "ViewerLayout";

        public static string ViewDepth = "ViewDepth";

        public static string ApplyStartupParametersOnLoad = "ApplyStartupParametersOnLoad";

        /// <summary>
        /// These three keys share a prefix and are separate keys.
        /// </summary>
        public static string PanoramaTiltMin = "PanoramaTiltMin";

        public static string PanoramaTiltMax = "PanoramaTiltMax";

        public static string PanoramaTiltStandard = "PanoramaTiltStandard";

        public static string PanoramaSnapshotWidth = "PanoramaSnapshotWidth";

        public static string PanoramaSnapshotHeight = "PanoramaSnapshotHeight";

        public static string PanoramaFollowFocus = "PanoramaFollowFocus";

        public static string ObliqueFollowFocus = "ObliqueFollowFocus";

        public static string ObliqueFollowZoom = "ObliqueFollowZoom";

        public static string ObliqueRenderFootprints = "ObliqueRenderFootprints";

        public static string ObliqueDefaultZoomFactor = "ObliqueDefaultZoomFactor";

        public static string ObliqueViewerSelection = "ObliqueViewerSelection";

        public static string ObliqueKeepNorthUp = "ObliqueKeepNorthUp";
    }
}
