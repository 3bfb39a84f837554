using System.Collections.Generic;

namespace Quaderex
{
	/// <summary>
	/// A coordinate as the movie sends it: an object with the numbers x, y and z.
	/// </summary>
	public class Coordinate
	{
		public double x;
		public double y;
		public double z;

		public Coordinate(double x, double y, double z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		internal Coordinate(Dictionary<string, object> fobject)
			: this((double)fobject["x"], (double)fobject["y"], (double)fobject["z"])
		{
		}

		public Dictionary<string, object> GetParameters()
		{
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			parameters["x"] = x;
			parameters["y"] = y;
			parameters["z"] = z;
			return parameters;
		}

		public override string ToString()
		{
			return "[Coordinate:x=" + x + ",y=" + y + ",z=" + z + "]";
		}
	}
}
