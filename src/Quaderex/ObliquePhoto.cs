using System.Collections.Generic;

namespace Quaderex
{
	/// <summary>
	/// An oblique photo as the movie sends it.
	/// </summary>
	public class ObliquePhoto
	{
		private Dictionary<string, object> FlashObject;

		internal ObliquePhoto(Dictionary<string, object> fobject)
		{
			FlashObject = fobject;
		}
	}
}
