using System.Collections.Generic;
using System.Windows.Forms;

namespace Quaderex {
    /// <summary>
    /// LoadPublicationEvent class. This class will be returned to any event handler that has been registered to receive Publication Load Success/Failure events, after the user (or developer!)
    /// have attempted to load a different Publication into the OrbitViewer instance.
    /// 
    /// This Event could normally be triggered by the loadPublication or autoLoadPublication, but may be triggered by UI events if the user elects to switch from
    /// one publication to the next.
    /// </summary>
    public class LoadPublicationEvent : OrbitEvent {
        private string eventName;
        private object eventValue;
        /// <summary>
        /// Both names are compared case-sensitively. The same class represents both outcomes, and
        /// IsSuccess and IsFailure are told apart only by the stored name.
        /// </summary>
        internal static bool accepts(string eventName) {
            if(eventName == "loadPublicationSuccess") {
                return true;
            }
            if(eventName == "loadPublicationFailure") {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Unlike the measure events, this does not parse the payload on construction. Shape errors
        /// therefore appear only when GetPublicationName or GetFault reads it.
        /// </summary>
        internal LoadPublicationEvent(string eventName, object eventValue) {
            this.eventName = eventName;
            // There are 2 properties from the Flash wrapper, eventName and eventValue. eventName describes the name of the event ('loadPublicationSuccess', 'loadPublicationFailure'...)
            // and eventValue contains the information about the event, in the form of a generic object (which we have no knowledge or control over).
            this.eventValue = eventValue;
        }

        /// <summary>
        /// IsSuccess function. Returns: boolean, true if this event instance represents the success case of the Load Publication event.
        /// Note: Use of this function is mutually-excluded with that of the IsFailure function below, but one or the other will always return 'true', as these 2 functions
        /// are opposites of one another.
        /// </summary>
        public bool IsSuccess() {
            // Because accepts admits only the two names, exactly one of IsSuccess and IsFailure is
            // true for any instance built after passing that check.
            return this.eventName == "loadPublicationSuccess";
        }
        /// <summary>
        /// IsFailure function. Returns: boolean, true if this event instance represents the failure case of the Load Publication event.
        /// Note: Use of this function is mutually-excluded with that of the IsSuccess function above, but one or the other will always return 'true', as these 2 functions
        /// are opposites of one another.
        /// </summary>
        public bool IsFailure() {
            return this.eventName == "loadPublicationFailure";
        }

        /// <summary>
        /// GetPublicationName function. Returns: string value of the name of the Publication which has been loaded, or null if this is not the success case.
        /// </summary>
        public string GetPublicationName() {
            // The failure payload is never read here, so a failure event returns null without
            // touching its shape.
            if(!this.IsSuccess()) {
                return null;
            }
            List<object> eventArray = (List<object>)this.eventValue;
            // There is only one element contained in this array, at index 0.
            Dictionary<string, object> eventObject = (Dictionary<string, object>)eventArray[0];

            // This throws if "publicationName" is missing or is not a string.
            return (string)eventObject["publicationName"];
        }
        /// <summary>
        /// GetFault function. Returns: Fault class value containing the fault object returned by the ZDesktop instance, which is contained within the
        /// failure case of the Load Publication event.
        /// 
        /// Returns null if this event instance is not the failure case, or if no fault is available. In the success case, you can access the loaded publication name using:
        /// <example><code>
        ///                e.GetPublicationName();
        /// </code></example>
        /// </summary>
        public Fault GetFault() {
            // A success event returns null before touching its payload, so it never depends on the
            // payload having a "fault" entry.
            if(!this.IsFailure()) {
                return null;
            }
            List<object> eventArray = (List<object>)this.eventValue;
            // The failure event contains 1 index.
            Dictionary<string, object> eventObject = (Dictionary<string, object>)eventArray[0];
            // A missing "fault" key throws KeyNotFoundException. A null value is handled by the
            // check below, but a non-dictionary value throws InvalidCastException.
            Dictionary<string, object> faultObject = (Dictionary<string, object>)eventObject["fault"];
            if(faultObject == null) {
                return null;
            }
            return new Fault(faultObject);
        }
    }
}
