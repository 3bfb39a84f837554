using System.Collections.Generic;

namespace Quaderex
{

	/// <summary>
	/// This event notifies if the connection to the Server has succeeded or failed.
	/// </summary>
	/// <seealso cref="OrbitEvent" </seealso>
	public class CheckConnectionEvent : OrbitEvent
	{ 
		private string eventName;
		private object eventValue;


		/// <summary>
		/// Returns true if the eventName matches to this event.
		/// </summary>
		/// <param name="eventName"> The name of the event </param>
		/// <returns> Returns true if the event name is checkConnectionSuccess or
		/// checkConnectionFailure </returns>
		internal static bool accepts(string eventName)
		{
			// Two names map to this one class. IsSuccess and IsFailure tell them apart only by the
			// stored name.
			if (eventName == "checkConnectionSuccess")
			{
				return true;
			}
			if (eventName == "checkConnectionFailure")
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
		internal CheckConnectionEvent(string eventName, object eventValue)
		{
			// The payload is left unparsed here. GetFault is the only member that unpacks it.
			this.eventName = eventName;
			this.eventValue = eventValue;
		}

		/// <returns> Returns true if the event was success: that is, a successful
		/// connection has been made to the server. </returns>
		public bool IsSuccess()
		{
			return eventName == "checkConnectionSuccess";
		}

		/// <returns> Returns true if the event was failure: connection to the Orbit
		/// server has failed, or server version is not compatible with the client
		/// version. </returns>
		public bool IsFailure()
		{
			return eventName == "checkConnectionFailure";
		}

		/// <returns> Returns the error (fault) that caused failure, or null if
		/// isFailure returns false, or did not set a fault. </returns>
		public Fault GetFault()
		{
			// Checked first, so the payload is unpacked only for failure events.
			if (!IsFailure())
			{
				return null;
			}
			List<object> parameters = (List<object>) eventValue;
			Dictionary<string, object> eventObject = (Dictionary<string, object>) parameters[0];
			// Throws KeyNotFoundException if "fault" is missing. A present null entry returns
			// null.
			Dictionary<string, object> faultObject = (Dictionary<string, object>) eventObject["fault"];
			if (faultObject == null)
			{
				return null;
			}
			return new Fault(faultObject);
		}
	}

}
