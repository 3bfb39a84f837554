namespace Quaderex {
    /// <summary>
    /// PanoramaMeasureModes defines the mode options that can be passed to the StartMeasureMode and ChangeMeasureMode API functions. It is recommended that you 
    /// extend the PanoramaMeasureModes class, and store your custom options in there. Example usage of the constructed class to start measurement:
    /// <example><code>
    /// panoramaViewer.StartMeasureMode(PanoramaMeasureModes.MeasureDistanceTri);
    /// </code></example>
    /// </summary>
    public class PanoramaMeasureModes {
        /// <summary>
        /// The private constructor keeps this class from being instantiated, and it also means the
        /// class cannot be extended from outside, since a derived class needs an accessible base
        /// constructor. The mode values are public static fields rather than constants, so any code
        /// can reassign them at runtime, and every caller then sees the new string.
        /// </summary>
        private PanoramaMeasureModes() {}
        
        /// <summary>
        /// Measurement mode constant for the "point" measure feature.
        /// </summary>
        public static string MeasurePoint = "measurePoint";

        /// <summary>
        /// Measurement mode constant for the "drop-point" measure feature.
        /// </summary>
        public static string MeasurePointDrop = "measurePointDrop";

        /// <summary>
        /// Measurement mode constant for the "distance - straight line" measure feature.
        /// </summary>
        public static string MeasureDistanceLine = "measureDistanceLine";

        /// <summary>
        /// Measurement mode constant for the "distance - base line" measure feature.
        /// </summary>
        public static string MeasureDistanceBase = "measureDistanceBase";

        /// <summary>
        /// Measurement mode constant for the "distance - three surface" measure feature.
        /// </summary>
        public static string MeasureDistanceTri = "measureDistanceTri";

        /// <summary>
        /// Measurement mode constant for the "distance - polyline" measure feature.
        /// </summary>
        public static string MeasurePolyline = "measurePolyline";

        /// <summary>
        /// Measurement mode constant for the "area" measure feature.
        /// </summary>
        public static string MeasureAreaFree = "measureAreaFree";

        /// <summary>
        /// Measurement mode constant for the "volume" measure feature.
        /// </summary>
        public static string MeasureVolume = "measureVolume";
    }
}
