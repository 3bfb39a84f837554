namespace Quaderex
{
	/// <summary>
	/// Class that defines the string values that can be used as Text Hotspot location.
	/// </summary>
	public class TextHotspot
	{
		/// <summary>
		/// The class holds only static strings, so an instance carries no state. There are nine
		/// positions, each a row and column in title case joined by a hyphen, such as "Top-Left" or
		/// "Center-Right".
		/// </summary>
		public TextHotspot()
		{
		}

		/// <summary>
		/// Truns to a string on which side where the Text Hotspot should se located Text.TOP_LEFT
		/// </summary>
		public static string TOP_LEFT = "Top-Left";

		/// <summary>
		/// Truns to a string on which side where the Text Hotspot should se located Text.TOP_CENTER
		/// </summary>
		public static string TOP_CENTER = "Top-Center";

		/// <summary>
		/// Truns to a string on which side where the Text Hotspot should se located Text.TOP_RIGHT
		/// </summary>
		public static string TOP_RIGHT = "Top-Right";

		/// <summary>
		/// Truns to a string on which side where the Text Hotspot should se located Text.CENTER_LEFT
		/// </summary>
		public static string CENTER_LEFT = "Center-Left";

		/// <summary>
		/// Truns to a string on which side where the Text Hotspot should se located Text.CENTER_CENTER
		/// </summary>
		public static string CENTER_CENTER = "Center-Center";

		/// <summary>
		/// Truns to a string on which side where the Text Hotspot should se located Text.CENTER_RIGHT
		/// </summary>
		public static string CENTER_RIGHT = "Center-Right";

		/// <summary>
		/// Truns to a string on which side where the Text Hotspot should se located Text.BOTTOM_LEFT
		/// </summary>
		public static string BOTTOM_LEFT = "Bottom-Left";

		/// <summary>
		/// Truns to a string on which side where the Text Hotspot should se located Text.BOTTOM_CENTER
		/// </summary>
		public static string BOTTOM_CENTER = "Bottom-Center";

		/// <summary>
		/// Truns to a string on which side where the Text Hotspot should se located Text.BOTTOM_RIGHT
		/// </summary>
		public static string BOTTOM_RIGHT = "Bottom-Right";
	}

}
