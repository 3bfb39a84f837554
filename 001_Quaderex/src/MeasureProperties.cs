using System.Collections.Generic;


namespace Quaderex {
    /// <summary>
    /// This wraps a dictionary of measurement values. Every getter reads the dictionary at call
    /// time, so no key is required until its getter is called.
    /// </summary>
    public class MeasureProperties {
        private Dictionary<string, object> properties;
        internal MeasureProperties(Dictionary<string, object> properties) {
            this.properties = properties;
        }
        /// <summary>
        /// GetArea function. Returns: float representation of the area of a Panorama measurement.
        /// </summary>
        public float GetArea() {
            // Unboxing requires the stored object to be exactly a float. A boxed double or int
            // throws InvalidCastException, and a missing key throws KeyNotFoundException. The same
            // applies to the length, height and width getters.
            return (float) this.properties["area"];
        }
        /// <summary>
        /// GetLength function. Returns: float representation of the length of a Panorama measurement.
        /// </summary>
        public float GetLength() {
            return (float)this.properties["length"];
        }
        /// <summary>
        /// GetHeight function. Returns: float representation of the height of a Panorama measurement.
        /// </summary>
        public float GetHeight() {
            return (float)this.properties["height"];
        }
        /// <summary>
        /// GetWidth function. Returns: float representation of the width of a Panorama measurement.
        /// </summary>
        public float GetWidth() {
            return (float)this.properties["width"];
        }
    }
}
