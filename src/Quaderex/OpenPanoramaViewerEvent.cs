using System.Collections.Generic;
using System.Windows.Forms;

namespace Quaderex {
    /// <summary>
    /// OpenPanoramaViewerEvent class. This class will be returned to any event handler that has registered to receive Panorama Viewer open/close events, after the user has opened or closed 
    /// the Panorama Viewer via an OrbitViewer context. Please note that this will not be consumed by any OrbitViewer instance which is not a Panorama Viewer instance.
    /// This will be triggered by UI events only.
    /// </summary>
    public class OpenPanoramaViewerEvent : OrbitEvent {
        private string eventName;
        private object eventValue;
        private Dictionary<string, object> eventObject;
        /// <summary>
        /// Unlike the measure events, this compares against a fixed name with no type prefix, so
        /// every viewer sending "panoramaOpenedViewer" matches.
        /// </summary>
        internal static bool accepts(string eventName) {
            if(eventName == "panoramaOpenedViewer") {
                return true;
            }
            return false;
        }
        internal OpenPanoramaViewerEvent(string eventName, object eventValue) {
            this.eventName = eventName;
            // There are 2 properties from the Flash wrapper, eventName and eventValue. eventName describes the name of the event ('viewerIsReady', 'measureModeStart'...)
            // and eventValue contains the information about the event, in the form of a generic object (which we have no knowledge or control over).
            this.eventValue = eventValue;

            // The payload is parsed eagerly. An empty list or a wrong type throws here in the
            // constructor.
            List<object> eventValueArray = (List<object>)this.eventValue;
            this.eventObject = (Dictionary<string, object>)eventValueArray[0];
        }

        /// <summary>
        /// GetViewerId function. Returns: string representation of the panorama viewer ID from the ZDesktop service.
        ///
        /// In certain situations, this is a useful way to determine whether or not there are multiple panorama viewers loaded into a single project. In reality, this should not
        /// happen. However, one use-case for this function which is verified as functional is testing for improper use (multiple loads of PanoramaViewer instances into one publication).
        /// </summary>
        public string GetViewerId() {
            // This throws KeyNotFoundException if "viewerId" is missing, and InvalidCastException
            // if it is not a string.
            return (string)this.eventObject["viewerId"];
        }
    }
}
