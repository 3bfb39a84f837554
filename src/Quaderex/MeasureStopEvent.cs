using System.Collections.Generic;
using System.Windows.Forms;

namespace Quaderex {
    /// <summary>
    /// MeasureStopEvent class. This class will be returned to any event handler that has been registered to receive Measure Mode stop events, after the user has completed a measurement
    /// within an OrbitViewer context. This should normally occur after the ChangeMeasureMode API call, but may be triggered by UI events as well (especially if any custom user interface 
    /// is being used!)
    /// </summary>
    public class MeasureStopEvent : OrbitEvent {
        private string eventName;
        private object eventValue;
        private Dictionary<string, object> eventObject;
        /// <summary>
        /// This matches only the exact concatenation of type and "MeasureStop", compared
        /// case-sensitively.
        /// </summary>
        internal static bool accepts(string type, string eventName) {
            if(eventName == type + "MeasureStop") {
                return true;
            }
            return false;
        }
        internal MeasureStopEvent(string eventName, object eventValue) {
            this.eventName = eventName;
            // There are 2 properties from the Flash wrapper, eventName and eventValue. eventName describes the name of the event ('viewerIsReady', 'measureModeStart'...)
            // and eventValue contains the information about the event, in the form of a generic object (which we have no knowledge or control over).
            this.eventValue = eventValue;
            // Element 0 must be a Dictionary<string, object>. If the list is empty or the element
            // has a different shape, the exception is thrown here in the constructor rather than
            // later in GetMode.
            List<object> eventValueArray = (List<object>) this.eventValue;
            this.eventObject = (Dictionary<string, object>) eventValueArray[0];
        }
        /// <summary>
        /// GetMode function. Returns: string representation of the measurement mode that has been stopped.
        /// </summary>
        public string GetMode() {
            // This throws KeyNotFoundException if the "mode" key is absent, and
            // InvalidCastException if its value is not a string.
            return (string) this.eventObject["mode"];
        }
    }
}
