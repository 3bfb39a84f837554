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
            // The movie sends numbers as boxed doubles, so the value is converted rather than
            // unboxed. A missing key throws KeyNotFoundException. The same applies to the length,
            // height and width getters.
            return System.Convert.ToSingle(this.properties["area"]);
        }
        /// <summary>
        /// GetLength function. Returns: float representation of the length of a Panorama measurement.
        /// </summary>
        public float GetLength() {
            return System.Convert.ToSingle(this.properties["length"]);
        }
        /// <summary>
        /// GetHeight function. Returns: float representation of the height of a Panorama measurement.
        /// </summary>
        public float GetHeight() {
            return System.Convert.ToSingle(this.properties["height"]);
        }
        /// <summary>
        /// GetWidth function. Returns: float representation of the width of a Panorama measurement.
        /// </summary>
        public float GetWidth() {
            return System.Convert.ToSingle(this.properties["width"]);
        }
        /// <summary>
        /// GetProperties function. Returns: the measurement values as the movie sent them.
        /// </summary>
        public Dictionary<string, object> GetProperties() {
            return this.properties;
        }
        /// <summary>
        /// GetCoordinate function. Returns: the measured point, or null when the measurement has none.
        /// </summary>
        public Coordinate GetCoordinate() {
            if(!this.properties.ContainsKey("coordinate") || this.properties["coordinate"] == null) {
                return null;
            }
            return new Coordinate((Dictionary<string, object>)this.properties["coordinate"]);
        }
        /// <summary>
        /// GetCoordinates function. Returns: the measured points, or null when the measurement has none.
        /// </summary>
        public List<Coordinate> GetCoordinates() {
            if(!this.properties.ContainsKey("coordinates") || this.properties["coordinates"] == null) {
                return null;
            }
            List<Coordinate> coordinates = new List<Coordinate>();
            foreach(Dictionary<string, object> coordinate in (List<object>)this.properties["coordinates"]) {
                coordinates.Add(new Coordinate(coordinate));
            }
            return coordinates;
        }
        /// <summary>
        /// The error, length and area getters return -1 when the measurement has no such value.
        /// </summary>
        public double GetErrorXYZ() {
            return GetValue("errorXYZ");
        }
        public double GetErrorXY() {
            return GetValue("errorXY");
        }
        public double GetErrorZ() {
            return GetValue("errorZ");
        }
        public double GetLengthXY() {
            return GetValue("lengthXY");
        }
        public double GetLengthXYZ() {
            return GetValue("lengthXYZ");
        }
        public double GetAreaXY() {
            return GetValue("areaXY");
        }
        public double GetAreaXYZ() {
            return GetValue("areaXYZ");
        }
        private double GetValue(string key) {
            if(!this.properties.ContainsKey(key) || this.properties[key] == null) {
                return -1;
            }
            return (double)this.properties[key];
        }
    }
}
