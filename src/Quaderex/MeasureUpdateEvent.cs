using System.Collections.Generic;


namespace Quaderex {
    /// <summary>
    /// MeasureUpdateEvent class. This class will be returned to any event handler that has been registered to receive Measure Mode update events, after a change has been made to a measurement
    /// within an OrbitViewer context. This may be triggered by UI events or API calls.
    /// </summary>
    public class MeasureUpdateEvent : OrbitEvent {
        private string eventName;
        private object eventValue;
        private Dictionary<string, object> eventObject;
        /// <summary>
        /// This matches only the exact concatenation of type and "MeasureUpdate", compared
        /// case-sensitively.
        /// </summary>
        internal static bool accepts(string type, string eventName) {
            if(eventName == type + "MeasureUpdate") {
                return true;
            }
            return false;
        }
        internal MeasureUpdateEvent(string eventName, object eventValue) {
            this.eventName = eventName;
            // There are 2 properties from the Flash wrapper, eventName and eventValue. eventName describes the name of the event ('viewerIsReady', 'measureModeStart'...)
            // and eventValue contains the information about the event, in the form of a generic object (which we have no knowledge or control over).
            this.eventValue = eventValue;
            // If the list is empty or has the wrong type, this throws in the constructor, before
            // any getter can run.
            List<object> eventValueArray = (List<object>)this.eventValue;
            // In index 0, we have an object.
            this.eventObject = (Dictionary<string, object>)eventValueArray[0];
        }

        /// <summary>
        /// GetMode function. Returns: string representation of the measurement mode that was changed.
        /// </summary>
        public string GetMode() {
            return (string)this.eventObject["mode"];
        }

        /// <summary>
        /// GetProperties function. Returns: MeasureProperties class instance. This class should be used to determine the properties about a measurement which has just been updated. 
        /// </summary>
        public MeasureProperties GetProperties() {
            // Each call wraps the same dictionary in a new MeasureProperties. A missing
            // "properties" key throws KeyNotFoundException. A null value is still wrapped, and the
            // failure then surfaces in the getters.
            return new MeasureProperties((Dictionary<string, object>)this.eventObject["properties"]);
        }
    }
}
