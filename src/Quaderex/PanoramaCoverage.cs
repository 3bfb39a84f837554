using System;
using System.Collections.Generic;
using System.Globalization;

namespace Quaderex
{
	/// <summary>
	/// Class that stores the original flash object as LabelName and ArrayList of Path
	/// </summary>
	public class PanoramaCoverage
	{
		private Dictionary<string, object> FlashObject;		

		public string LabelName { get; private set; }

		public List<List<Coordinate>> Paths { get; private set; }

		/// <param name="fobject"> The original Flash Object containing the path points. </param>
		/// <summary>
		/// Constructor for the PanoramaCoverage.
		/// </summary>
		internal PanoramaCoverage(Dictionary<string, object> fobject)
		{
			// The source dictionary is kept, so GetObject returns that same object.
			this.FlashObject = fobject;
			LabelName = (string)fobject["labelName"];
			Paths = new List<List<Coordinate>>();
			List<object> pathTemp = (List<object>)fobject["path"];
			// Each entry is a space-separated run of x y z triples, and each entry becomes one
			// path. For example, "1 2 3 4 5 6" gives two coordinates.
			foreach (string line in pathTemp)
			{
				string[] coordinatesTemp = line.Split(' ');
				// Entries with fewer than three tokens are skipped and add no path.
				if (coordinatesTemp.Length >= 3)
				{
					List<Coordinate> path = new List<Coordinate>();
					// Integer division drops trailing tokens. For example, 7 tokens give 2
					// coordinates, and the seventh is ignored.
					for (int i = 0; i < coordinatesTemp.Length / 3; i++)
					{
						// Invariant culture makes "1.5" parse as one and a half whatever the
						// system locale. A double space yields an empty token, which throws
						// FormatException.
						IFormatProvider format = CultureInfo.InvariantCulture;
						double x = Convert.ToDouble(coordinatesTemp[3 * i], format);
						double y = Convert.ToDouble(coordinatesTemp[3 * i + 1], format);
						double z = Convert.ToDouble(coordinatesTemp[3 * i + 2], format);
						path.Add(new Coordinate(x, y, z));
					}
					Paths.Add(path);
				}
			}
		}

		/// <summary>
		/// Returns the flash object holding the Coverage.
		/// </summary>
		/// <returns> A Flash object that holds the path inforamtion. </returns>
		internal Dictionary<string, object> GetObject()
		{
			return FlashObject;
		}

		public override string ToString()
		{
			return "[PanoramaCoverage:labelName=" + LabelName + "']";
		}
	}

}
