namespace Quaderex
{
	/// <summary>
	/// This class defines the values for the type property of an AttributeDefinition instance
	/// </summary>
	public class AttributeType
	{ 
		/// <summary>
		/// Integer codes that go into the "type" entry produced by
		/// AttributeDefinition.ToDictionary.
		/// </summary>
		public static int TYPE_STRING = 8;

		public static int TYPE_INT = 4;

		public static int TYPE_FLOAT = 6;

		public static int TYPE_BOOLEAN = 1;

		public AttributeType()
		{
		}
	}

}
