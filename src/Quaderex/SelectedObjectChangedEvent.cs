using System.Collections.Generic;

namespace Quaderex
{
	/// <summary>
	/// The active object changed event
	/// </summary>
	/// <seealso cref="OrbitEvent" </seealso>
	public class SelectedObjectChangedEvent : OrbitEvent
	{ 

		private string eventName;

		private object eventValue;

		/// <summary>
		/// Returns true if the eventName matches to this event.
		/// </summary>
		/// <param name="eventName"> The name of the event </param>
		/// <returns> Returns true if the event name is selectedObjectChanged </returns>
		internal static bool accepts(string eventName)
		{
			if (eventName == "selectedObjectChanged")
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
		internal SelectedObjectChangedEvent(string eventName, object eventValue)
		{
			// The value is stored unparsed. GetObject unpacks it on each call, so a malformed
			// value throws there, not here.
			this.eventName = eventName;
			this.eventValue = eventValue;
		}

		public ObjectHolder GetObject()
		{
			List<object> parameters = (List<object>) eventValue;
			Dictionary<string, object> eventObject = (Dictionary<string, object>) parameters[0];
			// A present null entry returns null. A missing "object" key throws
			// KeyNotFoundException.
			Dictionary<string, object> objectObject = (Dictionary<string, object>) eventObject["object"];
			if (objectObject == null)
			{
				return null;
			}
			// A new holder is built on every call.
			return new ObjectHolder(objectObject);
		}
	}

}
