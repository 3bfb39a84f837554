using System;
using System.Collections.Generic;

namespace Quaderex
{

	/// <summary>
	/// This event notifies that the search for coverages within the bounds of the current Panorama
	/// in the Panorama Viewer has succeeded or failed.
	/// </summary>
	/// <seealso cref="OrbitEvent" </seealso>
	public class SearchCoveragesEvent : OrbitEvent
	{ 

		private string eventName;
		private object eventValue;
		private Dictionary<string, object> eventObject;

		/// <summary>
		/// Returns true if the eventName matches to this event.
		/// </summary>
		/// <param name="eventName"> The name of the event </param>
		/// <returns> Returns true if the event name is panoramaSearchCoveragesSuccess or
		/// panoramaSearchCoveragesFailure </returns>
		internal static bool accepts(string eventName)
		{
			// Success and failure both map to this class. IsSuccess and IsFailure read the stored
			// name.
			if (eventName == "panoramaSearchCoveragesSuccess")
			{
				return true;
			}
			if (eventName == "panoramaSearchCoveragesFailure")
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
		internal SearchCoveragesEvent(string eventName, object eventValue)
		{
			this.eventName = eventName;
			this.eventValue = eventValue;
			// Unpacked for both names, so a failure event also needs a list with a dictionary
			// first.
			List<object> parameters = (List<object>) eventValue;
			eventObject = (Dictionary<string, object>) parameters[0];
		}

		/// <returns> Returns true if the event was success: that is, the search found
		/// panorama coverages as defined by the parameters of the search.
		/// </returns>
		public bool IsSuccess()
		{
			return eventName == "panoramaSearchCoveragesSuccess";
		}

		/// <returns> Returns true if the event was failure: the search found no panorama
		/// coverages as defined by the parameters of the search, or an error
		/// occurred when searching for the panorama coverages. </returns>
		public bool IsFailure()
		{
			return eventName == "panoramaSearchCoveragesFailure";
		}

		/// <returns> Returns the request identifier of the original search. </returns>
		public int GetRequestIdentifier()
		{
			// Unboxing requires requestId to be a boxed double exactly. Convert.ToInt32 rounds
			// halves to even: 2.5 gives 2 and 3.5 gives 4. Values outside the int range throw
			// OverflowException.
			return Convert.ToInt32((double) eventObject["requestId"]);
		}

		/// <returns> Returns the list of panorama coverages which the result of the search. </returns>
		public List<PanoramaCoverage> GetList()
		{
			// Read whatever the outcome. A missing "list" key throws KeyNotFoundException, and an
			// empty list gives an empty result.
			List<object> list = (List<object>) eventObject["list"];
			List<PanoramaCoverage> output = new List<PanoramaCoverage>();
			// Each element must be a dictionary. New PanoramaCoverage objects are parsed on every
			// call.
			foreach (Dictionary<string, object> fobject in list)
			{
				output.Add(new PanoramaCoverage(fobject));
			}
			return output;
		}

		/// <returns> Returns the error (fault) that caused failure, or null if
		/// isFailure returns false, or did not set a fault
		/// </returns>
		public Fault GetFault()
		{
			// Non-failure events return null before the "fault" key is read.
			if (!IsFailure())
			{
				return null;
			}
			// Unpacks eventValue again rather than using the field. Both come from parameters[0].
			List<object> parameters = (List<object>) eventValue;
			Dictionary<string, object> eventObject = (Dictionary<string, object>) parameters[0];
			Dictionary<string, object> faultObject = (Dictionary<string, object>) eventObject["fault"];
			if (faultObject == null)
			{
				return null;
			}
			return new Fault(faultObject);
		}
	}

}
