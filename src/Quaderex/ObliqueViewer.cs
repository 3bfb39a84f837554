using System;
using System.Collections.Generic;

namespace Quaderex
{

	/// <summary>
	/// Object representing a single oblique imaging viewer.
	/// </summary>
	public class ObliqueViewer
	{

		/// <summary>
		/// The owning client and this viewer's id. Every call below sends the id as its first
		/// parameter.
		/// </summary>
		private OrbitWebClient orbitWebClient;
		private string id;

		/// <summary>
		/// Created by Oblique.GetViewer. The id is stored as given.
		/// </summary>
		internal ObliqueViewer(OrbitWebClient orbitWebClient, string id)
		{
			this.orbitWebClient = orbitWebClient;
			this.id = id;
		}

		/// <returns> Returns the OrbitWebClient object that this oblique imaging viewer belongs to. </returns>
		public OrbitWebClient GetOrbitWebClient()
		{
			return orbitWebClient;
		}

		/// <returns> Returns the identifier of the viewer </returns>
		public string GetId()
		{
			return id;
		}

		/// <returns> Returns the photo currently in the viewer. </returns>
		public ObliquePhoto GetPhoto()
		{
			List<object> parameters = new List<object>();
			// The id always comes first, because the bridge parameters are positional.
			parameters.Add(id);
			// A null reply maps to a null photo rather than an exception.
			Dictionary<string, object> fobject = FlashTools.FlashCall_object(orbitWebClient.GetFlashViewer(), "obliqueViewerGetPhoto", parameters, orbitWebClient.GetDebug());
			if (fobject == null)
			{
				return null;
			}
			else
			{
				return new ObliquePhoto(fobject);
			}
		}

		/// <returns> Returns the zoom factor of this oblique viewer. </returns>
		public double GetZoomFactor()
		{
			List<object> parameters = new List<object>();
			parameters.Add(id);
			// Returns the double the bridge yields. No range is enforced here.
			return FlashTools.FlashCall_double(orbitWebClient.GetFlashViewer(), "obliqueViewerGetZoomFactor", parameters, orbitWebClient.GetDebug());
		}

		/// <summary>
		/// Sets the zoom factor of this oblique viewer. 
		/// </summary>
		/// <param name="value"> The zoom factor </param>
		public void SetZoomFactor(double value)
		{
			List<object> parameters = new List<object>();
			parameters.Add(id);
			// Order: id, then the new zoom factor.
			parameters.Add(value);
			FlashTools.FlashCall(orbitWebClient.GetFlashViewer(), "obliqueViewerSetZoomFactor", parameters, orbitWebClient.GetDebug());
		}

		/// <returns> Returns the tilt of the currently selected camera in this oblique viewer. </returns>
		public double GetTilt()
		{
			List<object> parameters = new List<object>();
			parameters.Add(id);
			return FlashTools.FlashCall_double(orbitWebClient.GetFlashViewer(), "panoramaViewerGetTilt", parameters, orbitWebClient.GetDebug());
		}

		/// <summary>
		/// Sets the tilt of the currently selected camera in this oblique viewer. 
		/// </summary>
		/// <param name="value"> The tilt </param>
		public void SetTilt(double value)
		{
			List<object> parameters = new List<object>();
			parameters.Add(id);
			parameters.Add(value);
			FlashTools.FlashCall(orbitWebClient.GetFlashViewer(), "panoramaViewerSetTilt", parameters, orbitWebClient.GetDebug());
		}

		/// <returns> Returns the field of view (FOV) of the currently selected camera in this oblique viewer. </returns>
		public double GetFOV()
		{
			List<object> parameters = new List<object>();
			parameters.Add(id);
			return FlashTools.FlashCall_double(orbitWebClient.GetFlashViewer(), "panoramaViewerGetFOV", parameters, orbitWebClient.GetDebug());
		}

		/// <summary>
		/// Sets the field of view (FOV) of the currently selected camera in this oblique viewer. 
		/// </summary>
		/// <param name="value"> The field of view </param>
		public void SetFOV(double value)
		{
			List<object> parameters = new List<object>();
			parameters.Add(id);
			parameters.Add(value);
			FlashTools.FlashCall(orbitWebClient.GetFlashViewer(), "panoramaViewerSetFOV", parameters, orbitWebClient.GetDebug());
		}

		/// <returns> Returns the current image position "snapshot" as a string. </returns>
		public string GetSnapshot()
		{
			List<object> parameters = new List<object>();
			parameters.Add(id);
			// The snapshot comes back as an opaque string and is returned unchanged.
			return FlashTools.FlashCall_string(orbitWebClient.GetFlashViewer(), "panoramaViewerGetSnapshot", parameters, orbitWebClient.GetDebug());
		}

		/// <summary>
		/// Updates the snapshot of this oblique viewer.
		/// </summary>
		public void UpdateSnapshot()
		{
			// Nothing is returned. Oblique dispatches UpdateObliqueViewerSnapshotEvent, which
			// carries a viewer id.
			List<object> parameters = new List<object>();
			parameters.Add(id);
			FlashTools.FlashCall(orbitWebClient.GetFlashViewer(), "panoramaViewerUpdateSnapshot", parameters, orbitWebClient.GetDebug());
		}

		/// <summary>
		/// Centers the viewer to the specified location with specified coordinate system. This function
		/// cannot be used to set the zoom factor.
		/// </summary>
		/// <param name="x"> The x coordinate </param>
		/// <param name="y"> The y coordinate </param>
		/// <param name="crs"> The coordinate system </param>
		public void LookAtXY(double x, double y, string crs)
		{
			List<object> parameters = new List<object>();
			parameters.Add(id);
			parameters.Add(x);
			parameters.Add(y);
			// Order: id, x, y, crs.
			parameters.Add(crs);
			FlashTools.FlashCall(orbitWebClient.GetFlashViewer(), "panoramaViewerLookAtXY", parameters, orbitWebClient.GetDebug());
		}

		/// <summary>
		/// Use the specified location to move camera to based on specified coordinate system.
		/// enables changing the zoom factor.
		/// </summary>
		/// <param name="x"> The x coordinate. </param>
		/// <param name="y"> The y coordinate </param>
		/// <param name="z"> The z coordinate </param>
		/// <param name="crs"> The coordinate system </param>
		public void LookAtXYZ(double x, double y, double z, string crs)
		{
			List<object> parameters = new List<object>();
			parameters.Add(id);
			parameters.Add(x);
			parameters.Add(y);
			parameters.Add(z);
			// Same order as LookAtXY with z inserted before crs: id, x, y, z, crs.
			parameters.Add(crs);
			FlashTools.FlashCall(orbitWebClient.GetFlashViewer(), "panoramaViewerLookAtXYZ", parameters, orbitWebClient.GetDebug());
		}

	}

}
