/*
 * Draws panorama photo positions as circles and coverage paths as polylines on the ArcMap display.
 * Draw compares the current extent with the bounds it saved last time. When they differ, it
 * subscribes a handler and starts a search: photo positions at map scales up to 501, coverages up
 * to 50001. When they match, it paints whatever the handlers stored. The handlers fill parallel
 * geometry and colour lists, unsubscribe themselves and ask the view to refresh, so a later Draw
 * over the same extent paints the results.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Editor;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.ArcMapUI;
using System.Globalization;
using BririTix;
using System.Runtime.InteropServices;

namespace Quaderex.CustomLayers
{
    class PhotoPositions : System.IDisposable
    {
        IDisplay m_Display = null;
        IEnvelope m_Envelope = null;
        /// <summary>
        /// positions[i] is drawn in the colour for positionscolor[i], and coverage[i] in the colour
        /// for coveragecolor[i]. The handlers add to each pair together, so the indexes stay
        /// aligned.
        /// </summary>
        List<IGeometry> positions = null;
        List<IGeometry> coverage = null;
        List<PanoramaPhoto> positionscolor = null;
        List<string> coveragecolor = null;
        /// <summary>
        /// Bounds of the last searched extent, in the Orbit CRS. They start at 0 and are set to
        /// negative infinity to force a new search.
        /// </summary>
        double minX, minY, maxX, maxY;
        /// <summary>
        /// Static, so the most recently built symbol is shared by all instances; ClearStyles
        /// releases it.
        /// </summary>
        static SimpleMarkerSymbolClass pointSymbol = null;
        static SimpleLineSymbolClass lineSymbol = null;
        /// <summary>
        /// Makes the first DrawPositions call start a search instead of painting the still-empty
        /// lists.
        /// </summary>
        private bool firstRequest = true;
        private IPictureMarkerSymbol bitmapPictureMarkerSymbolCls = new PictureMarkerSymbolClass();

        public PhotoPositions()
        {
            Logger.Info("PhotoPositions Begin");

            positions = new List<IGeometry>();
            coverage = new List<IGeometry>();
            positionscolor = new List<PanoramaPhoto>();
            coveragecolor = new List<string>();

            Logger.Info("PhotoPositions End");
        }

        public void Draw(IDisplay Display)
        {
            Logger.Info("PhotoPositions - Draw(Display) Begin");

            m_Display = Display;
            Draw();

            Logger.Info("PhotoPositions - Draw(Display) End");
        }

        public void Draw(IEnvelope Envelope)
        {
            Logger.Info("PhotoPositions - Draw(Envelope) Begin");

            m_Envelope = Envelope;
            Logger.Debug("Envelope: " + m_Envelope.XMin.ToString(CultureInfo.InvariantCulture) + ", " +
                m_Envelope.YMin.ToString(CultureInfo.InvariantCulture) + ", " +
                m_Envelope.XMax.ToString(CultureInfo.InvariantCulture) + ", " +
                m_Envelope.YMax.ToString(CultureInfo.InvariantCulture));
            Draw();


            Logger.Info("PhotoPositions - Draw(Envelope) End");
        }

        public void Draw()
        {
            Logger.Info("PhotoPositions - Draw Begin");

            // Stays at Double.MinValue when the map has no spatial reference or reading the scale
            // fails. MinValue is below 501, so it takes the photo-position branch.
            double dblMapScale = Double.MinValue;

            if (ArcMap.Document.ActiveView.FocusMap.SpatialReference != null)
            {
                try
                {
                    dblMapScale = ArcMap.Document.ActiveView.FocusMap.MapScale;
                }
                catch
                {
                }
            }

            // Nothing is searched or drawn until ArcGISCommon.CheckPanoramaViability returns true.
            if (!ArcGISCommon.CheckPanoramaViability())
            {
                Logger.Info("The doclable window is sill loading");
                return;
            }

            // When Draw(Envelope) has not supplied an extent, the active view's current extent is
            // used. Once set, it is kept for later calls.
            if (m_Envelope == null)
                m_Envelope = ((IMxDocument)(ArcGISCommon.m_hookHelper.Hook as IApplication).Document).ActiveView.Extent;


            // The comparison is exact. Any pan or zoom that moves an edge starts a new search,
            // while a redraw of the same extent only paints.
            if (minX != m_Envelope.XMin || maxX != m_Envelope.XMax ||
                minY != m_Envelope.YMin || maxY != m_Envelope.YMax)
            {
                Logger.Debug("Map extent changed!");
                // A search still unanswered keeps a single subscription.
                if (dblMapScale <= 501)
                {
                    ArcGISCommon.QuaderexPanoControl.OrbitWebClient.GetPanorama().SearchPhotoPositionsEvents -=
                        SearchPhotoPositions;
                    ArcGISCommon.QuaderexPanoControl.OrbitWebClient.GetPanorama().SearchPhotoPositionsEvents +=
                        SearchPhotoPositions;
                }
                else if (dblMapScale > 501 && dblMapScale <= 50001)
                {
                    ArcGISCommon.QuaderexPanoControl.OrbitWebClient.GetPanorama().SearchCoveragesEvents -=
                        SearchCoverages;
                    ArcGISCommon.QuaderexPanoControl.OrbitWebClient.GetPanorama().SearchCoveragesEvents +=
                        SearchCoverages;
                }

                ISpatialReference oSrs = ArcGISCommon.QuaderexPanoControl.OrbitCRS;
                ISpatialReference arcSrs = ArcGISCommon.GetArcMapSpatialReference(false);

                // This compares the two spatial reference objects by reference. When they differ,
                // the envelope is projected in place into the Orbit CRS that the search uses.
                if (oSrs != arcSrs)
                {
                    m_Envelope.Project(oSrs);
                }
                // Saved after the projection, as m_Envelope is compared on the next redraw.
                minX = m_Envelope.XMin;
                minY = m_Envelope.YMin;
                maxX = m_Envelope.XMax;
                maxY = m_Envelope.YMax;

                ArcGISCommon.QuaderexPanoControl.OrbitWebClient.GetCRS();

                // Example: at a scale of 1000 the coverage search runs. At 60000 neither search
                // runs, yet the bounds above are still saved, and DrawPositions later draws
                // neither list.
                if (dblMapScale <= 501)
                    ArcGISCommon.QuaderexPanoControl.OrbitWebClient.GetPanorama().SearchPhotoPositions(
                        m_Envelope.XMin, m_Envelope.YMin, m_Envelope.XMax, m_Envelope.YMax,
                        ArcGISCommon.QuaderexPanoControl.OrbitWebClient.GetCRS());
                else if (dblMapScale > 501 && dblMapScale <= 50001)
                    ArcGISCommon.QuaderexPanoControl.OrbitWebClient.GetPanorama().SearchCoverages(
                        null, m_Envelope.XMin, m_Envelope.YMin, m_Envelope.XMax, m_Envelope.YMax,
                        ArcGISCommon.QuaderexPanoControl.OrbitWebClient.GetCRS());


            }
            else
            {
                // Reached when the extent matches the saved bounds, so the lists filled by the
                // last search response are painted.
                DrawPositions();
            }

            Logger.Info("PhotoPositions - Draw End");
        }

        public void ClearPhotoPositions()
        {
            Logger.Info("PhotoPositions - ClearPhotoPositions Begin");

            // All four lists are emptied together to keep the index pairs aligned. The geography
            // phase is then refreshed so the removed symbols disappear.
            positions.Clear();
            coverage.Clear();
            positionscolor.Clear();
            coveragecolor.Clear();

            ArcGISCommon.m_hookHelper.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGeography, null, null);

            Logger.Info("PhotoPositions - ClearPhotoPositions End");
        }

        private void DrawPositions()
        {
            // Example: on the first call the saved bounds become negative infinity, which no real
            // extent matches, so the nested Draw starts a search. firstRequest is cleared before
            // that, so this recursion happens only once.
            if (firstRequest)
            {
                firstRequest = false;
                Logger.Debug("Redraw Positions because this was the first time");
                minX = double.NegativeInfinity;
                minY = double.NegativeInfinity;
                maxX = double.NegativeInfinity;
                maxY = double.NegativeInfinity;
                Draw();
                return;
            }
            Logger.Info("DrawPositions Begin");
            try
            {
                // When Draw(Display) has not supplied a display, the active view's screen display
                // is used.
                if (m_Display == null)
                {
                    IActiveView pActiveView = ((IMxDocument)(ArcGISCommon.m_hookHelper.Hook as IApplication).Document).ActiveView;
                    m_Display = pActiveView.ScreenDisplay;
                   


                }


                // Draws straight to the screen without using a screen cache.
                m_Display.StartDrawing(m_Display.hDC, (Int16)esriScreenCache.esriNoScreenCache);

                ITransparencyDisplayFilter pTransDisplayFilter = new TransparencyDisplayFilterClass();

                // The previous filter is saved here and restored after drawing, so the
                // transparency filter does not affect later drawing on this display.
                IDisplayFilter pOldFilter = m_Display.Filter;
                // Defaults to 0 when the scale cannot be read, which selects the point branch. The
                // same 501 and 50001 limits as in Draw choose which list is drawn.
                double dblMapScale = 0;
                try { dblMapScale = ArcMap.Document.ActiveView.FocusMap.MapScale; }
                catch { }


                if (dblMapScale <= 501)
                {

                    pTransDisplayFilter.Transparency = 255; // Transparency requires a short.
                    m_Display.Filter = pTransDisplayFilter;

                    // A symbol is built for each point from its own photo, so points can differ in
                    // colour.
                    for (Int32 i = 0; i < positions.Count; i++)
                    {
                        m_Display.SetSymbol((ISymbol)getPointSymbol(positionscolor[i]));
                        m_Display.DrawPoint(positions[i]);
                    }
                }
                else if (dblMapScale > 501 && dblMapScale <= 50001)
                {
                    pTransDisplayFilter.Transparency = 126; // Transparency requires a short.
                    m_Display.Filter = pTransDisplayFilter;

                    for (Int32 i = 0; i < coverage.Count; i++)
                    {
                        m_Display.SetSymbol(getLineSymbol(coveragecolor[i]));
                        m_Display.DrawPolyline(coverage[i]);
                    }
                }

                m_Display.Filter = pOldFilter;

                m_Display.FinishDrawing();
                // Dropped after finishing, so the next call takes the current screen display
                // unless Draw(Display) supplies one.
                m_Display = null;
            }
            catch (Exception x)
            {
                // Errors are only logged; the method then returns normally.
                Logger.Error("DrawPositions", x);
            }

            Logger.Info("DrawPositions End");
        }

        /// <summary>
        /// Builds a new circle marker of size 8, coloured for the given photo, stores it in the
        /// static pointSymbol and returns it.
        /// </summary>
        private IMarkerSymbol getPointSymbol(PanoramaPhoto photo)
        {
            Logger.Info("getStartSymbol Begin");
            SimpleMarkerSymbolClass cms = new SimpleMarkerSymbolClass();
            try
            {
                // GetFovColor sets the static Config.fovR, fovG and fovB, which the next lines
                // read, so this call must come first.
                Config.GetFovColor("punt", photo, null);

                IRgbColor rgbColor = new RgbColorClass();
                rgbColor.Blue = Config.fovB;
                rgbColor.Red = Config.fovR;
                rgbColor.Green = Config.fovG;

                cms.Style = esriSimpleMarkerStyle.esriSMSCircle;
               
                cms.Color = rgbColor;
                cms.Size = 8;
                Marshal.ReleaseComObject(rgbColor);
            }
            catch (Exception x)
            {
                Logger.Error("getMarkerSymbol", x);
                MessageBox.Show("ERROR: Error while creating Starting Points style.", "Orbit Mobile Mapping", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // Assigned even after an error, so the caller still gets a symbol with whatever
            // properties were set before the failure.
            pointSymbol = cms;

            Logger.Info("getStartSymbol End");
            return pointSymbol;
        }

        /// <summary>
        /// Works like getPointSymbol, but for coverage paths. The colour is looked up by label
        /// name, and the line is solid and 8 wide. Its colour transparency of 126 out of 255 makes
        /// it roughly half see-through.
        /// </summary>
        private SimpleLineSymbolClass getLineSymbol(string labelName)
        {
            Logger.Info("getStartSymbol Begin");
            SimpleLineSymbolClass lms = new SimpleLineSymbolClass();
            try
            {



                Config.GetFovColor("lijn", null, labelName);

                IRgbColor rgbColor = new RgbColorClass();
                rgbColor.Blue = Config.fovB;
                rgbColor.Red = Config.fovR;
                rgbColor.Green = Config.fovG;
                rgbColor.Transparency = 126;

                lms.Style = esriSimpleLineStyle.esriSLSSolid;
                lms.Color = rgbColor;
                lms.Width = 8;
                Marshal.ReleaseComObject(rgbColor);
            }
            catch (Exception x)
            {
                Logger.Error("getMarkerSymbol", x);
                MessageBox.Show("ERROR: Error while creating Starting Points style.", "Orbit Mobile Mapping", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            lineSymbol = lms;

            Logger.Info("getStartSymbol End");
            return lineSymbol;
        }

        /// <summary>
        /// Releases the COM reference held by the shared pointSymbol and nulls the field, so the
        /// next getPointSymbol call starts fresh.
        /// </summary>
        public void ClearStyles()
        {
            if (pointSymbol != null)
            {
                Marshal.ReleaseComObject(pointSymbol);
                pointSymbol = null;
            }
        }

        /// <summary>
        /// Handles a coverage search response. On success, it replaces the stored geometry with one
        /// polyline per path of each coverage whose label is in use, then refreshes the view. On
        /// failure, it logs the fault and leaves the lists as they were.
        /// </summary>
        public void SearchCoverages(OrbitWebClient owc, SearchCoveragesEvent e)
        {
            Logger.Info("SearchCoverages Begin");
            try
            {


                if (e.IsSuccess())
                {
                    Logger.Debug("Got a SearchPhotoPositions success event (request " + e.GetRequestIdentifier() + ")");

                    List<PanoramaCoverage> l = e.GetList();

                    // All four lists are cleared, so a coverage response also removes any photo
                    // positions from an earlier search.
                    positions.Clear();
                    coverage.Clear();
                    positionscolor.Clear();
                    coveragecolor.Clear();

                    Logger.Debug("Number of positions to draw: " + l.Count);

                    ISpatialReference oSrs = ArcGISCommon.QuaderexPanoControl.OrbitCRS;
                    ISpatialReference arcSrs = ArcGISCommon.GetArcMapSpatialReference(false);
                    foreach (PanoramaCoverage panoramaCoverage in l) // Loop through List with foreach
                    {
                        // Coverages whose label is not in use in the project are skipped entirely.
                        if ((ArcGISCommon.QuaderexPanoControl.OrbitWebClient.GetPanorama().GetProjectLabelUse(panoramaCoverage.LabelName)))
                        {
                            Logger.Debug("Coverage: " + panoramaCoverage.Paths);
                            // Example: a coverage with 3 paths adds 3 polylines, plus 3 copies of
                            // its label name as colour keys.
                            foreach (List<Coordinate> path in panoramaCoverage.Paths)
                            {
                                IPointCollection pPointCollection = new PolylineClass();
                                // Passing Type.Missing for both optional arguments makes AddPoint
                                // append the point at the end of the path.
                                object missing = Type.Missing;
                                foreach (Coordinate c in path)
                                {
                                    // Coordinates arrive in the Orbit CRS. They are projected to
                                    // the map's spatial reference only when that is set and
                                    // differs.
                                    IPoint pt = MakePoint(c.x, c.y, oSrs);
                                    if ((arcSrs != null) && (arcSrs != oSrs))
                                    {
                                        pt.Project(arcSrs);
                                    }

                                    pPointCollection.AddPoint(pt, ref missing, ref missing);
                                }

                                IPolyline pNewGeometry = (IPolyline)pPointCollection;
                                coverage.Add(pNewGeometry);
                                coveragecolor.Add(panoramaCoverage.LabelName);
                            }
                        }
                    }



                    Logger.Debug("Number of positions to draw: " + positions.Count);

                    ArcGISCommon.m_hookHelper.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGeography, null, null);
                }
                else
                {
                    Logger.Info("Got a SearchPhotoPositions failure event (request " + e.GetRequestIdentifier() + ")");
                    Logger.Debug("Fault: " + e.GetFault());
                }
            }
            catch (System.Exception x)
            {
                Logger.Error("SearchCoverages", x);
                MessageBox.Show(ArcGISCommon.ArcMapWindow, "ERROR " + ErrorCodes.PHOTOPOSITIONS_POSITIONS_GENERATION_ERROR + ": " + x.Message, "Orbit Mobile Mapping", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // The handler removes itself whether or not processing succeeded, so each
                // subscription made in Draw serves exactly one response.
                ArcGISCommon.QuaderexPanoControl.OrbitWebClient.GetPanorama().SearchCoveragesEvents -= SearchCoverages;
            }

            Logger.Info("SearchCoverages End");
        }

        /// <summary>
        /// Creates a 2D point at x, y and tags it with sr without projecting it.
        /// </summary>
        public static IPoint MakePoint(Double x, Double y, ISpatialReference sr)
        {
            IPoint point = new ESRI.ArcGIS.Geometry.PointClass();
            point.PutCoords(x, y);
            point.SpatialReference = sr;
            return point;
        }



        /// <summary>
        /// Handles a photo-position search response the same way SearchCoverages handles coverages.
        /// It stores one point per photo, with the photo itself as that point's colour key.
        /// </summary>
        public void SearchPhotoPositions(OrbitWebClient owc, SearchPhotoPositionsEvent e)
        {
            Logger.Info("SearchPhotoPositions Begin");
            try
            {


                if (e.IsSuccess())
                {
                    Logger.Debug("Got a SearchPhotoPositions success event (request " + e.GetRequestIdentifier() + ")");

                    List<PanoramaPhoto> l = e.GetList();

                    positions.Clear();
                    coverage.Clear();
                    positionscolor.Clear();
                    coveragecolor.Clear();

                    Logger.Debug("Number of positions to draw: " + l.Count);

                    ISpatialReference oSrs = ArcGISCommon.QuaderexPanoControl.OrbitCRS;
                    ISpatialReference arcSrs = ArcGISCommon.GetArcMapSpatialReference(false);

                    foreach (PanoramaPhoto photo in l) // Loop through List with foreach
                    {
                        Logger.Debug("Photo: " + photo.PhotoId);

                        IPoint pt = new PointClass();
                        pt.X = photo.Location.x;
                        pt.Y = photo.Location.y;
                        pt.Z = photo.Location.z;
                        pt.SpatialReference = oSrs;

                        // Same projection rule as in SearchCoverages: only when the map has a
                        // spatial reference that differs from the Orbit CRS.
                        if ((arcSrs != null) && (arcSrs != oSrs))
                        {
                            pt.Project(arcSrs);
                        }

                        positions.Add(pt);
                        positionscolor.Add(photo);
                    }

                    Logger.Debug("Number of positions to draw: " + positions.Count);

                    // Asks the view to redraw its geography phase, so the next Draw over the same
                    // extent paints the new points.
                    ArcGISCommon.m_hookHelper.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGeography, null, null);
                }
                else
                {
                    Logger.Info("Got a SearchPhotoPositions failure event (request " + e.GetRequestIdentifier() + ")");
                    Logger.Debug("Fault: " + e.GetFault());
                }
            }
            catch (System.Exception x)
            {
                Logger.Error("SearchPhotoPositions", x);
                MessageBox.Show(ArcGISCommon.ArcMapWindow, "ERROR " + ErrorCodes.PHOTOPOSITIONS_POSITIONS_GENERATION_ERROR + ": " + x.Message, "Orbit Mobile Mapping", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Removed here as in SearchCoverages; Draw subscribes again before the next
                // photo-position search.
                ArcGISCommon.QuaderexPanoControl.OrbitWebClient.GetPanorama().SearchPhotoPositionsEvents -= SearchPhotoPositions;
            }

            Logger.Info("SearchPhotoPositions End");
        }

        public void Dispose()
        {

            // Releases the shared point symbol and then empties the positions list.
            ClearStyles();
            // The display and the extent belong to the host, so they are only let go.
            m_Display = null;
            m_Envelope = null;
            positions.Clear();
        }
    }
}
