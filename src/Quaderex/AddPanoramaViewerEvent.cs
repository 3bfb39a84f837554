namespace Quaderex
{
	/// <summary>
	/// This event notifies that the a new Panorama Viewer is being requested to
	/// be added. Overridding this function the APG wants to create a new panorama viewer's window.
	/// </summary>
	/// <seealso cref="OrbitEvent" </seealso>
	public class AddPanoramaViewerEvent : OrbitEvent
	{ 
		private string eventName;
		private object eventValue;

		/// <summary>
		/// Returns true if the eventName matches to this event.
		/// </summary>
		/// <param name="eventName"> The name of the event </param>
		/// <returns> Returns true if the event name is panoramaAddViewerClicked </returns>
		internal static bool accepts(string eventName)
		{
			// Exact, case-sensitive match; this is the only name that maps to this event class.
			if (eventName == "panoramaAddViewerClicked")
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
		internal AddPanoramaViewerEvent(string eventName, object eventValue)
		{
			// The value is stored without being unpacked, and this class has no accessors, so its
			// payload is never read here.
			this.eventName = eventName;
			this.eventValue = eventValue;
		}
	}
}
