using System.Collections.Generic;

namespace Quaderex
{
	/// <summary>
	/// How a WKT layer is drawn; the parameters are sent to the movie with AddWKTLayer.
	/// </summary>
	public class LegendParameters
	{
		internal Dictionary<string, object> parameters = new Dictionary<string, object>();

		public void SetSymbolURL(string url)
		{
			parameters["symbolURL"] = url;
		}

		public void SetSymbolVisibility(bool visible)
		{
			parameters["symbolVisibility"] = visible;
		}

		// Colours are "R.G.B" strings.
		public void SetLineColor(string color)
		{
			parameters["lineColor"] = color;
		}

		public void SetLineWidth(double width)
		{
			parameters["lineWidth"] = width;
		}

		public void SetFillColor(string color)
		{
			parameters["fillColor"] = color;
		}
	}
}
