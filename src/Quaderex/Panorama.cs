using System.Collections.Generic;
using AxShockwaveFlashObjects;

using System;

namespace Quaderex
{
  /**
   * Interface to the panorama viewer.
   */
  public class Panorama
  {
    /**
     * This event is generated when the search has been made.
     */
    public event SearchPhotoPositionsEventHandler SearchPhotoPositionsEvents;

    /**
     * This event is generated when the search has been made.
     */
    public event SearchCoveragesEventHandler SearchCoveragesEvents;

    /**
     * This event is generated when a viewer has been opened.
     */
    public event OpenPanoramaViewerEventHandler OpenPanoramaViewerEvents;

    /**
     * This event is generated when a viewer has been closed.
     */
    public event ClosePanoramaViewerEventHandler ClosePanoramaViewerEvents;

    /**
     * Measurement has been started.
     */
    public event MeasureStartEventHandler MeasureStartEvents;

    /**
     * Measurement has been stopped.
     */
    public event MeasureStopEventHandler MeasureStopEvents;

    /**
     * The measured line or circle changed.
     */
    public event MeasureUpdateEventHandler MeasureUpdateEvents;

    /**
     * Measurement has been completed.
     */
    public event MeasureCompleteEventHandler MeasureCompleteEvents;

    /**
     * Measurement has been cleared.
     */
    public event MeasureClearEventHandler MeasureClearEvents;

    /**
     * Another photo has been opened in (some) panorama viewer.
     */
    public event ChangePanoramaViewerPhotoEventHandler ChangePanoramaViewerPhotoEvents;

    /**
     * The state of the panorama viewer changed.
     */
    public event ChangePanoramaViewerStateEventHandler ChangePanoramaViewerStateEvents;

    /**
     * A new snapshot was taken.
     */
    public event UpdatePanoramaViewerSnapshotEventHandler UpdatePanoramaViewerSnapshotEvents;

    /**
     * The use of a project label changed.
     */
    public event ChangePanoramaProjectLabelUseEventHandler ChangePanoramaProjectLabelUseEvents;

    /**
     * A panorama viewer has been added.
     */
    public event AddPanoramaViewerEventHandler AddPanoramaViewerEvents;

    /// <summary>
    /// Every event raised by this class passes this client as the sender, not the Panorama
    /// instance, so handlers shared with other parts of the client see one sender type.
    /// </summary>
    private OrbitWebClient orbitWebClient;

    /// <exclude />
    internal Panorama (OrbitWebClient orbitWebClient)
    {
      this.orbitWebClient = orbitWebClient;
    }

    /// <exclude />
    internal bool DispatchEvent (string eventName, object eventValue)
    {
      // Event names are matched in this fixed order and the first match wins. A name accepted by
      // two event types would reach only the earlier one, so the order matters when adding new
      // types.
      if (SearchPhotoPositionsEvent.accepts (eventName)) {
        // A recognised name returns true even when nobody is subscribed. The caller can then tell
        // "handled here" apart from "belongs to another part of the client".
        if (SearchPhotoPositionsEvents != null)
          SearchPhotoPositionsEvents (orbitWebClient, new SearchPhotoPositionsEvent (eventName, eventValue));
        return true;
      }
      if (SearchCoveragesEvent.accepts (eventName)) {
        if (SearchCoveragesEvents != null)
          SearchCoveragesEvents (orbitWebClient, new SearchCoveragesEvent (eventName, eventValue));
        return true;
      }
      if (OpenPanoramaViewerEvent.accepts (eventName)) {
        if (OpenPanoramaViewerEvents != null)
          OpenPanoramaViewerEvents (orbitWebClient, new OpenPanoramaViewerEvent (eventName, eventValue));
        return true;
      }
      if (ClosePanoramaViewerEvent.accepts (eventName)) {
        if (ClosePanoramaViewerEvents != null)
          ClosePanoramaViewerEvents (orbitWebClient, new ClosePanoramaViewerEvent (eventName, eventValue));
        return true;
      }
      // The measurement events take the "panorama" scope as well as the name, so measurement
      // events from other viewer kinds are not claimed here.
      if (MeasureStartEvent.accepts ("panorama", eventName)) {
        if (MeasureStartEvents != null)
          MeasureStartEvents (orbitWebClient, new MeasureStartEvent (eventName, eventValue));
        return true;
      }
      if (MeasureStopEvent.accepts ("panorama", eventName)) {
        if (MeasureStopEvents != null)
          MeasureStopEvents (orbitWebClient, new MeasureStopEvent (eventName, eventValue));
        return true;
      }
      if (MeasureUpdateEvent.accepts ("panorama", eventName)) {
        if (MeasureUpdateEvents != null)
          MeasureUpdateEvents (orbitWebClient, new MeasureUpdateEvent (eventName, eventValue));
        return true;
      }
      if (MeasureCompleteEvent.accepts ("panorama", eventName)) {
        if (MeasureCompleteEvents != null)
          MeasureCompleteEvents (orbitWebClient, new MeasureCompleteEvent (eventName, eventValue));
        return true;
      }
      if (MeasureClearEvent.accepts ("panorama", eventName)) {
        if (MeasureClearEvents != null)
          MeasureClearEvents (orbitWebClient, new MeasureClearEvent (eventName, eventValue));
        return true;
      }
      if (ChangePanoramaViewerPhotoEvent.accepts (eventName)) {
        if (ChangePanoramaViewerPhotoEvents != null)
          ChangePanoramaViewerPhotoEvents (orbitWebClient, new ChangePanoramaViewerPhotoEvent (eventName, eventValue));
        return true;
      }
      if (ChangePanoramaViewerStateEvent.accepts (eventName)) {
        if (ChangePanoramaViewerStateEvents != null)
          ChangePanoramaViewerStateEvents (orbitWebClient, new ChangePanoramaViewerStateEvent (eventName, eventValue));
        return true;
      }
      if (UpdatePanoramaViewerSnapshotEvent.accepts (eventName)) {
        if (UpdatePanoramaViewerSnapshotEvents != null)
          UpdatePanoramaViewerSnapshotEvents (orbitWebClient, new UpdatePanoramaViewerSnapshotEvent (eventName, eventValue));
        return true;
      }
      if (ChangePanoramaProjectLabelUseEvent.accepts (eventName)) {
        if (ChangePanoramaProjectLabelUseEvents != null)
          ChangePanoramaProjectLabelUseEvents (orbitWebClient, new ChangePanoramaProjectLabelUseEvent (eventName, eventValue));
        return true;
      }
      if (AddPanoramaViewerEvent.accepts (eventName)) {
        if (AddPanoramaViewerEvents != null)
          AddPanoramaViewerEvents (orbitWebClient, new AddPanoramaViewerEvent (eventName, eventValue));
        return true;
      }
      // False means the name belongs to no event type handled in this class, and the caller is
      // expected to try another dispatcher.
      return false;
    }

    /**
     * Retrieve the client associated with this panorama viewer instance.
     *
     * @return {OrbitWebClient} The client object.
     */
    public OrbitWebClient GetOrbitWebClient ()
    {
      return orbitWebClient;
    }

    /**
     * Search for all panorama positions within the specified bounding box.
     *
     * The search results can be retrieved in the PhotoPositions event.
     *
     * @param {double} minX Minimum X-coordinate in <i>crs</i>.
     * @param {double} minY Minimum Y-coordinate in <i>crs</i>.
     * @param {double} maxX Maximum X-coordinate in <i>crs</i>.
     * @param {double} maxY Maximum Y-coordinate in <i>crs</i>.
     * @param {string} crs CRS for the bounding box and the search results.
     *
     * @return The search state.
     */
    public int SearchPhotoPositions (double minX, double minY, double maxX, double maxY, string crs)
    {
      // Every public call starts with check() before touching the Flash viewer. New methods should
      // keep this order so they fail the same way when the client is not ready.
      orbitWebClient.check ();
      // The arguments are positional. The order of the Add calls must match the parameter order
      // expected by the "panoramaSearchPhotoPositions" callback: minX, minY, maxX, maxY, crs.
      List<object> args = new List<object>();
      args.Add (minX);
      args.Add (minY);
      args.Add (maxX);
      args.Add (maxY);
      args.Add (crs);
      // The returned int is only the search state. The positions themselves arrive later through
      // SearchPhotoPositionsEvents, so a caller must subscribe before calling.
      return FlashTools.FlashCall_int (orbitWebClient.GetFlashViewer (), "panoramaSearchPhotoPositions", args, orbitWebClient.GetDebug ());
    }

    /**
     * Search for all panorama positions around the specified coordinate.
     *
     * The search results can be retrieved in the PhotoPositions event.
     *
     * @param {double} x X-coordinate in <i>crs</i>.
     * @param {double} y Y-coordinate in <i>crs</i>.
     * @param {string} crs CRS for the coordinate and the search results.
     * @param {double} distance Search distance in meters.
     *
     * @return The search state.
     */
    public int SearchPhotoPositionsNearby (double x, double y, string crs, double distance)
    {
      orbitWebClient.check ();
      List<object> args = new List<object>();
      args.Add (x);
      args.Add (y);
      args.Add (crs);
      // The distance goes last, after crs, unlike the bounding-box search where crs is the final
      // argument.
      args.Add (distance);
      return FlashTools.FlashCall_int (orbitWebClient.GetFlashViewer (), "panoramaSearchPhotoPositionsNearby", args, orbitWebClient.GetDebug ());
    }

    /**
     * Search for all of the specified labels within the specified bounding box.
     *
     * The search results can be retrieved in the Coverages event.
     *
     * @param {string[]} labelNames Names of the labels to search for.
     * @param {double} minX Minimum X-coordinate in <i>crs</i>.
     * @param {double} minY Minimum Y-coordinate in <i>crs</i>.
     * @param {double} maxX Maximum X-coordinate in <i>crs</i>.
     * @param {double} maxY Maximum Y-coordinate in <i>crs</i>.
     * @param {string} crs CRS for the coordinate and the search results.
     *
     * @return The search state.
     */
    public int SearchCoverages (List<string> labelNames, double minX, double minY, double maxX, double maxY, string crs)
    {
      orbitWebClient.check ();
      List<object> args = new List<object>();
      // The label list is passed as a List<string> object, not spread into separate arguments, so
      // it takes only the first position.
      args.Add (labelNames);
      args.Add (minX);
      args.Add (minY);
      args.Add (maxX);
      args.Add (maxY);
      args.Add (crs);
      return FlashTools.FlashCall_int (orbitWebClient.GetFlashViewer (), "panoramaSearchCoverages", args, orbitWebClient.GetDebug ());
    }

    /**
     * Get viewer ids of all open viewers.
     *
     * @return {string[]} Array of viewer ids or null.
     */
    public string[] GetViewerIds ()
    {
      orbitWebClient.check ();
      // Null is passed rather than an empty list when the callback takes no arguments. The result
      // may be null, so callers must check it before iterating.
      return FlashTools.FlashCall_strings (orbitWebClient.GetFlashViewer (), "panoramaGetViewerIds", null, orbitWebClient.GetDebug ());
    }

    /**
     * Get viewer instance.
     *
     * @param {string} viewerId The id of the viewer.
     *
     * @return {PanoramaViewer} Panorama viewer instance.
     */
    public PanoramaViewer GetViewer (string viewerId)
    {
      orbitWebClient.check ();
      // This only wraps the id. There is no call here to confirm the viewer exists, so an unknown
      // id still gives back an instance.
      var viewer = new PanoramaViewer (orbitWebClient, viewerId);
      return viewer;
    }

    /**
     * Open a viewer at a map location if a photo is found. Select the source
     * photo based on the current photo query parameters. Using this method
     * will close all other open viewers.
     *
     * @param {double} x The x-coordinated as numeral.
     * @param {double} y The y-coordinated as numeral.
     * @param {string} crs Defines the coordinate system used for the coordinate.
     * @param {Options} options The starting options for the viewer.
     *
     * @return {string[]} Viewer ids of the opened viewers.
     */
    public string[] OpenViewerAtXY (double x, double y, string crs, Options options)
    {
      orbitWebClient.check ();
      List<object> args = new List<object>();
      args.Add (x);
      args.Add (y);
      args.Add (crs);
      // A null Options is sent as null rather than as an empty dictionary, which leaves the
      // viewer's own defaults in place. Only the inner options dictionary crosses to Flash.
      args.Add (options == null ? null : options.options);
      return FlashTools.FlashCall_strings (orbitWebClient.GetFlashViewer (), "panoramaOpenViewerAtXY", args, orbitWebClient.GetDebug ());
    }

    /**
     * Open a viewer at a map location if a photo is found. Select the source
     * photo based on the current photo query parameters. Using this method
     * will close all other open viewers.
     *
     * @param {double} lat The latitude as a number.
     * @param {double} lon The longitude as a number.
     * @param {Options} options The starting options for the viewer.
     *
     * @return {string[]} Viewer ids of the opened viewers.
     */
    public string[] OpenViewerAtLatLon (double lat, double lon, Options options)
    {
      orbitWebClient.check ();
      List<object> args = new List<object>();
      args.Add (lat);
      args.Add (lon);
      // This lat/lon overload takes no crs argument, so the argument list is one shorter than
      // OpenViewerAtXY.
      args.Add (options == null ? null : options.options);
      return FlashTools.FlashCall_strings (orbitWebClient.GetFlashViewer (), "panoramaOpenViewerAtLatLon", args, orbitWebClient.GetDebug ());
    }

    /**
     * Open a viewer with the given photo. Using this method
     * will close all other open viewers.
     *
     * @param {string} photoId The id of a photo as a string.
     * @param {Options} options The starting options for the viewer.
     *
     * @return viewerId Id of the opened viewer.
     */
    public string OpenViewerById (string photoId, Options options)
    {
      orbitWebClient.check ();
      List<object> args = new List<object>();
      args.Add (photoId);
      args.Add (options == null ? null : options.options);
      return FlashTools.FlashCall_string (orbitWebClient.GetFlashViewer (), "panoramaOpenViewerById", args, orbitWebClient.GetDebug ());
    }

    /**
     * Open a viewer with the given photo. Using this method
     * will close all other open viewers.
     *
     * @param {PanoramaPhoto} Photo A photo object as of returned by instance methods <pre>get..</pre>.
     * @param {Options} options The starting options for the viewer.
     *
     * @return {string} Id of the opened viewer.
     */
    public string OpenViewer (PanoramaPhoto Photo, Options options)
    {
      orbitWebClient.check ();
      List<object> args = new List<object>();
      // Photo is dereferenced without a null check, so passing null throws before any call reaches
      // the viewer.
      args.Add (Photo.GetObject ());
      args.Add (options == null ? null : options.options);
      return FlashTools.FlashCall_string (orbitWebClient.GetFlashViewer (), "panoramaOpenViewer", args, orbitWebClient.GetDebug ());
    }

    /**
     * Closes a viewer.
     *
     * @param {string} viewerId The id of the viewer to close.
     */
    public bool CloseViewer (string viewerId)
    {
      orbitWebClient.check ();
      List<object> args = new List<object>();
      args.Add (viewerId);
      return FlashTools.FlashCall_bool (orbitWebClient.GetFlashViewer (), "panoramaCloseViewer", args, orbitWebClient.GetDebug ());
    }

    /**
     * Open the next photo in a viewer. Using this method will close all other
     * open viewers.
     *
     * @param {PanoramaPhoto} photo A photo object as of returned by instance methods <pre>get..</pre>.
     * @param {Options} options The starting options for the viewer.
     * @param {string} openMode Selects the way the photo is opened (open / restore / add / replace).
     *
     */
    public void OpenPhoto (PanoramaPhoto photo, Options options, string openMode = "add")
    {
      orbitWebClient.check ();
      List<object> args = new List<object>();
      args.Add (photo.GetObject ());
      args.Add (options == null ? null : options.options);
      // openMode is sent as a plain string and is not checked here. With the default "add",
      // callers that omit it get the add behaviour.
      args.Add (openMode);
      FlashTools.FlashCall (orbitWebClient.GetFlashViewer (), "panoramaOpenPhoto", args, orbitWebClient.GetDebug ());
    }

    /**
     * Open the next photo in a viewer. Using this method will close all other
     * open viewers.
     *
     * @param {string} photoIdentifier The id of a photo as a string.
     * @param {Options} options The starting options for the viewer.
     * @param {string} openMode Selects the way the photo is opened (open / restore / add / replace).
     *
     */
    public void OpenPhotoById (string photoIdentifier, Options options, string openMode = "add")
    {
      orbitWebClient.check ();
      List<object> args = new List<object>();
      args.Add (photoIdentifier);
      args.Add (options == null ? null : options.options);
      args.Add (openMode);
      FlashTools.FlashCall (orbitWebClient.GetFlashViewer (), "panoramaOpenPhotoById", args, orbitWebClient.GetDebug ());
    }

    /**
     * Open the next photo in the viewer. Using this method will close all
     * other open viewers.
     *
     * @param {double} lat The latitude as a number.
     * @param {double} lon The longitude as a number.
     * @param {Options} options The starting options for the viewer (optional).
     * @param {string} openMode Selects the way the photo is opened (open / restore / add / replace).
     *
     */
    public void OpenPhotoByLatLon (double lat, double lon, Options options, string openMode = "add")
    {
      orbitWebClient.check ();
      List<object> args = new List<object>();
      args.Add (lat);
      args.Add (lon);
      args.Add (options == null ? null : options.options);
      args.Add (openMode);
      FlashTools.FlashCall (orbitWebClient.GetFlashViewer (), "panoramaOpenPhotoByLatLon", args, orbitWebClient.GetDebug ());
    }

    /**
     * Open the next photo in the viewer. Using this method will close all
     * other open viewers.
     *
     * @param {double} x The x-coordinated as numeral.
     * @param {double} y The y-coordinated as numeral.
     * @param {string} crs Defines the coordinate system used for the coordinate.
     * @param {Options} options The starting options for the viewer (optional).
     * @param {string} openMode Selects the way the photo is opened (open / restore / add / replace).
     *
     */
    public void OpenPhotoByXY (double x, double y, string crs, Options options, string openMode = "add")
    {
      orbitWebClient.check ();
      List<object> args = new List<object>();
      args.Add (x);
      args.Add (y);
      args.Add (crs);
      args.Add (options == null ? null : options.options);
      args.Add (openMode);
      FlashTools.FlashCall (orbitWebClient.GetFlashViewer (), "panoramaOpenPhotoByXY", args, orbitWebClient.GetDebug ());
    }

    /**
     * Start measuring in active panorama viewer.
     *
     * @param {string} mode "distance" or "area".
     */
    public void StartMeasuring (string mode)
    {
      orbitWebClient.check ();
      List<object> args = new List<object>();
      args.Add (mode);
      FlashTools.FlashCall (orbitWebClient.GetFlashViewer (), "panoramaStartMeasuring", args, orbitWebClient.GetDebug ());
    }

    /**
     * Stop measuring in active panorama viewer.
     */
    public void StopMeasuring ()
    {
      orbitWebClient.check ();
      List<object> args = new List<object>();
      // An empty list is sent here, unlike the getters that pass null for no arguments. Both forms
      // are used for argument-free calls in this class.
      FlashTools.FlashCall (orbitWebClient.GetFlashViewer (), "panoramaStopMeasuring", args, orbitWebClient.GetDebug ());
    }

    /**
     * Get project label names.
     *
     * @return {Array<string>} Label names or null.
     */
    public string[] GetProjectLabels()
    {
      orbitWebClient.check ();
      return FlashTools.FlashCall_strings (orbitWebClient.GetFlashViewer (), "panoramaGetProjectLabels", null, orbitWebClient.GetDebug ());
    }


    /**
     * Get photos use status.
     * 
     * @param {string}  labelName The name of the project label.
     *
     * @return {bool} Use of photos or false.
     */
    public bool GetProjectLabelUse(string labelName)
    {
      orbitWebClient.check ();
      List<object> args = new List<object>();
      args.Add(labelName);
      // Per the doc comment, false is also what comes back when the call yields no value, so false
      // cannot be told apart from "unknown label".
      return FlashTools.FlashCall_bool (orbitWebClient.GetFlashViewer (), "panoramaGetProjectLabelUse", args, orbitWebClient.GetDebug ());
    }
    
    /**
      * Set photos use.
      *
      * @param {string} labelName The name of the project label.
      * @param {bool} use Use photos.
      */
    public void SetProjectLabelUse(string labelName, bool use)
    {
      orbitWebClient.check ();
      List<object> args = new List<object>();
      args.Add (labelName);
      args.Add (use);
      FlashTools.FlashCall (orbitWebClient.GetFlashViewer (), "panoramaSetProjectLabelUse", args, orbitWebClient.GetDebug ());
    }

    /**
     * Get project label color.
     * 
     * @param {string} labelName The name of the project label.
     *
     * @return {string} Label color or null.
     */
    public string GetProjectLabelColor(string labelName)
    {
      orbitWebClient.check ();
      List<object> args = new List<object>();
      args.Add(labelName);
      return FlashTools.FlashCall_string (orbitWebClient.GetFlashViewer (), "panoramaGetProjectLabelColor", args, orbitWebClient.GetDebug ());
    }

    /**
     * Find a project label that is relevant for the given photo.
     * 
     * @param {PanoramaPhoto} photo Panorama photo.
     *
     * @return {string} Id or null.
     */
    public string FindProjectLabelForPhoto(PanoramaPhoto photo)
    {
      orbitWebClient.check ();
      List<object> args = new List<object>();
      // photo is dereferenced without a null check, and only the object from GetObject() is sent
      // to the viewer.
      args.Add(photo.GetObject());
      return FlashTools.FlashCall_string (orbitWebClient.GetFlashViewer (), "panoramaFindProjectLabelForPhoto", args, orbitWebClient.GetDebug ());
    }

    /**
     * Get snapshot button visibility.
     *
     * @return {bool} visibility or false.
     */
    public bool GetSnapshotButtonVisible ()
    {
      orbitWebClient.check ();
      // A false result may also mean the call produced no value, not only that the button is
      // hidden.
      return FlashTools.FlashCall_bool (orbitWebClient.GetFlashViewer (), "panoramaGetSnapshotButtonVisible", null, orbitWebClient.GetDebug ());
    }

    /**
     * Set snapshot button visibility.
     *
     * @param {bool} visible Show the snapshot button.
     */
    public void SetSnapshotButtonVisible (bool visible)
    {
      orbitWebClient.check ();
      List<object> args = new List<object>();
      args.Add (visible);
      FlashTools.FlashCall (orbitWebClient.GetFlashViewer (), "panoramaSetSnapshotButtonVisible", args, orbitWebClient.GetDebug ());
    }

    /**
     * Set panorama focus coordinates, which will be used in finding the best panorama.
     *
     * @param {double} x The x-coordinated as numeral.
     * @param {double} y The y-coordinated as numeral.
     * @param {string} crs Defines the coordinate system used for the coordinate.
     * @param {bool} approximate Approximate the best photo, if true, the exact location is used if found.
     *
     * @return {bool} Function status.
     */
    public bool SetFocusCoordinate (double x, double y, string crs, bool approximate)
    {
      orbitWebClient.check ();
      List<object> args = new List<object>();
      args.Add (x);
      args.Add (y);
      args.Add (crs);
      // approximate is the last positional argument, after crs. Changing the order would send the
      // flag in the crs position.
      args.Add (approximate);
      return FlashTools.FlashCall_bool (orbitWebClient.GetFlashViewer (), "panoramaSetFocusCoordinate", args, orbitWebClient.GetDebug ());
    }
  }
}
