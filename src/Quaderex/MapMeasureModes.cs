using System;

namespace Quaderex
{
	/// <summary>
	/// Class that contains the available types for the map measurment.
	/// </summary>
	public class MapMeasureModes
	{
		/// <summary>
		/// The private constructor blocks instantiation from outside, so these static strings are
		/// the only use of the class. The distance value here is "measureDistance", which differs
		/// from "measureDistanceLine" in ObliqueMeasureModes.
		/// </summary>
		private MapMeasureModes()
		{
		}

		/// <summary>
		/// The point creation mode this points will be like markers and can't be removed by clicking again.
		/// </summary>
		public static string MeasurePoint = "measurePoint";

		/// <summary>
		/// Distance mode a 2 point line will be created to measure the distance between point.
		/// </summary>
		public static string MeasureDistance = "measureDistance";

		/// <summary>
		/// Polyline mode the line will have multiple points that can be created by clicking in differnet spots.
		/// </summary>
		public static string MeasurePolyline = "measurePolyline";

		/// <summary>
		/// Angle mode: A single point starts the measurement and double clicking creates a 3 point line (works like polyline).
		/// Single clicking to end starts a new object.
		/// </summary>
		public static string MeasureAngle = "measureAngle";

		/// <summary>
		/// Area mode this will create polygons and measure its Area and Perimeter.
		/// </summary>
		public static string MeasureAreaFree = "measureAreaFree";

		/// <summary>
		/// Circle mode will have 2 points (like distance) but the measurement will be for the area inside the radius.
		/// </summary>
		public static string MeasureAreaCircle = "measureAreaCircle";
	}

}
