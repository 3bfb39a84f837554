using System.Collections.Generic;

namespace Quaderex
{
	/// <summary>
	/// This event notifies that the user has closed a publication.
	/// </summary>
	/// <seealso cref="OrbitEvent" </seealso>
	public class ClosePublicationEvent : OrbitEvent
	{ 

		private string eventName;

		private object eventValue;

		private Dictionary<string, object> eventObject;

		/// <summary>
		/// Returns true if the eventName matches to this event.
		/// </summary>
		/// <param name="eventName"> The name of the event </param>
		/// <returns> Returns true if the event name is closePublicationSuccess </returns>
		internal static bool accepts(string eventName)
		{
			if (eventName == "closePublicationSuccess")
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
		internal ClosePublicationEvent(string eventName, object eventValue)
		{
			this.eventName = eventName;
			this.eventValue = eventValue;

			// Unpacked when the event is built, so a malformed payload throws here, before
			// GetPublicationName is called.
			List<object> parameters = (List<object>) eventValue;
			eventObject = (Dictionary<string, object>) parameters[0];
		}

		public string GetPublicationName()
		{
			// The payload is unpacked again into a local variable that hides the field of the same
			// name. Both come from parameters[0].
			List<object> parameters = (List<object>) eventValue;
			Dictionary<string, object> eventObject = (Dictionary<string, object>) parameters[0];
			// Throws KeyNotFoundException if "publicationName" is missing.
			return (string) eventObject["publicationName"];
		}
	}

}
