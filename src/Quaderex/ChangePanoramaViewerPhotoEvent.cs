using System.Collections.Generic;

namespace Quaderex
{
	/// <summary>
	/// This event notifies that the photo shown in a panoramic viewer has changed.
	/// </summary>
	/// <seealso cref="OrbitEvent" </seealso>
	public class ChangePanoramaViewerPhotoEvent : OrbitEvent
	{ 
		private string eventName;
		private object eventValue;
		private Dictionary<string, object> eventObject;

		/// <summary>
		/// Returns true if the eventName matches to this event.
		/// </summary>
		/// <param name="eventName"> The name of the event </param>
		/// <returns> Returns true if the event name is panoramaViewerPhotoChanged </returns>
		internal static bool accepts(string eventName)
		{
			if (eventName == "panoramaViewerPhotoChanged")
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
		internal ChangePanoramaViewerPhotoEvent(string eventName, object eventValue)
		{
			this.eventName = eventName;
			this.eventValue = eventValue;
			// Same layout as the other viewer events: parameters[0] is the payload dictionary.
			List<object> parameters = (List<object>) eventValue;
			eventObject = (Dictionary<string, object>) parameters[0];
		}

		/// <returns> Returns the identifier of the viewer.
		/// </returns>
		public string GetViewerId()
		{
			// Throws KeyNotFoundException if "viewerId" is missing.
			return (string) eventObject["viewerId"];
		}

		/// <returns> Returns the panorama photo the viewer is now looking at.
		/// </returns>
		public PanoramaPhoto GetPanoramaPhoto()
		{
			// Null is returned only when "panoramaPhoto" is present but null. A missing key
			// throws.
			Dictionary<string, object> photoObject = (Dictionary<string, object>) eventObject["panoramaPhoto"];
			if (photoObject == null)
			{
				return null;
			}
			return new PanoramaPhoto(photoObject);
		}
	}

}
