using System.Collections.Generic;

namespace Quaderex
{

	/// <summary>
	/// This event notifies that the oblique imaging user interface has changed the
	/// currently active location in the map and imaging viewer.
	/// </summary>
	/// <seealso cref="OrbitEvent" </seealso>
	public class ChangeObliqueFocusCoordinateEvent : OrbitEvent
	{ 
		private string eventName;
		private object eventValue;
		private Dictionary<string, object> eventObject;

		/// <summary>
		/// Returns true if the eventName matches to this event.
		/// </summary>
		/// <param name="eventName"> The name of the event </param>
		/// <returns> Returns true if the event name is obliqueFocusCoordinateChange </returns>
		internal static bool accepts(string eventName)
		{
			if (eventName == "obliqueFocusCoordinateChange")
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
		internal ChangeObliqueFocusCoordinateEvent(string eventName, object eventValue)
		{
			this.eventName = eventName;
			this.eventValue = eventValue;
			// The payload must be a list whose first element is a dictionary. An empty list or
			// another shape throws here, when the event is built.
			List<object> parameters = (List<object>) eventValue;
			eventObject = (Dictionary<string, object>) parameters[0];
		}


		/// <returns> Returns the coordinate defining the new location that has become
		/// active. </returns>
		public Coordinate GetCoordinate()
		{
			// The indexer throws KeyNotFoundException if "coordinate" is absent. Only a key that
			// is present with a null value gives the null return below.
			Dictionary<string, object> coordinateObject = (Dictionary<string, object>) eventObject["coordinate"];
			if (coordinateObject == null)
			{
				return null;
			}
			return new Coordinate(coordinateObject);
		}

		/// <returns> Returns the coordinate reference system (CRS) identifier of the
		/// coordinate returned by getCoordinate. An empty string means the CRS
		/// is unknown, which in practice means a potentially default CRS.
		/// </returns>
		public string GetCoordinateCRS()
		{
			// A missing "coordinateCRS" key throws rather than yielding an empty string. A null
			// value returns null.
			return (string) eventObject["coordinateCRS"];
		}
	}
}
