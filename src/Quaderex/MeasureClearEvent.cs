using System.Collections.Generic;


namespace Quaderex {
    /// <summary>
    /// MeasureClearEvent class. This class will be returned to any event handler that has been registered to receive Measure Mode clear events, after a measurement
    /// has been cleared within an OrbitViewer context.
    /// </summary>
    public class MeasureClearEvent : OrbitEvent {
        private string eventName;
        private object eventValue;
        private Dictionary<string, object> eventObject;
        internal static bool accepts(string type, string eventName) {
            if(eventName == type + "MeasureClear") {
                return true;
            }
            return false;
        }
        internal MeasureClearEvent(string eventName, object eventValue) {
            this.eventName = eventName;
            this.eventValue = eventValue;
            List<object> eventValueArray = (List<object>)this.eventValue;
            this.eventObject = (Dictionary<string, object>)eventValueArray[0];
        }

        /// <summary>
        /// GetMode function. Returns: string representation of the measurement mode that was cleared.
        /// </summary>
        public string GetMode() {
            return (string)this.eventObject["mode"];
        }
    }
}
