using System.Collections.Generic;

namespace Quaderex
{
	/// <summary>
	/// This event notifies that a photo in the inner image view of an oblique imaging
	/// viewer has changed.
	/// </summary>
	/// <seealso cref="OrbitEvent" </seealso>
	public class ChangeObliqueViewerPhotoEvent : OrbitEvent
	{ 

		private string eventName;
		private object eventValue;
		private Dictionary<string, object> eventObject;

		/// <summary>
		/// Returns true if the eventName matches to this event.
		/// </summary>
		/// <param name="eventName"> The name of the event </param>
		/// <returns> Returns true if the event name is obliqueViewerPhotoChanged </returns>
		internal static bool accepts(string eventName)
		{
			if (eventName == "obliqueViewerPhotoChanged")
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Creates an event object
		/// </summary>
		/// <param name="eventName"> The name of the event </param>
		/// <param name="eventValue"> The value of the event </param>
		internal ChangeObliqueViewerPhotoEvent(string eventName, object eventValue)
		{
			this.eventName = eventName;
			this.eventValue = eventValue;
			// The payload is unpacked when the event is built, so a malformed value fails before
			// any handler sees the event.
			List<object> parameters = (List<object>) eventValue;
			eventObject = (Dictionary<string, object>) parameters[0];
		}

		/// <returns> Returns the identifier of the viewer.
		/// </returns>
		public string GetViewerId()
		{
			// Throws KeyNotFoundException if the payload has no "viewerId" entry.
			return (string) eventObject["viewerId"];
		}

		/// <returns> Returns the oblique photo the viewer is now looking at.
		/// </returns>
		public ObliquePhoto GetObliquePhoto()
		{
			// An entry that is present but null gives null. A missing "obliquePhoto" key throws.
			Dictionary<string, object> photoObject = (Dictionary<string, object>) eventObject["obliquePhoto"];
			if (photoObject == null)
			{
				return null;
			}
			return new ObliquePhoto(photoObject);
		}
	}

}
