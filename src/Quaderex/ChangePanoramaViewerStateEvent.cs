using System.Collections.Generic;

namespace Quaderex
{
	/// <summary>
	/// This event notifies that the user has changed the state of the panorama viewer
	/// by panning, tilting or changing the field of view.
	/// </summary>
	/// <seealso cref="OrbitEvent" </seealso>
	public class ChangePanoramaViewerStateEvent : OrbitEvent
	{ 

		private string eventName;
		private object eventValue;
		private Dictionary<string, object> eventObject;

		/// <summary>
		/// Returns true if the eventName matches to this event.
		/// </summary>
		/// <param name="eventName"> The name of the event </param>
		/// <returns> Returns true if the event name is panoramaViewerStateChanged </returns>
		internal static bool accepts(string eventName)
		{
			if (eventName == "panoramaViewerStateChanged")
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
		internal ChangePanoramaViewerStateEvent(string eventName, object eventValue)
		{
			this.eventName = eventName;
			this.eventValue = eventValue;
			List<object> parameters = (List<object>) eventValue;
			// The payload is unpacked here, so the getters below read from one dictionary taken
			// from parameters[0].
			eventObject = (Dictionary<string, object>) parameters[0];
		}

		/// <returns> Returns the identifier of the viewer.
		/// </returns>
		public string GetViewerId()
		{
			return (string) eventObject["viewerId"];
		}

		/// <returns> Returns the pan.
		/// </returns>
		public double GetPan()
		{
			// Unboxing needs a boxed double exactly. A boxed int throws InvalidCastException, and
			// a null value throws NullReferenceException.
			return (double) eventObject["pan"];
		}

		/// <returns> Returns the tilt.
		/// </returns>
		public double GetTilt()
		{
			// Same unboxing rule as GetPan.
			return (double) eventObject["tilt"];
		}

		/// <returns> Returns the field of view (FOV).
		/// </returns>
		public double GetFOV()
		{
			// Same unboxing rule. A whole-number FOV must still arrive as a double.
			return (double) eventObject["fov"];
		}
	}

}
