namespace Quaderex
{
	/// <summary>
	/// Class that defines the integer values that can be used as Text Hotspot style.
	/// </summary>
	public class TextStyle
	{
		/// <summary>
		/// The class holds only static int codes 0, 1 and 2, so an instance carries no state.
		/// </summary>
		public TextStyle()
		{
		}

		/// <summary>
		/// An integer that specifies the style of the Text Hotspot Text.STYLE_TEXT.
		/// </summary>
		public static int TEXT = 0;

		/// <summary>
		/// An integer that specifies the style of the Text Hotspot Text.STYLE_BOX.
		/// </summary>
		public static int BOX = 1;

		/// <summary>
		/// An integer that specifies the style of the Text Hotspot Text.STYLE_CALLOUT.
		/// </summary>
		public static int CALLOUT = 2;
	}

}
