using System.Collections.Generic;

namespace Quaderex
{
	/// <summary>
	/// This event notifies if license was granted or revoked.
	/// </summary>
	/// <seealso cref="OrbitEvent" </seealso>
	public class CheckLicenseEvent : OrbitEvent
	{ 

		private string eventName;
		private object eventValue;
		private Dictionary<string, object> eventObject;

		/// <summary>
		/// Returns true if the eventName matches to this event.
		/// </summary>
		/// <param name="eventName"> The name of the event </param>
		/// <returns> Returns true if the event name is licenseGranted or licenseRevoked </returns>
		internal static bool accepts(string eventName)
		{
			// Both license names build this class. IsGranted and IsRevoked read the stored name.
			if (eventName == "licenseGranted")
			{
				return true;
			}
			if (eventName == "licenseRevoked")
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
		internal CheckLicenseEvent(string eventName, object eventValue)
		{
			this.eventName = eventName;
			this.eventValue = eventValue;
			// Unlike CheckConnectionEvent, the payload is unpacked here for both names. A revoked
			// event therefore also needs a list with a dictionary first.
			List<object> parameters = (List<object>) eventValue;
			eventObject = (Dictionary<string, object>) parameters[0];
		}

		/// <returns> Returns true if the event was a success: that is, the license was
		/// granted. </returns>
		public bool IsGranted()
		{
			return eventName == "licenseGranted";
		}

		/// <returns> Returns true if the event was a failure: the license has
		/// been revoked or lost. </returns>
		public bool IsRevoked()
		{
			return eventName == "licenseRevoked";
		}

		/// <returns> Returns the code returned by the license server. </returns>
		public string GetStatusCode()
		{
			return (string) eventObject["statusCode"];
		}

		/// <returns> Returns the type of the license granted by the license server. </returns>
		public string GetLicenseType()
		{
			return (string) eventObject["licenseType"];
		}

		/// <returns> Returns the names of the modules granted by the license server. </returns>
		public List<string> GetLicenseModules()
		{
			// A revoked event returns null without reading "licenseModules", so that key is needed
			// only for granted events.
			if (IsRevoked())
			{
				return null;
			}
			List<object> modulesArray = (List<object>) eventObject["licenseModules"];
			List<string> modules = new List<string>();
			// Each element is cast to string, and a non-string element throws
			// InvalidCastException. An empty array gives an empty list.
			foreach (string moduleName in modulesArray)
			{
				modules.Add(moduleName);
			}
			return modules;
		}
	}

}
