using System;
using System.Collections.Generic;

namespace Quaderex
{
    /// <summary>
    /// Event when searching panorama photo positions succeeds or fails.
    /// </summary>
    public class SearchPhotoPositionsEvent : OrbitEvent
    {
        /// <summary>
        /// Event name.
        /// </summary>
        private string eventName;

        /// <summary>
        /// Event value.
        /// </summary>
        private object eventValue;

        /// <summary>
        /// Event object.
        /// </summary>
        private Dictionary<string, object> eventObject;

        /// <summary>
        /// Gets whether this event is accepted.
        /// </summary>
        /// <param name="eventName">Event name.</param>
        /// <returns>True if this event is accepted, false otherwise.</returns>
        internal static bool accepts(string eventName)
        {
            // Names are compared exactly and case-sensitively; only these two event names are
            // accepted.
            if (eventName == "panoramaSearchPhotoPositionsSuccess")
            {
                return true;
            }

            if (eventName == "panoramaSearchPhotoPositionsFailure")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Initializes a new instance of the SearchPhotoPositionsEvent class.
        /// </summary>
        /// <param name="eventName">Event name.</param>
        /// <param name="eventValue">Event value.</param>
        internal SearchPhotoPositionsEvent(string eventName, object eventValue)
        {
            this.eventName = eventName;
            this.eventValue = eventValue;

            // Both success and failure values must be a list whose first element is a dictionary;
            // an empty list or another shape throws here, when the event is built.
            List<object> eventValueAsList = (List<object>)this.eventValue;
            this.eventObject = (Dictionary<string, object>)eventValueAsList[0];
        }

        /// <summary>
        /// Gets whether searching photo positions was a success.
        /// </summary>
        /// <returns>True if searching photo positions was a success, false otherwise.</returns>
        public bool IsSuccess()
        {
            return this.eventName == "panoramaSearchPhotoPositionsSuccess";
        }

        /// <summary>
        /// Gets whether searching photo positions was a failure.
        /// </summary>
        /// <returns>True if searching photo positions was a failure, false otherwise.</returns>
        public bool IsFailure()
        {
            return this.eventName == "panoramaSearchPhotoPositionsFailure";
        }

        /// <summary>
        /// Gets the request identifier. The request identifier is only applicable for a
        /// successful search.
        /// </summary>
        /// <returns>The request identifier.</returns>
        public int GetRequestIdentifier()
        {
            // The identifier arrives boxed as a double, so it is unboxed as double before
            // converting; Convert.ToInt32 rounds to the nearest even integer, e.g. 2.5 gives 2.
            return Convert.ToInt32((double)this.eventObject["requestId"]);
        }

        /// <summary>
        /// Gets the list. The list is only applicable for a successful search.
        /// </summary>
        /// <returns>The panorama photos found by the search.</returns>
        public List<PanoramaPhoto> GetList()
        {
            // A missing "list" key throws KeyNotFoundException, as it does for "requestId" above.
            List<object> list = (List<object>)this.eventObject["list"];

            List<PanoramaPhoto> rc = new List<PanoramaPhoto>();

            // Each element must be a dictionary, or the loop throws InvalidCastException. Every
            // call builds a new list.
            foreach (Dictionary<string, object> obj in list)
            {
                rc.Add(new PanoramaPhoto(obj));
            }

            return rc;
        }

        /// <summary>
        /// Gets the fault. The fault is only applicable for a failure.
        /// </summary>
        /// <returns>The fault is applicable for a failure, null otherwise.</returns>
        public Fault GetFault()
        {
            if (!this.IsFailure())
            {
                return null;
            }

            // This is the same first-element dictionary the constructor stored in eventObject.
            List<object> eventValueAsList = (List<object>)this.eventValue;
            Dictionary<string, object> failure = (Dictionary<string, object>)eventValueAsList[0];

            Dictionary<string, object> fault = (Dictionary<string, object>)failure["fault"];
            // This check only covers a "fault" key whose value is null; a missing key throws
            // instead.
            if (fault == null)
            {
                return null;
            }

            return new Fault(fault);
        }
    }
}
