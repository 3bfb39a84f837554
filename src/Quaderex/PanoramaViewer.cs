using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Quaderex
{
	/// <summary>
	/// This object wraps a panorama viewer widget.
	/// <p>
	/// Panorama viewer widgets can be created using an OrbitMap object's
	/// createPanoramaViewer() method.
	/// <p>
	/// <b>Please note that panoramaViewerAdd must complete and call back before
	/// an OrbitMap object is fully initialised and ready for use.
	/// Hence, panorama viewers are added to Orbit 2.0 maps by calling addPanoramaViewerInContainer in
	/// the OrbitMap object's mapIsReady() method.</b>
	/// </summary>
	public class PanoramaViewer
	{
		/// <summary>
		/// Every call below goes through this client's Flash viewer and debug flag, so the wrapper
		/// has no state of its own beyond the client and its identifier.
		/// </summary>
		private OrbitWebClient orbitWebClient;
		/// <summary>
		/// Sent as the first argument of every Flash call so that the embedded page knows which
		/// viewer to act on.
		/// </summary>
		private String id;
		
		/// <summary>
		/// The constructor for this object. Note that PanoramaViewer instances should not be created directly.
		/// To add a panorama viewer widget to an Orbit map, call the OrbitMap instance addPanoramaViewerInContainer method.
		/// </summary>
		/// <param name="orbitWebClient">the OrbitWebClient instance that instantiated this OrbitMap</param>
		/// <param name="id">the identifier of this panorama viewer, unique for the embedded webpage context</param>
		internal PanoramaViewer(OrbitWebClient orbitWebClient, String id)
		{
			this.orbitWebClient = orbitWebClient;
			this.id = id;
		}
	
		
		/// <summary>
		/// This method returns the OrbitWebClient instance that instantiated this OrbitMap object.
		/// </summary>
		/// <returns>OrbitWebClient instance that instantiated this OrbitMap</returns>
		public OrbitWebClient GetOrbitWebClient()
		{
			return orbitWebClient;
		}
		
		/// <summary>
		/// This method returns the identifier of this panorama viewer widget.
		/// <p>
		/// Since PanoramaViewer objects are not created directly (these are 
		/// created when widgets are added using e.g. the OrbitMap object's
		/// addPanoramaViewerInContainer method), this method is not 
		/// likely to be useful outside of Orbit's own internal functionality.
		/// </summary>
		/// <returns>Unique identifier of the panorama viewer</returns>
		public String GetId()
		{
			return this.id;
		}
		
		/// <summary>
		/// This method closes the panorama viewer.
		/// </summary>
		public Boolean Close()
		{
			// Close is the only method here that calls check() on the client first, so the other
			// methods depend on the client already being usable.
			this.orbitWebClient.check();
			
			// The argument order in each list has to match the parameter order of the named Flash
			// function, and the viewer identifier always comes first.
			List<Object> list = new List<Object>();
			list.Add(this.id);
			// The boolean comes back from the Flash side as it is, and this wrapper keeps no
			// closed flag, so calls made after Close are still sent.
			return FlashTools.FlashCall_bool(this.orbitWebClient.GetFlashViewer(),"panoramaCloseViewer", list, this.orbitWebClient.GetDebug());	
		}
		
		/// <summary>
		/// This method populates the panorama viewer widget with a photo taken at the nearest
		/// suitable location to the specified coordinate.
		/// </summary>
		/// <param name="x">X coordinate</param>
		/// <param name="y">Y coordinate</param>
		/// <param name="crs">the name of the coordinate reference system</param>
		public void LoadPhotoAtXY(double x, double y, String crs)
		{
			// The coordinate is passed through unconverted with its reference system name, and the
			// Flash side does the nearest-photo lookup.
			List<Object> list = new List<Object>();
			list.Add(this.id);
			list.Add(x);
			list.Add(y);
			list.Add(crs);
			FlashTools.FlashCall(this.orbitWebClient.GetFlashViewer(), "panoramaViewerLoadPhotoAtXY", list, this.orbitWebClient.GetDebug());	
		}
		
		/// <summary>
		/// This method populates the panorama viewer widget with a photo taken at the nearest
		/// suitable location to the specified co-ordinates.
		/// </summary>
		/// <param name="lat">Latitude</param>
		/// <param name="lon">Longitude</param>
		public void LoadPhotoAtLatLon(double lat, double lon)
		{
			// Latitude goes before longitude here, unlike x before y in LoadPhotoAtXY, so swapping
			// them changes the meaning rather than the syntax.
			List<Object> list = new List<Object>();
			list.Add(this.id);
			list.Add(lat);
			list.Add(lon);
			FlashTools.FlashCall(this.orbitWebClient.GetFlashViewer(), "panoramaViewerLoadPhotoAtLatLon", list, this.orbitWebClient.GetDebug());	
		}

		/// <summary>
		/// This method populates the panorama with a photo.
		/// </summary>
		/// <param name="Photo">Photo instance that specifies the photo to be loaded.
		/// The Photo instance can be obtained, for example using an OrbitMap instance's GetPanoramaPhotoById method.</param>
		public void LoadPhoto(PanoramaPhoto Photo)
		{
			// The wrapped Flash dictionary is sent back unchanged rather than rebuilt from the
			// properties, and a null Photo throws here before any call is made.
			List<Object> list = new List<Object>();
			list.Add(this.id);
			list.Add(Photo.GetObject());
			FlashTools.FlashCall(this.orbitWebClient.GetFlashViewer(), "panoramaViewerLoadPhoto", list, this.orbitWebClient.GetDebug());
		}
		
		/// <summary>
		/// This method populates the panorama viewer widget with a photo given its identifier.
		/// </summary>
		/// <param name="photoId">the photo identifier</param>
		public void LoadPhotoById(String photoId)
		{
			List<Object> list = new List<Object>();
			list.Add(this.id);
			list.Add(photoId);
			FlashTools.FlashCall(this.orbitWebClient.GetFlashViewer(), "panoramaViewerLoadPhotoById", list, this.orbitWebClient.GetDebug());
		}
		
		/// <summary>
		/// The method returns the angle, in degrees, that the viewer stage is
		/// rotated about the vertical axis relative to the initial viewpoint selected at time of loading.
		/// </summary>
		/// <returns>pan angle (in degrees)</returns>
		public double GetPan()
		{
			// The value is relative to the starting view of the loaded photo rather than a compass
			// bearing, so it depends on which photo is loaded.
			List<Object> list = new List<Object>();
			list.Add(this.id);
			return FlashTools.FlashCall_double(this.orbitWebClient.GetFlashViewer(),"panoramaViewerGetPan", list, this.orbitWebClient.GetDebug());
		}
		
		/// <summary>
		/// This method sets pan angle of the panorama viewer widget. Panning left/right rotates the visible stage
		/// around the vertical axis. The pan angle is measured relative to the initial viewpoint selected
		/// at the time of loading.
		/// </summary>
		/// <param name="value">Value to which the pan angle is to be set (in degrees)</param>
		public void SetPan(double value)
		{
			List<Object> list = new List<Object>();
			list.Add(this.id);
			list.Add(value);
			FlashTools.FlashCall(this.orbitWebClient.GetFlashViewer(), "panoramaViewerSetPan", list, this.orbitWebClient.GetDebug());
		}
		
		/// <summary>
		/// This method returns the tilt angle of the panorama viewer widget. Tilting upwards/downwards rotates the visible stage
		/// around the horisontal axis. The tilt angle is measured relative to the horisontal plane. 
		/// </summary>
		/// <returns>tilt angle (in degrees)</returns>
		public double GetTilt()
		{
			List<Object> list = new List<Object>();
			list.Add(this.id);
			return FlashTools.FlashCall_double(this.orbitWebClient.GetFlashViewer(),"panoramaViewerGetTilt", list, this.orbitWebClient.GetDebug());
		}
		
		/// <summary>
		/// This method sets the tilt angle of the panorama viewer widget. Tilting upwards/downwards rotates the visible stage
		/// around the horisontal axis. The tilt angle is measured relative to the horisontal plane.
		/// </summary>
		/// <param name="value">Value to which the tilt angle is to be set (in degrees)</param>
		public void SetTilt(double value)
		{
			List<Object> list = new List<Object>();
			list.Add(this.id);
			list.Add(value);
			FlashTools.FlashCall(this.orbitWebClient.GetFlashViewer(), "panoramaViewerSetTilt", list, this.orbitWebClient.GetDebug());
		}
		
		/// <summary>
		/// This method returns the field-of-view setting of the panorama viewer widget.
		/// The field of view setting specifies the angle subtended by the region visible in the viewer.
		/// </summary>
		/// <returns>field-of-view of the panorama (in degrees). This value is restricted to the range [32, 120] degrees.</returns>
		public double GetFOV()
		{
			// The stated range of 32 to 120 degrees is not enforced on this side, so any limiting
			// happens in the Flash viewer.
			List<Object> list = new List<Object>();
			list.Add(this.id);
			return FlashTools.FlashCall_double(this.orbitWebClient.GetFlashViewer(),"panoramaViewerGetFOV", list, this.orbitWebClient.GetDebug());
		}
		
		/// <summary>
		/// This method sets the field-of-view setting of the panorama viewer widget.
		/// The field of view setting specifies the angle subtended by the region visible in the viewer.
		/// </summary>
		/// <param name="value">field-of-view to which the panorama is to be set (in degrees). This value is restricted to the range [32, 120] degrees.</param>
		public void SetFOV(double value)
		{
			List<Object> list = new List<Object>();
			list.Add(this.id);
			list.Add(value);
			// The value is sent without clamping, so a value outside 32 to 120 degrees reaches the
			// Flash side unchanged.
			FlashTools.FlashCall(this.orbitWebClient.GetFlashViewer(), "panoramaViewerSetFOV", list, this.orbitWebClient.GetDebug());
		}
		
		/// <summary>
		/// This method returns object detailing the current photo being displayed in the panorama viewer.
		/// <p>
		/// PanoramaPhoto objects are also passed to the panoramaViewerLoadedPhoto event.
		/// </summary>
		/// <returns>Photo The current photo</returns>
		public PanoramaPhoto GetPhoto()
		{
			// A null result means there is no current photo, and it is returned as null so the
			// PanoramaPhoto constructor is never given null.
			List<Object> list = new List<Object>();
			list.Add(this.id);
			Dictionary<string, object> fobject = FlashTools.FlashCall_object(this.orbitWebClient.GetFlashViewer(), "panoramaViewerGetPhoto", list, this.orbitWebClient.GetDebug());
			if (fobject == null)
			{
				return null;
			}
			else
			{
				// The constructor casts every field and throws if a key is missing or has another
				// type, so the Flash structure has to match exactly.
				return new PanoramaPhoto(fobject);
			}
		}
		
		/// <summary>
		/// This method returns a textual representation of the panorama viewer widget.
		/// <p>
		/// Panorama viewer snapshots are intended primarily for accessibility purposes (e.g. for screen-readers).
		/// </summary>
		/// <returns>The current Orbit panorama viewer snapshot</returns>
		public String GetSnapshot()
		{
			List<Object> list = new List<Object>();
			list.Add(this.id);
			// The text comes from the Flash side as it is, and it can be out of date until
			// UpdateSnapshot has been called.
			return FlashTools.FlashCall_string(this.orbitWebClient.GetFlashViewer(), "panoramaViewerGetSnapshot", list, this.orbitWebClient.GetDebug());
		}
		
		/// <summary>
		/// This method updates the textual representation of the panorama viewer widget.
		/// <p>
		/// See the GetSnapshot method for further information.
		/// </summary>
		public void UpdateSnapshot()
		{
			// Nothing is returned here; the new text is announced through the
			// panoramaViewerSnapshotUpdated event instead.
			List<Object> list = new List<Object>();
			list.Add(this.id);
			FlashTools.FlashCall(this.orbitWebClient.GetFlashViewer(), "panoramaViewerUpdateSnapshot", list, this.orbitWebClient.GetDebug());
		}
	

		/// <summary>
		/// This method rotates the panorama viewer widget so that it looks towards
		/// the item at a specified 2D location. If more than one item lies at the
		/// location, the item (or the centroid of items, for features) closest to 
		/// to the panorama viewer camera's viewpoint is targeted.
		/// <p>
		/// If no items are at the specified location, the viewer is rotated so that it
		/// looks towards the specified location and a <ObjectMissedEvent> event is sent
		/// to the <panoramaViewerObjectMissed> callback.
		/// 
		/// </summary>
		/// <param name="x">X-coordinate</param>
		/// <param name="y">Y-coordinate</param>
		/// <param name="crs">the name of the coordinate reference system</param>
		public void LookAtXY(double x, double y, String crs)
		{
			// When nothing is found at the location, the result is reported only through the
			// panoramaViewerObjectMissed callback and never as a return value.
			List<Object> list = new List<Object>();
			list.Add(this.id);
			list.Add(x);
			list.Add(y);
			list.Add(crs);
			FlashTools.FlashCall(this.orbitWebClient.GetFlashViewer(), "panoramaViewerLookAtXY", list, this.orbitWebClient.GetDebug());
		}
		
		/// <summary>
		/// This method rotates the panorama viewer widget so that it looks towards
		/// the item at a specified 3D location. If more than one item lies at the
		/// location, the item (or the centroid of items, for features) closest to 
		/// to the panorama viewer camera's viewpoint is targeted.
		/// <p>
		/// If no items are at the specified location, the viewer is rotated so that it
		/// looks towards the specified location and a <ObjectMissedEvent> event is sent
		/// to the <panoramaViewerObjectMissed> callback.
		/// </summary>
		/// <param name="x">X-coordinate</param>
		/// <param name="y">Y-coordinate</param>
		/// <param name="z">Z-coordinate</param>
		/// <param name="crs">the name of the coordinate reference system</param>		
		public void LookAtXYZ(double x, double y, double z, String crs)
		{
			List<Object> list = new List<Object>();
			list.Add(this.id);
			list.Add(x);
			list.Add(y);
			list.Add(z);
			list.Add(crs);
			// The z value is added between y and crs, so the argument order differs from LookAtXY
			// past the first three.
			FlashTools.FlashCall(this.orbitWebClient.GetFlashViewer(), "panoramaViewerLookAtXYZ", list, this.orbitWebClient.GetDebug());
		}
	}
}
