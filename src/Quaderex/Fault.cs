using System.Collections.Generic;

namespace Quaderex
{
	/// <summary>
	/// The fault that a failure event carries.
	/// </summary>
	public class Fault
	{
		public string FaultString { get; private set; }

		internal Fault(Dictionary<string, object> fobject)
		{
			FaultString = (string)fobject["faultString"];
		}
	}
}
