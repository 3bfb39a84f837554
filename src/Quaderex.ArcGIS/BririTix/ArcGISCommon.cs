/*
 * Holds the add-in's shared static state and the code that links ArcMap to the panorama viewer.
 * That state is the panorama control, the FOVs, PhotoPositions and Measurements overlays, and a
 * table of the map layers overlaid in the panorama together with their symbol data. When an
 * overlay is null, its Show method creates it and calls SetupActiveViewEvents. RemoveFOVs,
 * RemovePositionsLayer and RemoveMeasurementsLayer null their overlay and then call
 * RemoveActiveViewEvents(false), which detaches the active-view handlers only once all three are
 * null. While the handlers are attached, they redraw the existing overlays after drawing and
 * refresh panorama overlays when layers are deleted, restyled or saved after editing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Editor;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Framework;

namespace BririTix
{
    using Quaderex;

    partial class ArcGISCommon
    {
        #region fields
        /// <summary>
        /// Maps each map layer overlaid in the panorama to the name, colours and size recorded for
        /// it. The stored Name is the key used to remove the overlay from the web client. The
        /// dictionary is created in the static constructor.
        /// </summary>
        internal static Dictionary<ILayer, PanoLayerInfo> dicPanoLayers;
        internal static bool QuaderexActivated;
        internal static bool NewPanoWindow;
        internal static IWin32Window ArcMapWindow;
        /// <summary>
        /// ShowFOVs and the layer handlers dereference this without a null check, so they depend on
        /// it being set. CheckPanoramaViability and GetArcMapSpatialReference do test it for null.
        /// </summary>
        internal static Quaderex.PanoWindow QuaderexPanoControl;
        internal static ESRI.ArcGIS.Controls.IHookHelper m_hookHelper;
        internal static Quaderex.CustomLayers.FOVs FOVs;
        /// <summary>
        /// ToggleState is set to true when the PhotoPositions layer is created and to false when it
        /// is removed. ShowPhotoPositions and RemovePositionsLayer dereference it directly, while
        /// OnAfterDraw checks it for null first.
        /// </summary>
        internal static Quaderex.PhotoPositionsForMapExtentBtn PhotoPositionsButton = null;
        internal static Quaderex.CustomLayers.PhotoPositions PhotoPositions;
        internal static Quaderex.CustomLayers.Measurements Measurements;

        /// <summary>
        /// Last map extent seen by OnActiveViewEventsViewRefreshed. Static doubles start at 0, so
        /// the first refresh with any nonzero extent counts as a change.
        /// </summary>
        private static double minX;
        private static double minY;
        private static double maxX;
        private static double maxY;

        /// <summary>
        /// Source that the active-view handlers below are detached from. RemoveActiveViewEvents
        /// treats a null m_ActiveViewEventsViewRefreshed as meaning nothing is attached.
        /// </summary>
        private static IActiveViewEvents_Event activeViewEvents;
        private static IActiveViewEvents_ContentsChangedEventHandler m_ContentsChangedEventHandler;
        private static IActiveViewEvents_ViewRefreshedEventHandler m_ActiveViewEventsViewRefreshed;
        private static IActiveViewEvents_AfterDrawEventHandler m_AfterDrawEvent;
        private static IActiveViewEvents_ItemDeletedEventHandler m_ActiveViewEventsItemDeleted;
        private static IActiveViewEvents_SpatialReferenceChangedEventHandler m_SpatialReferenceChangedEventHandler;

        /// <summary>
        /// Editor event source for the stop-editing handler. UnwireEditEvents detaches the handler,
        /// releases this COM object and nulls it.
        /// </summary>
        private static IEditEvents_Event m_editEvents;
        private static IEditEvents_OnStopEditingEventHandler m_OnStopEditingEventHandler;
        #endregion

        /// <summary>
        /// Creates or load the Panorama window on Arcmap depending if the user has the necessary credentials for the initial setup
        /// Otherwise it will keep if close as it is
        /// </summary>
        internal static ESRI.ArcGIS.Framework.IDockableWindow LoadPanoWindow(bool show, bool showAlerts)
        {
            // An empty saved password falls back to the session password, so credentials entered
            // but not saved still pass the check below.
            string config_password = Config.GetConfigKey("password");
            if (string.IsNullOrEmpty(config_password))
            {
                config_password = Config.sessionPass;
            }

            // Passes if the panorama control already has its orbit ready and publication loaded,
            // or if URL, username and password are all non-empty. For example, a saved URL and
            // username with only a session password still passes.
            if (CheckPanoramaViability() || (!string.IsNullOrEmpty(Config.GetConfigKey("serverURL")) && !string.IsNullOrEmpty(Config.GetConfigKey("username")) && !string.IsNullOrEmpty(config_password)))
            {
                string pub = Config.GetConfigKey("publication");
                // With no publication no window is opened. The tool is reset and the method falls
                // through to return null.
                if (string.IsNullOrEmpty(pub))
                {
                    Logger.Info("OnActivate: incomplete data, no publication");
                    // if show new window is checked, show message
                    if (showAlerts)
                    {
                        MessageBox.Show(ArcMapWindow, "The publication is missing, " +
                            "it must be set on login window.", "Quaderex Mobile Mapping",
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    Quaderex.ArcMap.Application.CurrentTool = null;//DropDown back to selection tool
                }
                else
                {
                    // The dockable window is looked up through the add-in's registered pano-window
                    // ID.
                    UID uid = new ESRI.ArcGIS.esriSystem.UIDClass();
                    uid.Value = ThisAddIn.IDs.PanoWindow;
                    IDockableWindow dw = Quaderex.ArcMap.DockableWindowManager.GetDockableWindow(uid);
                    // Show is called only when the window is hidden, so a visible window is
                    // returned unchanged. With show false, a hidden window stays hidden but is
                    // still returned.
                    if (!dw.IsVisible())
                    {
                        dw.Show(show);
                    }
                    return dw;
                }
            }
            else
            {
                Logger.Debug("OnActivate: incomplete data");
                // if show new window is checked, show message
                if (showAlerts)
                {
                    MessageBox.Show(ArcMapWindow, "The Server URL, Username and/or Password are missing, " +
                        "they must be set on login window.", "Quaderex Mobile Mapping",
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                Quaderex.ArcMap.Application.CurrentTool = null;
            }

            // Both failure paths end here, so callers must handle a null window.
            return null;
        }

        /// <summary>
        /// Wraps a raw window handle as an IWin32Window so MessageBox.Show can take the ArcMap main
        /// window as its owner.
        /// </summary>
        private class WindowWrapper : IWin32Window
        {
            private IntPtr _hwnd;

            public WindowWrapper(IntPtr handle)
            {
                _hwnd = handle;
            }

            #region IWin32Window Members

            public IntPtr Handle
            {
                get { return _hwnd; }
            }

            #endregion
        }

        /// <summary>
        /// Runs once, before any static member is first used. It builds the owner window from
        /// ArcMap's hWnd and creates the empty layer table.
        /// </summary>
        static ArcGISCommon()
        {
            //Get the ArcMap window
            Logger.Info("ArcGISCommon Begin");
            ArcMapWindow = new WindowWrapper(new IntPtr(Quaderex.ArcMap.Application.hWnd));

            dicPanoLayers = new Dictionary<ILayer, PanoLayerInfo>();
            Logger.Info("ArcGISCommon End");
        }

        #region methods
        /// <summary>
        /// Retrieves the map from ArcMap
        /// </summary>
        /// <param name="application"></param>
        /// <returns></returns>
        internal static IMap GetMapFromArcMap(IApplication application)
        {
            // Follows Document, then ActiveView, then FocusMap. RemoveActiveViewEvents skips
            // detaching when this returns null.
            if (application == null) { return null; }
            IMxDocument document = (IMxDocument)application.Document;
            IActiveView activeView = document.ActiveView;
            IMap map = activeView.FocusMap;
            return map;
        }

        /// <summary>
        /// Retrieves the active document from ArcMap
        /// </summary>
        /// <param name="application"></param>
        /// <returns></returns>
        internal static IMxDocument GetMxDocumentFromArcMap(IApplication application)
        {
            // Returns the application's document cast to IMxDocument, or null when no application
            // is given.
            if (application == null) { return null; }
            IDocument document = application.Document;
            IMxDocument mxDoc = (IMxDocument)document;
            return mxDoc;
        }

        /// <summary>
        /// Lookup order: the focus map's reference if its factory code is nonzero; then the first
        /// feature layer, searching inside group layers, whose class has a reference with a factory
        /// code above 0; then the viewer's CRS; otherwise null. With avoidQuaderexOne, the first
        /// feature layer with any reference is taken, even with code 0, and the viewer's CRS is
        /// never returned.
        /// </summary>
        internal static ISpatialReference GetArcMapSpatialReference(bool avoidQuaderexOne)
        {
            // With no focus map there is nothing to inspect, so none of the fallbacks are tried.
            if (Quaderex.ArcMap.Document.FocusMap == null)
            {
                return null;
            }

            // A map reference with factory code 0 falls through to the layer search instead of
            // being returned.
            if (Quaderex.ArcMap.Document.FocusMap.SpatialReference != null &&
                Quaderex.ArcMap.Document.FocusMap.SpatialReference.FactoryCode != 0)
            {
                return Quaderex.ArcMap.Document.FocusMap.SpatialReference;
            }

            // The focus map is read again through the application's document to enumerate its
            // layers.
            IMxDocument document = (IMxDocument)Quaderex.ArcMap.Application.Document;
            IMap map = document.FocusMap;

            UID uID = new UIDClass();
            uID.Value = "{40A9E885-5533-11d0-98BE-00805F7CED21}"; //This is another way of saying IFeatureLayer

            // The UID restricts the enumeration to one layer type, and the true argument makes it
            // recurse into group layers.
            IEnumLayer layers = map.get_Layers(uID, true);
            layers.Reset();
            ILayer layer = layers.Next();
            //We take the first feature layer which has a spatial reference
            while (layer != null)
            {
                if (layer is IFeatureLayer &&
                    ((IGeoDataset)((IFeatureLayer)layer).FeatureClass).SpatialReference != null)
                {
                    // Example: if the first layer's reference has code 0 and the second's is
                    // nonzero, the second is returned normally, but the first is returned when
                    // avoidQuaderexOne is true.
                    if (((IGeoDataset)((IFeatureLayer)layer).FeatureClass).SpatialReference.FactoryCode > 0 || avoidQuaderexOne) //We are not interested on the UTM SW or some other strange projection
                    {
                        return ((IGeoDataset)((IFeatureLayer)layer).FeatureClass).SpatialReference;
                    }
                }
                layer = layers.Next();
            }

            // The viewer's CRS is used only as a last resort, and only when avoidQuaderexOne is
            // false.
            if (QuaderexPanoControl != null && !avoidQuaderexOne)
            {
                return QuaderexPanoControl.OrbitCRS; //From Quaderex
            }

            return null;
        }
        #region FOVs related methods

        /// <summary>
        /// Shows FOVs layer
        /// </summary>
        internal static void ShowFOVs()
        {
            Logger.Info("ArcGISCommon ShowFOVs Begin");

            // QuaderexPanoControl must be set here; nothing is created while its window is hidden.
            if (!QuaderexPanoControl.DockableWindow.IsVisible())
            {
                return;
            }
            // SetupActiveViewEvents is called only when the object is created, so later calls just
            // redraw.
            if (FOVs == null)
            {
                Logger.Debug("FOVs must be created");
                FOVs = new Quaderex.CustomLayers.FOVs();
                SetupActiveViewEvents();
            }

            FOVs.Draw();

            Logger.Info("ArcGISCommon ShowFOVs End");
        }

        /// <summary>
        /// Removes a single window's field of view and redraws. The FOVs object and the view events
        /// are kept even if no FOV remains.
        /// </summary>
        internal static void RemoveFOV(int windowNumber)
        {
            Logger.Info("ArcGISCommon RemoveFOV Begin");
            if (FOVs != null)
            {
                Logger.Debug("FOVs will be deleted");
                FOVs.RemoveFOV(windowNumber);
                FOVs.Draw();
            }
            else
            {
                Logger.Debug("FOVs were not present");
            }

            Logger.Info("ArcGISCommon RemoveFOV End");
        }

        /// <summary>
        /// Removes FOVs layer from the Layers ocllection
        /// </summary>
        internal static void RemoveFOVs()
        {
            Logger.Info("ArcGISCommon RemoveFOVLayer Begin");

            // The layer is disposed and nulled before RemoveActiveViewEvents(false). That order
            // lets the call see FOVs as null and detach the handlers if the other overlays are
            // gone too.
            if (FOVs != null)
            {
                Logger.Debug("FOVs will be deleted");
                FOVs.ClearFOVs();
                FOVs.Dispose();
                FOVs = null;
            }
            else
            {
                Logger.Debug("FOVs were not present");
            }

            RemoveActiveViewEvents(false);

            Logger.Info("ArcGISCommon RemoveFOVLayer End");
        }
        #endregion

        #region PhotoPositions related methods
        /// <summary>
        /// Shows PhotoPositions layer
        /// </summary>
        internal static void ShowPhotoPositions()
        {
            Logger.Info("ArcGISCommon ShowPhotoPositions Begin");

            // Works as a toggle: the first call creates and draws the layer, and a second call
            // removes it.
            if (PhotoPositions == null)
            {
                Logger.Debug("PhotoPositions layer must be created");
                // The button is set to its on state before the layer is built, keeping it in step
                // with PhotoPositions being non-null.
                PhotoPositionsButton.ToggleState = true;
                PhotoPositions = new Quaderex.CustomLayers.PhotoPositions();
                SetupActiveViewEvents();
                PhotoPositions.Draw();
            }
            else
            {
                Logger.Debug("PhotoPositions layer is already in map");
                RemovePositionsLayer();
            }

            Logger.Info("ArcGISCommon ShowPhotoPositions End");
        }

        /// <summary>
        /// Removes PhotoPositions layer from the Layers ocllection
        /// </summary>
        internal static void RemovePositionsLayer()
        {
            Logger.Info("ArcGISCommon RemovePositionsLayer Begin");

            if (PhotoPositions != null)
            {
                Logger.Debug("Positions layer will be deleted");
                // The positions are cleared and drawn once more so the emptied layer is repainted
                // before the reference is dropped.
                PhotoPositions.ClearPhotoPositions();
                PhotoPositions.Draw();
                PhotoPositions = null;
                // The button is switched off to match the layer no longer existing.
                PhotoPositionsButton.ToggleState = false;
            }
            else
            {
                Logger.Debug("Positions layer was not present");
            }

            RemoveActiveViewEvents(false);

            Logger.Info("ArcGISCommon RemovePositionsLayer End");
        }
        #endregion

        #region Measurements related methods
        /// <summary>
        /// Shows Measurements layer
        /// </summary>
        internal static void ShowMeasurements()
        {
            Logger.Info("ArcGISCommon ShowMeasurements Begin");

            // As with FOVs, event setup happens only on creation, and every call redraws.
            if (Measurements == null)
            {
                Logger.Debug("Measurements must be created");
                Measurements = new Quaderex.CustomLayers.Measurements();
                SetupActiveViewEvents();
            }

            Measurements.Draw();

            Logger.Info("ArcGISCommon ShowMeasurements End");
        }

        /// <summary>
        /// Removes Measurements layer from the Layers ocllection
        /// </summary>
        internal static void RemoveMeasurementsLayer()
        {
            Logger.Info("ArcGISCommon RemoveMeasurementsLayer Begin");

            if (Measurements != null)
            {
                Logger.Debug("Measurements layer will be deleted");
                // The layer is cleared, disposed and nulled before RemoveActiveViewEvents(false)
                // so that call can see it is gone.
                Measurements.ClearMeasurements();
                Measurements.Dispose();
                Measurements = null;
            }
            else
            {
                Logger.Debug("Measurements were not present");
            }

            RemoveActiveViewEvents(false);

            Logger.Info("ArcGISCommon RemoveMeasurementsLayer End");
        }
        #endregion

        /// <summary>
        /// Returns true only when the panorama control exists and both orbitReady and
        /// publicationLoaded are true. LoadPanoWindow accepts this in place of stored credentials.
        /// </summary>
        internal static bool CheckPanoramaViability()
        {
            Logger.Info("OpenPanoWindowTool CheckPanoramaViability Begin");

            bool quaderexBeingUsed = false;
            //First we check if Quaderex is safe for use
            if (QuaderexPanoControl != null)
            {
                Logger.Debug("QuaderexPanoControl available to check against it");
                //This check should occur even when active is false because it is the Framework who is managing this 
                quaderexBeingUsed = QuaderexPanoControl.orbitReady && QuaderexPanoControl.publicationLoaded;
            }
            else
            {
                Logger.Debug("There was no QuaderexPanoControl available to check against it");
                quaderexBeingUsed = false;
            }

            Logger.Debug("Checking result: " + quaderexBeingUsed.ToString());
            Logger.Info("OpenPanoWindowTool CheckPanoramaViability End");

            return quaderexBeingUsed;
        }
        #endregion

        #region events
        /// <summary>
        /// A forced removal followed by setup rebinds the handlers whichever overlays exist. If
        /// nothing was attached, removal returns early and setup still runs.
        /// </summary>
        internal static void UpdateEvents()
        {
            RemoveActiveViewEvents(true);
            SetupActiveViewEvents();
        }

        private static void RemoveActiveViewEvents(bool force)
        {
            // A null refresh handler is taken to mean no handlers are attached.
            if (m_ActiveViewEventsViewRefreshed == null)
            {
                return;
            }

            // Because && binds tighter than ||, handlers are detached either when all three
            // overlays are null or when force is set. For example, removing FOVs while
            // Measurements still exists keeps the handlers attached.
            if (FOVs == null && PhotoPositions == null && Measurements == null || force)
            {
                IMap focusMap = GetMapFromArcMap(Quaderex.ArcMap.Application);
                // Without a focus map the handlers stay attached and the fields are left as they
                // are.
                if (focusMap == null) { return; }

                // Each handler is removed with the same delegate instance that was stored, then
                // its field is nulled so the attached check above reads false next time.
                activeViewEvents.ViewRefreshed -= m_ActiveViewEventsViewRefreshed;
                m_ActiveViewEventsViewRefreshed = null;

                activeViewEvents.AfterDraw -= m_AfterDrawEvent;
                m_AfterDrawEvent = null;

                activeViewEvents.ItemDeleted -= m_ActiveViewEventsItemDeleted;
                m_ActiveViewEventsItemDeleted = null;

                activeViewEvents.ContentsChanged -= m_ContentsChangedEventHandler;
                m_ContentsChangedEventHandler = null;

                activeViewEvents.SpatialReferenceChanged -= m_SpatialReferenceChangedEventHandler;
                m_SpatialReferenceChangedEventHandler = null;

                activeViewEvents = null;
            }
        }

        /// <summary>
        /// SpatialReference Changed Handler on Active View Events
        /// </summary>
        private static void activeViewEvents_SpatialReferenceChanged()
        {
            // A change of the map's spatial reference is passed to GeoTransformChooser to pick a
            // geographic transformation.
            GeoTransformChooser.SelectGeoTrans();
        }

        /// <summary>
        /// View refreshed for the Map
        /// </summary>
        /// <param name="Display"></param>
        /// <param name="phase"></param>
        private static void OnAfterDraw(IDisplay Display, esriViewDrawPhase phase)
        {
            // Only the geography and full-view draw phases are handled, and any other phase does
            // nothing. PhotoPositions is drawn on the display passed in, while FOVs and
            // Measurements redraw themselves.
            switch (phase)
            {
                case esriViewDrawPhase.esriViewGeography:
                case esriViewDrawPhase.esriViewAll:
                    Logger.Debug("ViewRefreshed");
                    if (PhotoPositions != null)
                    {
                        PhotoPositions.Draw(Display);
                    }
                    if (FOVs != null)
                    {
                        FOVs.Draw();
                    }
                    if (Measurements != null)
                    {
                        Measurements.Draw();
                    }
                    if (PhotoPositionsButton != null)
                    {
                        PhotoPositionsButton.UpdateEnabledStatus();
                    }
                    break;
            }
        }

        /// <summary>
        /// The extent is read from the hooked application's active view rather than from the
        /// envelope argument. PhotoPositions is redrawn only when that extent differs from the
        /// cached one. For example, a pan that moves XMin from 100 to 150 updates the cache and
        /// redraws, while a refresh at the same extent does nothing.
        /// </summary>
        private static void OnActiveViewEventsViewRefreshed(IActiveView view, esriViewDrawPhase phase, object data, IEnvelope envelope)
        {
            switch (phase)
            {
                case esriViewDrawPhase.esriViewGeography:
                case esriViewDrawPhase.esriViewAll:
                    IEnvelope e = (((m_hookHelper.Hook as IApplication).Document as IMxDocument).ActiveView).Extent;
                    if(minX != e.XMin || maxX != e.XMax || minY != e.YMin || maxY != e.YMax)
                    {
                        Logger.Debug("Map extent changed!");
                        minX = e.XMin;
                        minY = e.YMin;
                        maxX = e.XMax;
                        maxY = e.YMax;
                        Logger.Debug("ViewRefreshed");
                        if (PhotoPositions != null)
                        {
                            PhotoPositions.Draw(e);
                        }
                    }
                    break;
            }
        }

        private static void OnActiveViewEventsItemDeleted(object Item)
        {
            // The keys are copied to an array so entries can be removed from the dictionary during
            // the loop.
            ILayer[] fLayers = new ILayer[dicPanoLayers.Keys.Count];
            dicPanoLayers.Keys.CopyTo(fLayers, 0);

            foreach (ILayer fLayer in fLayers)
            {
                // Only the first key equal to the deleted item is handled, and the loop stops
                // there.
                if (fLayer.Equals(Item))
                {
                    // The overlay is removed from the panorama under its stored name. Then the
                    // entry is dropped and the layer's COM reference is released.
                    QuaderexPanoControl.OrbitWebClient.RemoveLayer(dicPanoLayers[fLayer].Name);
                    dicPanoLayers.Remove(fLayer);
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(fLayer);
                    // When the last overlaid layer is deleted, the stop-editing handler is
                    // detached as well.
                    if (dicPanoLayers.Count == 0)
                    {
                        UnwireEditEvents();
                    }
                    break;
                }
            }
        }

        private static void OnContentsChangedEventHandler()
        {
            // Each overlaid layer's current symbol is compared with the values stored when it was
            // overlaid. Any difference in name, colours or size makes the code remove the old
            // overlay by its stored name and overlay the layer again under its current name. For
            // example, renaming Roads to Streets removes Roads and overlays Streets.
            if (dicPanoLayers.Count > 0)
            {
                ILayer[] fLayers = new ILayer[dicPanoLayers.Keys.Count];
                dicPanoLayers.Keys.CopyTo(fLayers, 0);
                PanoLayerInfo pLayer;

                foreach (ILayer fLayer in fLayers)
                {
                    pLayer = GetSymbol(fLayer);
                    // GetSymbol does not fill in the name, so it is copied from the layer before
                    // comparing.
                    pLayer.Name = fLayer.Name;
                    if (!string.Equals(pLayer.Name, dicPanoLayers[fLayer].Name) ||//We're comparing what the user has and what we have, only to identify what's wrong if anything
                        pLayer.InnerColor != dicPanoLayers[fLayer].InnerColor ||
                        pLayer.OutlineColor != dicPanoLayers[fLayer].OutlineColor ||
                        pLayer.Size != dicPanoLayers[fLayer].Size)
                    {
                        QuaderexPanoControl.OrbitWebClient.RemoveLayer(dicPanoLayers[fLayer].Name);

                        AddLayer2PanoUI.OverlayPanorama(fLayer.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a PanoLayerInfo from the renderer's symbol for the first feature in the layer's
        /// class. Size and colours are set only for point, multipoint, polyline and polygon
        /// geometry with matching symbol types. Anything else, including a layer that is not a
        /// geo-feature layer, gets a default-valued object.
        /// </summary>
        private static PanoLayerInfo GetSymbol(ILayer fLayer)
        {
            Logger.Info("GetSymbol Begin");

            PanoLayerInfo pLayer = new PanoLayerInfo();

            IGeoFeatureLayer geoFLayer = null;
            try
            {
                geoFLayer = fLayer as IGeoFeatureLayer;
            }
            catch (Exception e)
            {
                Logger.Warn("Layer conversion error: " + e.Message);
            }

            //First we get the feature
            if (geoFLayer != null)
            {
                IFeatureClass features = geoFLayer.FeatureClass;
                // The geometry definition of the shape field decides which symbol type is read
                // further down.
                IField fields = features.Fields.get_Field(features.FindField(features.ShapeFieldName));
                IGeometryDef defs = fields.GeometryDef;

                Logger.Debug("GeometryType is: " + defs.GeometryType.ToString());

                //Then we get the renderer
                IFeatureRenderer fRend = geoFLayer.Renderer;
                ISymbol symbol = null;
                //Layers would appear to have a joined table
                //We have to cover two cases, field/feature based and row/table based joins
                IFeature fFeature = null;
                try
                {
                    Logger.Warn("Layer appears to have joined table/s");
                    if (symbol == null)
                    {
                        // A recycling cursor over the whole class is opened, and only its first
                        // feature is used. As a result, a renderer with several symbols is sampled
                        // from that one feature alone.
                        IFeatureCursor cursor = features.Search(null, true);
                        //We get one to test
                        if (cursor != null)
                        {
                            fFeature = cursor.NextFeature();
                            if (fFeature != null)
                            {
                                symbol = fRend.get_SymbolByFeature(fFeature);
                            }
                        }
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(cursor);
                    }
                }
                catch (Exception)
                {
                    //Layers would appear to have a joined table
                    Logger.Warn("Layer appears to have joined table/s");
                    // The fallback searches the display table, which includes joined fields, by
                    // the first feature's OID. It runs only if that feature was read before the
                    // failure. With an OID field named OBJECTID and OID 5, the where clause is
                    // "OBJECTID = 5".
                    if (symbol == null)
                    {
                        ICursor cursor = null;
                        IDisplayTable displayTable = geoFLayer as IDisplayTable;
                        IQueryFilter queryFilter = new QueryFilterClass();
                        if (displayTable != null && fFeature != null)
                        {
                            queryFilter.WhereClause = displayTable.DisplayTable.OIDFieldName + " = " + fFeature.OID;
                            cursor = displayTable.SearchDisplayTable(queryFilter, false);
                        }
                        if (cursor != null)
                        {
                            IRow row = cursor.NextRow();
                            if (row != null)
                            {
                                symbol = fRend.get_SymbolByFeature(row as IFeature);
                            }
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(cursor);
                        }
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(queryFilter);
                    }
                }

                // These COM objects are released once the symbol has been taken, and the geometry
                // definition is kept until the type checks below are done.
                System.Runtime.InteropServices.Marshal.ReleaseComObject(fields);
                System.Runtime.InteropServices.Marshal.ReleaseComObject(features);
                System.Runtime.InteropServices.Marshal.ReleaseComObject(fRend);

                if (defs.GeometryType == esriGeometryType.esriGeometryPoint ||
                    defs.GeometryType == esriGeometryType.esriGeometryMultipoint)
                {
                    IMarkerSymbol iSymbol = symbol as IMarkerSymbol;
                    if (iSymbol != null)
                    {
                        #region render symbol info
                        // Adds 4 to the marker size after rounding it to the nearest integer. For
                        // example, a size of 8.6 rounds to 9 and gives 13.
                        int newSize = Convert.ToInt32(iSymbol.Size) + 4;
                        pLayer.Size = newSize;
                        if (iSymbol.Color == null)
                        {
                            // A marker without a colour is recorded as 0.
                            pLayer.InnerColor = 0;
                        }
                        else
                        {
                            pLayer.InnerColor = iSymbol.Color.RGB;
                        }
                        #endregion
                    }
                }
                else if (defs.GeometryType == esriGeometryType.esriGeometryPolyline)
                {
                    // Only simple line symbols are read, so other line symbol types leave size and
                    // colour at their defaults.
                    ISimpleLineSymbol lSymbol = symbol as ISimpleLineSymbol;
                    if (lSymbol != null)
                    {
                        #region render symbol info
                        pLayer.Size = lSymbol.Width;
                        pLayer.InnerColor = lSymbol.Color.RGB;
                        #endregion
                    }
                }
                else if (defs.GeometryType == esriGeometryType.esriGeometryPolygon)
                {
                    IFillSymbol pSymbol = symbol as IFillSymbol;
                    if (pSymbol != null)
                    {
                        #region render symbol info
                        // For polygons, size and outline colour come from the outline, and the
                        // inner colour comes from the fill.
                        pLayer.Size = pSymbol.Outline.Width;
                        pLayer.OutlineColor = pSymbol.Outline.Color.RGB;
                        pLayer.InnerColor = pSymbol.Color.RGB;
                        #endregion
                    }
                }
                if (symbol != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(symbol);
                }
                System.Runtime.InteropServices.Marshal.ReleaseComObject(defs);
            }
            else
            {
                Logger.Warn("Feature layer was null!");
            }

            Logger.Info("GetSymbol End");

            return pLayer;
        }

        private static void m_editEvents_OnStopEditing(bool save)
        {
            // Only saved edits trigger a refresh, and then every overlaid layer is removed and
            // overlaid again, whether or not it was edited. Discarded edits change nothing.
            if (save && dicPanoLayers.Count > 0)
            {
                ILayer[] fLayers = new ILayer[dicPanoLayers.Keys.Count];
                dicPanoLayers.Keys.CopyTo(fLayers, 0);

                foreach (ILayer fLayer in fLayers)
                {
                    QuaderexPanoControl.OrbitWebClient.RemoveLayer(dicPanoLayers[fLayer].Name);

                    AddLayer2PanoUI.OverlayPanorama(fLayer.Name);
                }
            }
        }

        /// <summary>
        /// If there are no more overlayed layers, unwire edit events
        /// Do not need to do it afterwards because set to null
        /// </summary>
        internal static void UnwireEditEvents()
        {
            // Does nothing when the handler is not wired. Because the fields are nulled, a second
            // call also does nothing.
            if (m_editEvents != null)
            {
                m_editEvents.OnStopEditing -= m_OnStopEditingEventHandler;
                m_OnStopEditingEventHandler = null;
                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_editEvents);
                m_editEvents = null;
            }
        }
        #endregion
    }
}
