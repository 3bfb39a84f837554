namespace Quaderex
{
	/// <summary>
	/// Class that defines the string values for the different types that can be selected when
	/// the oblique image measuring function is called in Oblique class.
	/// </summary>
	public class ObliqueMeasureModes
	{
		/// <summary>
		/// The constructor is public, but every member is static, so an instance holds nothing. The
		/// distance mode here is "measureDistanceLine", the value StartMeasuring's documentation
		/// lists.
		/// </summary>
		public ObliqueMeasureModes()
		{
		}

		/// <summary>
		/// The point creation mode this points will be like markers and can't be removed by clicking again.
		/// </summary>
		public static string MeasurePoint = "measurePoint";
		/// <summary>
		/// The line creation mode a 2 point line will be created to measure the distance between point.
		/// </summary>
		public static string MeasureDistanceLine = "measureDistanceLine";
		/// <summary>
		/// The polyline creation mode the line will have multiple points that can be created by clicking in different spots.
		/// </summary>
		public static string MeasurePolyline = "measurePolyline";
		/// <summary>
		/// Area mode this will create polygons and measure its Area and Perimeter.
		/// </summary>
		public static string MeasureAreaFree = "measureAreaFree";
	}

}
