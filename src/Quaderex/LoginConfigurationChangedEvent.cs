namespace Quaderex
{

	/// <summary>
	/// This event notifies that the login settings set by the user have been changed.
	/// </summary>
	/// <seealso cref="OrbitEvent" </seealso>
	public class LoginConfigurationChangedEvent : OrbitEvent
	{ 
		private string eventName;
		private object eventValue;


		/// <summary>
		/// Returns true if the eventName matches to this event.
		/// </summary>
		/// <param name="eventName"> The name of the event </param>
		/// <returns> Returns true if the event name is loginConfigurationChanged </returns>
		internal static bool accepts(string eventName)
		{
			// Exact, case-sensitive match on the event name.
			if (eventName == "loginConfigurationChanged")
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
		internal LoginConfigurationChangedEvent(string eventName, object eventValue)
		{
			// The value is stored unparsed. This class has no accessors, so the value is never
			// read here.
			this.eventName = eventName;
			this.eventValue = eventValue;
		}
	}
}
