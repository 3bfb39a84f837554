using System.Collections.Generic;
using System.Windows.Forms;

namespace Quaderex {
    /// <summary>
    /// MeasureStartEvent class. This class will be returned to any event handler that has been registered to receive Measure Mode start events, after the user has started a measurement
    /// within an OrbitViewer context. This should normally occur after the StartMeasureMode API call, but may be triggered by UI events as well (especially if any custom user interface 
    /// is being used!)
    /// </summary>
    public class MeasureStartEvent : OrbitEvent {
        private string eventName;
        private object eventValue;
        private Dictionary<string, object> eventObject;
        /// <summary>
        /// This matches only the exact concatenation of type and "MeasureStart". For example, a
        /// type of "panorama" matches "panoramaMeasureStart". The comparison is case-sensitive, and
        /// a null type behaves like an empty prefix.
        /// </summary>
        internal static bool accepts(string type, string eventName) {
            if(eventName == type + "MeasureStart") {
                return true;
            }
            return false;
        }
        internal MeasureStartEvent(string eventName, object eventValue) {
            this.eventName = eventName;
            // There are 2 properties from the Flash wrapper, eventName and eventValue. eventName describes the name of the event ('viewerIsReady', 'measureModeStart'...)
            // and eventValue contains the information about the event, in the form of a generic object (which we have no knowledge or control over).
            this.eventValue = eventValue;
            // The payload must be a List<object> whose element 0 is a Dictionary<string, object>.
            // If it is a different type, the cast throws InvalidCastException. If the list is
            // empty, indexing throws ArgumentOutOfRangeException. Either exception is thrown
            // during construction.
            List<object> eventValueArray = (List<object>) this.eventValue;
            this.eventObject = (Dictionary<string, object>) eventValueArray[0];
        }
        /// <summary>
        /// GetMode function. Returns: string representation of the measurement mode that has been started.
        /// </summary>
        public string GetMode() {
            // This throws KeyNotFoundException if the payload has no "mode" key, and
            // InvalidCastException if the value is not a string.
            return (string)this.eventObject["mode"];
        }
    }
}
