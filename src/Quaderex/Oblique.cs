using System.Collections.Generic;

namespace Quaderex
{
	/// <summary>
	/// Class that defined the oblique imaging viewer user interface module.
	/// </summary>
	public class Oblique
	{
		/// <summary>
		/// Private delegate fields back the public events below. This lets DispatchEvent test each
		/// one for null and invoke it directly.
		/// </summary>
		private ChangeObliqueFocusCoordinateEventHandler changeObliqueFocusCoordinateHandler;
		private ChangeObliqueViewerPhotoEventHandler changeObliqueViewerPhotoHandler;
		private UpdateObliqueViewerSnapshotEventHandler updateObliqueViewerSnapshotHandler;
		/// <summary>
		/// Currently we support three event types that are oblique focus change that is
		/// ChangeObliqueFocusCoordinateEvent, viewer photo changes that is ChangeObliqueViewerPhotoEvent
		/// and the update in snapshot that is UpdateObliqueViewerSnapshotEvent.
		/// </summary>
        public event ChangeObliqueFocusCoordinateEventHandler ChangeObliqueFocusCoordinateEvents
        {
            add { changeObliqueFocusCoordinateHandler += value; }
            remove { changeObliqueFocusCoordinateHandler -= value; }
        }

        public event ChangeObliqueViewerPhotoEventHandler ChangeObliqueViewerPhotoEvents
        {
            add { changeObliqueViewerPhotoHandler += value; }
            remove { changeObliqueViewerPhotoHandler -= value; }
        }

        public event UpdateObliqueViewerSnapshotEventHandler UpdateObliqueViewerSnapshotEvents
        {
            add { updateObliqueViewerSnapshotHandler += value; }
            remove { updateObliqueViewerSnapshotHandler -= value; }
        }

		/// <summary>
		/// The owning client. It is passed as the sender to every handler and supplies the viewer
		/// and debug flag for every bridge call.
		/// </summary>
		private OrbitWebClient orbitWebClient;

		internal Oblique(OrbitWebClient orbitWebClient)
		{
			this.orbitWebClient = orbitWebClient;
		}

		/// <summary>
		/// Returns true whenever the name belongs to one of the three events here, whether or not a
		/// handler ran. Returns false for any other name. The names are distinct, so the order of
		/// the checks does not change the result.
		/// </summary>
		internal bool DispatchEvent(string eventName, object eventValue)
		{
			if (ChangeObliqueFocusCoordinateEvent.accepts(eventName))
			{
                // The event object is built only when a handler is attached, so a malformed
                // payload throws only in that case.
                if (changeObliqueFocusCoordinateHandler != null)
				{
                    changeObliqueFocusCoordinateHandler(orbitWebClient, new ChangeObliqueFocusCoordinateEvent(eventName, eventValue));
				}
				return true;
			}
			if (ChangeObliqueViewerPhotoEvent.accepts(eventName))
			{
                if (changeObliqueViewerPhotoHandler != null)
				{
                    changeObliqueViewerPhotoHandler(orbitWebClient, new ChangeObliqueViewerPhotoEvent(eventName, eventValue));
				}
				return true;
			}
			if (UpdateObliqueViewerSnapshotEvent.accepts(eventName))
			{
                if (updateObliqueViewerSnapshotHandler != null)
				{
                    updateObliqueViewerSnapshotHandler(orbitWebClient, new UpdateObliqueViewerSnapshotEvent(eventName, eventValue));
				}
				return true;
			}
			return false;
		}

		/// <returns> Returns the OrbitWebClient object that this oblique imaging interface belongs to. </returns>
		public OrbitWebClient GetOrbitWebClient()
		{
			return orbitWebClient;
		}

		/// <summary>
		/// Starts measuring objects in the picture view of the oblique view. The measuring mode can be
		/// any of the static variables defined in ObliqueMeasureModes class. Call this function when
		/// you want to start creating objects. If a measurement is already in process, calling this function
		/// will restart the measurement and delete the old objects.
		/// </summary>
		/// <param name="mode"> The measuring mode, possible values on ObliqueMeasureModes class.
		///             "measureAreaFree","measurePoint","measurePolyline" or "measureDistanceLine". </param>
		public void StartMeasuring(string mode)
		{
			// Each public bridge call in this class runs check() first.
			orbitWebClient.check();
			List<object> parameters = new List<object>();
			// The mode is sent unchanged as the single parameter. Use the values in
			// ObliqueMeasureModes.
			parameters.Add(mode);
			FlashTools.FlashCall(orbitWebClient.GetFlashViewer(), "obliqueStartMeasuring", parameters, orbitWebClient.GetDebug());
		}

		/// <summary>
		/// Stops measuring objects in the picture view of the oblique viewer and removes all the objects created.
		/// </summary>
		public void StopMeasuring()
		{
			orbitWebClient.check();
			List<object> parameters = new List<object>();
			// Sends an empty list, while the getters below pass null when they have no parameters.
			FlashTools.FlashCall(orbitWebClient.GetFlashViewer(), "obliqueStopMeasuring", parameters, orbitWebClient.GetDebug());
		}

		/// <returns> Returns the coordinate defining the location of the oblique focus. </returns>
		public Coordinate GetFocusCoordinate()
		{
			orbitWebClient.check();
			List<object> parameters = new List<object>();
			// A null reply from the bridge becomes a null Coordinate rather than an exception.
			Dictionary<string, object> fobject = FlashTools.FlashCall_object(orbitWebClient.GetFlashViewer(), "obliqueGetFocusCoordinate", parameters, orbitWebClient.GetDebug());
			if (fobject == null)
			{
				return null;
			}
			else
			{
				return new Coordinate(fobject);
			}
		}

		/// <summary>
		/// Sets the focus coordinate, defining the location of the oblique focus. 
		/// </summary>
		/// <param name="x"> The X value of the coordinate. </param>
		/// <param name="y"> The Y value of the coordinate. </param>
		/// <param name="crs"> The coordinate reference system (CRS) identifier of the coordinate. An
		///            empty string means the coordinate is unknown,
		/// </param>
		/// <param name="approximate"> True if approximate focus, false otherwise </param>
		public void SetFocusCoordinate(double x, double y, string crs, bool approximate)
		{
			orbitWebClient.check();
			// Parameters are positional and must stay in this order: x, y, crs, approximate.
			List<object> parameters = new List<object>();
			parameters.Add(x);
			parameters.Add(y);
			parameters.Add(crs);
			parameters.Add(approximate);
			// The int result of the call is discarded.
			FlashTools.FlashCall_int(orbitWebClient.GetFlashViewer(), "obliqueSetFocusCoordinate", parameters, orbitWebClient.GetDebug());
		}

		/// <returns> Returns the identifiers of the viewers of the oblique imaging user
		/// interface module. </returns>
		public string[] GetViewerIds()
		{
			orbitWebClient.check();
			// No parameters, so null is passed instead of a list.
			return FlashTools.FlashCall_strings(orbitWebClient.GetFlashViewer(), "obliqueGetViewerIds", null, orbitWebClient.GetDebug());
		}

		/// <returns> Returns an interface to a viewer of the oblique imaging user
		/// interface module as defined by the viewer identifier. </returns>
		public ObliqueViewer GetViewer(string viewerId)
		{
			orbitWebClient.check();
			// Only builds a handle that stores the id. The id is not checked against GetViewerIds
			// here.
			return new ObliqueViewer(orbitWebClient,viewerId);
		}

		/// <returns> Returns true if the snapshot button is visible, false otherwise. </returns>
		public bool GetSnapshotButtonVisible()
		{
			orbitWebClient.check();
			return FlashTools.FlashCall_bool(orbitWebClient.GetFlashViewer(), "obliqueGetSnapshotButtonVisible", null, orbitWebClient.GetDebug());
		}

		/// <summary>
		/// Sets the visiblity of the snapshot button.
		/// </summary>
		/// <param name="visible"> True if visible, false otherwise </param>
		public void SetSnapshotButtonVisible(bool visible)
		{
			orbitWebClient.check();
			List<object> parameters = new List<object>();
			parameters.Add(visible);
			// The single bool parameter carries the requested visibility.
			FlashTools.FlashCall(orbitWebClient.GetFlashViewer(), "obliqueSetSnapshotButtonVisible", parameters, orbitWebClient.GetDebug());
		}

		/// <returns> Returns true if the tools button is visible, false otherwise. </returns>
		public bool GetToolsButtonVisible()
		{
			orbitWebClient.check();
			return FlashTools.FlashCall_bool(orbitWebClient.GetFlashViewer(), "obliqueGetToolsButtonVisible", null, orbitWebClient.GetDebug());
		}

		/// <summary>
		/// Sets the visiblity of the measuring buttons.
		/// </summary>
		/// <param name="visible"> True if visible, false otherwise </param>
		public void SetToolsButtonVisible(bool visible)
		{
			orbitWebClient.check();
			List<object> parameters = new List<object>();
			parameters.Add(visible);
			FlashTools.FlashCall(orbitWebClient.GetFlashViewer(), "obliqueSetToolsButtonVisible", parameters, orbitWebClient.GetDebug());
		}
	}

}
