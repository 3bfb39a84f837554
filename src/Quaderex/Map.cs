/*
 * Routes one named event from the movie to one of five measurement events. The event classes'
 * accepts tests run in a fixed order, and each compares the name with the scope plus a suffix,
 * such as "mapMeasureClear". The first match raises its event with the web client as sender.
 */
namespace Quaderex
{
	/// <summary>
	/// Class that defines the map user interface module. It raises the measurement events of the
	/// "map" scope; the measure modes are listed in MapMeasureModes.
	/// </summary>
	public class Map
	{
		public event MeasureStartEventHandler MeasureStartEvents;
		public event MeasureStopEventHandler MeasureStopEvents;
		public event MeasureUpdateEventHandler MeasureUpdateEvents;
		public event MeasureCompleteEventHandler MeasureCompleteEvents;
		public event MeasureClearEventHandler MeasureClearEvents;

		private OrbitWebClient orbitWebClient;

		internal Map(OrbitWebClient orbitWebClient)
		{
			this.orbitWebClient = orbitWebClient;
		}

		/// <summary>
		/// Returns true whenever the name matches, whether or not anything is subscribed, and false
		/// for any other name.
		/// </summary>
		internal bool DispatchEvent(string eventName, object eventValue)
		{
			if (MeasureStartEvent.accepts("map", eventName))
			{
				// The event object is built only when a handler exists. The clear and complete
				// constructors cast the value to a list and take element 0, so a malformed value
				// throws only when someone listens.
				if (MeasureStartEvents != null)
					MeasureStartEvents(orbitWebClient, new MeasureStartEvent(eventName, eventValue));
				return true;
			}
			if (MeasureStopEvent.accepts("map", eventName))
			{
				if (MeasureStopEvents != null)
					MeasureStopEvents(orbitWebClient, new MeasureStopEvent(eventName, eventValue));
				return true;
			}
			if (MeasureUpdateEvent.accepts("map", eventName))
			{
				if (MeasureUpdateEvents != null)
					MeasureUpdateEvents(orbitWebClient, new MeasureUpdateEvent(eventName, eventValue));
				return true;
			}
			if (MeasureCompleteEvent.accepts("map", eventName))
			{
				if (MeasureCompleteEvents != null)
					MeasureCompleteEvents(orbitWebClient, new MeasureCompleteEvent(eventName, eventValue));
				return true;
			}
			if (MeasureClearEvent.accepts("map", eventName))
			{
				if (MeasureClearEvents != null)
					MeasureClearEvents(orbitWebClient, new MeasureClearEvent(eventName, eventValue));
				return true;
			}
			return false;
		}
	}
}
