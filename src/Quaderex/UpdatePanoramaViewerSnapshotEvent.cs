using System;
using System.Collections.Generic;

namespace Quaderex
{
	/// <summary>
	/// This class provides an encapsulation of an event specifying the
	/// new textual representation of a panorama viewer after it has changed.
	/// <p>
	/// The figure returned by the GetSnapshot method of a PanoramaViewer object is intended primarily
	/// as an accessibility features (e.g. for screen-readers).
	/// </summary>
	public class UpdatePanoramaViewerSnapshotEvent : OrbitEvent
	{
		private String eventName;
		private Object eventValue;
		private Dictionary<String,Object> eventObject;
		
		/// <summary>
		/// This method returns a flag specifying whether the Event instance is of type UpdatePanoramaViewerSnapshotEvent.
		/// <p>
		/// Package-internal method.
		/// </summary>
		/// <param name="eventName">Name of the event to be tested</param>
		internal static Boolean accepts(String eventName)
		{
			// The name must match exactly, since the comparison is ordinal and case-sensitive.
			if (eventName == "panoramaViewerSnapshotUpdated")
				return true;
			else
				return false;
		}
		
		/// <summary>
		/// The constructor for this object.
		/// 
		/// This object should be one of the panoramaViewerSnapshotUpdated objects.
		/// </summary>
		/// <param name="eventName">the name of the event type (intended for internal checking purposes)</param>
		/// <param name="eventValue">the underlying flash data structure model of the event</param>
		internal UpdatePanoramaViewerSnapshotEvent(String eventName, Object eventValue)
		{
			this.eventName = eventName;
			this.eventValue = eventValue;
			// The event value is expected to be a list whose first item is a dictionary. An empty
			// list throws an out-of-range exception, and any other shape throws an invalid cast.
			List<Object> e = (List<Object>)((this.eventValue)); 
			this.eventObject = (Dictionary<String,Object>)(e[0]);
		}
		
		/// <summary>
		/// This method returns the identifier of the panorama viewer
		/// that has been modified.
		/// </summary>
		/// <returns>the identifier of the panorama viewer that has been modified</returns>
		public String GetViewerId()
		{
			// Throws if the payload has no viewerId key, and the value is cast without checking
			// that it belongs to a viewer that exists.
			return (String)this.eventObject["viewerId"];
		}
		
	}
}
