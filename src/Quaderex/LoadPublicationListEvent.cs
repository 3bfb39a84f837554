using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Quaderex {
	/// <summary>
	/// LoadPublicationListEvent class. This class will be returned to any event handler that has been registered to receive Publication List Load (Success/Failure) events, when the user (or developer!)
    /// has requested a list of Publications from the ZDesktop instance, using the 'getPublicationList' API call.
    /// 
    /// This Event could normally be triggered by the getPublicationList API call.
    /// </summary>
    public class LoadPublicationListEvent : OrbitEvent {
        private string eventName;
        private object eventValue;
        internal static bool accepts(string eventName) {
            // Only the two exact list event names are admitted, compared case-sensitively.
            if(eventName == "loadPublicationListSuccess") {
                return true;
            }
            if(eventName == "loadPublicationListFailure") {
                return true;
            }
            return false;
        }
        /// <summary>
        /// The payload is kept raw, so shape errors appear only when a getter reads it.
        /// </summary>
        internal LoadPublicationListEvent(string eventName, object eventValue) {
            this.eventName = eventName;
            // There are 2 properties from the Flash wrapper, eventName and eventValue. eventName describes the name of the event ('loadPublicationListSuccess', 'loadPublicationListFailure'...)
            // and eventValue contains the information about the event, in the form of a generic object (which we have no knowledge or control over).
            this.eventValue = eventValue;
        }

        /// <summary>
        /// IsSuccess function. Returns: boolean, true if this event instance represents the success case of the Load Publication List event.
        /// Note: Use of this function is mutually-excluded with that of the IsFailure function below, but one or the other will always return 'true', as these 2 functions
        /// are opposites of one another.
        /// </summary>
        public bool IsSuccess() {
            return this.eventName == "loadPublicationListSuccess";
        }
        /// <summary>
        /// IsFailure function. Returns: boolean, true if this event instance represents the failure case of the Load Publication List event.
        /// Note: Use of this function is mutually-excluded with that of the IsSuccess function above, but one or the other will always return 'true', as these 2 functions
        /// are opposites of one another.
        /// </summary>
        public bool IsFailure() {
            return this.eventName == "loadPublicationListFailure";
        }

        /// <summary>
        /// GetRequestIdentifier function. Returns: integer value for the request ID of the Publication List which has been loaded. Useful for async requests, but you should
        /// normally only have one such request pending. Only use this function if you are familiar with asynchronous requests to web services. 
        /// </summary>
        public int GetRequestIdentifier() {
            // This is not guarded by IsSuccess or IsFailure, so it reads "requestId" in both cases
            // and throws if either payload lacks it.
            List<object> eventArray = (List<object>)this.eventValue;
            Dictionary<string, object> eventObject = (Dictionary<string, object>)eventArray[0];

            // The identifier arrives as a boxed double, and unboxing it as any other numeric type
            // throws InvalidCastException.
            double dValue = (double)eventObject["requestId"];

            // Convert.ToInt32 rounds to the nearest integer, with halves going to even, so 2.5
            // becomes 2 and 3.5 becomes 4. A value outside the Int32 range, or NaN, throws
            // OverflowException.
            int iValue = Convert.ToInt32(dValue);

            return iValue;
        }
        /// <summary>
        /// GetPublicationList function. Returns: list of the names of the Publications which have been loaded, or null if this is not the success case.
        /// </summary>
        public List<string> GetPublicationList() {
            if(!this.IsSuccess()) {
                return null;
            }
            List<object> eventArray = (List<object>)this.eventValue;
            Dictionary<string, object> eventObject = (Dictionary<string, object>)eventArray[0];
            // A missing "list" key throws KeyNotFoundException. A null value passes this cast but
            // then makes the foreach throw NullReferenceException.
            List<object> eventObjectList = (List<object>)eventObject["list"];

            // A new list is built on every call, so callers may modify the result without
            // affecting the event. An empty source list yields an empty list, not null.
            List<string> returnList = new List<string>();
            foreach(object value in eventObjectList ) {
                // Every entry must be a string or null. Any other type throws InvalidCastException
                // partway through, and the partially filled list is discarded.
                returnList.Add((string)value);
            }
            return returnList;
        }
        /// <summary>
        /// GetFault function. Returns: Fault class value containing the fault object returned by the ZDesktop instance, which is contained within the
        /// failure case of the Load Publication List event.
        /// 
        /// Returns null if this event instance is not the failure case, or if no fault is available. In the success case, you can access the publication list using:
        /// <example><code>
        ///                e.GetPublicationList();
        /// </code></example>
        /// </summary>
        public Fault GetFault() {
            if(!this.IsFailure()) {
                return null;
            }
            List<object> eventArray = (List<object>)this.eventValue;
            // The failure event contains 1 index.
            Dictionary<string, object> eventObject = (Dictionary<string, object>)eventArray[0];
            // A missing "fault" key throws KeyNotFoundException, while an explicit null value
            // returns null from this method.
            Dictionary<string, object> faultObject = (Dictionary<string, object>)eventObject["fault"];
            if(faultObject == null) {
                return null;
            }
            // A new Fault is created on every call, wrapping the same dictionary.
            return new Fault(faultObject);
        }
    }
}
