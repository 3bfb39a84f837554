using System.Collections.Generic;


namespace Quaderex {
    /// <summary>
    /// MeasureCompleteEvent class. This class will be returned to any event handler that has been registered to receive Measure Mode complete events, after the user has finished a measurement
    /// within an OrbitViewer context.
    /// </summary>
    public class MeasureCompleteEvent : OrbitEvent {
        private string eventName;
        private object eventValue;
        private Dictionary<string, object> eventObject;
        internal static bool accepts(string type, string eventName) {
            if(eventName == type + "MeasureComplete") {
                return true;
            }
            return false;
        }
        internal MeasureCompleteEvent(string eventName, object eventValue) {
            this.eventName = eventName;
            this.eventValue = eventValue;
            List<object> eventValueArray = (List<object>)this.eventValue;
            this.eventObject = (Dictionary<string, object>)eventValueArray[0];
        }

        /// <summary>
        /// GetMode function. Returns: string representation of the measurement mode that was completed.
        /// </summary>
        public string GetMode() {
            return (string)this.eventObject["mode"];
        }

        /// <summary>
        /// GetProperties function. Returns: MeasureProperties class instance with the properties of the completed measurement.
        /// </summary>
        public MeasureProperties GetProperties() {
            return new MeasureProperties((Dictionary<string, object>)this.eventObject["properties"]);
        }
    }
}
