using System.Collections.Generic;

namespace Quaderex
{
	/// <summary>
	/// This event notifies that a snapshot was successfully taken from an oblique
	/// imaging viewer.
	/// </summary>
	/// <seealso cref="OrbitEvent" </seealso>
	public class UpdateObliqueViewerSnapshotEvent : OrbitEvent
	{ 

		private string eventName;

		private object eventValue;

		private Dictionary<string, object> eventObject;

		/// <summary>
		/// Returns true if the eventName matches to this event.
		/// </summary>
		/// <param name="eventName"> The name of the event </param>
		/// <returns> Returns true if the event name is obliqueViewerSnapshotUpdated </returns>
		internal static bool accepts(string eventName)
		{
			if (eventName == "obliqueViewerSnapshotUpdated")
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
		internal UpdateObliqueViewerSnapshotEvent(string eventName, object eventValue)
		{
			this.eventName = eventName;
			this.eventValue = eventValue;
			// Unpacked when the event is built. Oblique builds this event only when a snapshot
			// handler is attached.
			List<object> parameters = (List<object>) eventValue;
			eventObject = (Dictionary<string, object>) parameters[0];
		}

		/// <returns> Returns the identifier of the viewer oblique viewer whose snapshot
		/// has been updated.
		/// </returns>
		public string GetViewerId()
		{
			// Throws KeyNotFoundException if "viewerId" is missing. A null value returns null.
			return (string) eventObject["viewerId"];
		}
	}

}
