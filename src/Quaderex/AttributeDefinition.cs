using System.Collections.Generic;

namespace Quaderex
{
	/// <summary>
	/// Class that holds the definiiton of an attribute
	/// </summary>
	public class AttributeDefinition
	{ 
		/// <summary>
		/// The name of the attribute in Property panel.
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// The type of the attribute in Property panel.
		/// </summary>
		public int Type { get; private set; }

		/// <summary>
		/// Constructor that creates an attribute with the specified arguments
		/// </summary>
		/// <param name="name"> The name of the attribute. </param>
		/// <param name="type"> The type of the attribute. </param>
		public AttributeDefinition(string name, int type) {
			//  We set the attribute name.
			this.Name = name;
			// We set the attribute type.
			this.Type = type;
		}

		/// <summary>
		/// Changes this AttributeDefinition to a Dictionary format.
		/// </summary>
		/// <returns> This class in a Dictionary object. </returns>
		internal Dictionary<string, object> ToDictionary()
		{
			// A new dictionary is built on each call, so a caller may change the result without
			// affecting this definition.
			Dictionary<string, object> output = new Dictionary<string, object>();
			output["name"] = this.Name;
			// Type is written as the raw int. The codes in AttributeType are the intended values,
			// but any int passes through.
			output["type"] = this.Type;
			return output;
		}
	}

}
