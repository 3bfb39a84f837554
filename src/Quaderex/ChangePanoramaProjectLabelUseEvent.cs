using System.Collections.Generic;

namespace Quaderex
{
	/// <summary>
	/// This event notifies that the user has chosen a new project label to be used
	/// with panoramas. Note that this does not change the current project selection,
	/// nor the current panorama selection of Orbit.
	/// </summary>
	/// <seealso cref="OrbitEvent" </seealso>
	public class ChangePanoramaProjectLabelUseEvent : OrbitEvent
	{ 

		private string eventName;
		private object eventValue;

		private Dictionary<string, object> eventObject;

		/// <summary>
		/// Returns true if the eventName matches to this event.
		/// </summary>
		/// <param name="eventName"> The name of the event </param>
		/// <returns> Returns true if the event name is panoramaProjectLabelUseChange </returns>
		internal static bool accepts(string eventName)
		{
			if (eventName == "panoramaProjectLabelUseChange")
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
		internal ChangePanoramaProjectLabelUseEvent(string eventName, object eventValue)
		{
			this.eventName = eventName;
			this.eventValue = eventValue;
			// The first list element carries the payload dictionary, so an empty list throws here.
			List<object> parameters = (List<object>) eventValue;
			eventObject = (Dictionary<string, object>) parameters[0];
		}

		/// <returns> Returns the project label to be used by the panorama user interface </returns>
		public string GetProjectLabel()
		{
			// The cast throws if the stored value is not a string. A null value returns null, and
			// a missing key throws.
			return (string) eventObject["projectLabel"];
		}
	}
}
