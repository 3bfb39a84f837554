using System;
using System.Collections.Generic;

namespace Quaderex
{
	/// <summary>
	/// This object wraps the structure containing information about a panorama photo (actual photo) in a panorama dataset.
	/// </summary>
	public class PanoramaPhoto
	{
		/// <summary>
		/// Kept so that LoadPhoto can send the original structure back to Flash unchanged.
		/// </summary>
		private Dictionary<string, object> FlashObject;
		
		/// <summary>
		/// This class constructor takes an Orbit flash dictionary structure (an XML receipt)
		/// and wraps this in a PanoramaPhoto instance.
		/// </summary>
		/// <param name="fobject">an Orbit flash dictionary structure (an XML receipt)</param>
		internal PanoramaPhoto(Dictionary<string, object> fobject)
		{
			this.FlashObject = fobject;
			// Each cast throws if a key is missing or holds another type. A null timestamp casts
			// to a null string, but cameraHeight has to be a boxed double, so any other numeric
			// type throws.
			this.PhotoId = (string)(fobject["photoId"]);
			// The location must be a nested dictionary, and it is turned into a Coordinate
			// straight away.
			this.Location = new Coordinate((Dictionary<string,object>)(fobject["location"]));
			this.LocationCRS = (String)(fobject["locationCRS"]);
			this.CameraHeight = (double)(fobject["cameraHeight"]);
			this.Timestamp = (string)fobject["timestamp"];
		}
		
		/// <summary>
		/// This method returns the underlying Orbit Flash data structure that was used to create this PanoramaPhoto object.
		/// </summary>
		/// <returns>the underlying Orbit Flash data structure</returns>
		internal Dictionary<string, object> GetObject()
		{
			return this.FlashObject;
		}
		
		/// <summary>
		/// This ToString method returns a string representation of the structure.
		/// </summary>
		public override string ToString()
		{
			// The timestamp is quoted so that a null value still shows up clearly as an empty pair
			// of quotes.
			return "[PanoramaPhoto:photoId=" + this.PhotoId + ",location=" + this.Location + "(" + this.LocationCRS + "),cameraHeight=" + this.CameraHeight + ",timestamp='" + this.Timestamp + "']";
		}
		
		/// <summary>
		/// Photo identifier
		/// </summary>
		public String PhotoId { get; private set; }
		
		/// <summary>
		/// Location of the camera that acquired the photo
		/// </summary>
		public Coordinate Location { get; private set; }
		
		/// <summary>
		/// Name of the coordinate reference system 
		/// </summary>
		public String LocationCRS { get; private set; }
		
		/// <summary>
		/// Height of the camera that acquired the photo above ground level in meters
		/// </summary>
		public double CameraHeight { get; private set; }
		
		/// <summary>
		/// Timestamp describing when the photo was taken.
		/// <p>
		/// This is a string of the form <code>YYYY-MM-DDTHH:MM:SS</code>.
		/// Set to <code>null</code> if the timestamp is not available.
		/// </summary>
		public String Timestamp { get; private set; }

	}
}
