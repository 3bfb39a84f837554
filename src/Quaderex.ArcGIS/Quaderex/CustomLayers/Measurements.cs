/*
 * Holds one measurement geometry and draws it on ArcMap's focus map through a single graphic
 * tracker. SetMeasurement builds a point, polyline or polygon from MeasureProperties and stores it
 * in Geometry and in the matching session variable. It then projects the geometry from the
 * panorama's coordinate system into ArcMap's and calls Draw. Draw re-initializes the tracker when
 * the focus map has changed, and DrawMeasurement then either adds a new graphic with a lazily
 * cached symbol or moves the existing graphic to the new geometry. Dispose releases the cached
 * symbols, the geometry and the tracker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Display;
using System.Reflection;
using ESRI.ArcGIS.EngineCore;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BririTix;

namespace Quaderex.CustomLayers
{
    class Measurements:IDisposable
    {
        #region Measurement members
        /// <summary>
        /// Map the tracker was last initialized with; Draw compares it with the current focus map
        /// to detect a map switch.
        /// </summary>
        private IMap oldMAP = null;
        /// <summary>
        /// Holds at most one graphic, because DrawMeasurement clears the tracker before every Add.
        /// </summary>
        private IGraphicTracker m_MeasuresGraphicTracker;
        internal IGeometry Geometry;
        /// <summary>
        /// Geometry type the current graphic was created for; a different type on the next draw
        /// forces a new graphic with a matching symbol.
        /// </summary>
        esriGeometryType GeometryType;

        /// <summary>
        /// Symbols are created on first use, reused afterwards, and released by ClearStyles.
        /// </summary>
        private IGraphicTrackerSymbol polygonSymbol;
        private IGraphicTrackerSymbol lineSymbol;
        private IGraphicTrackerSymbol pointSymbol;

        /// <summary>
        /// -1 means the tracker holds no graphic; any other value is the id returned by Add.
        /// </summary>
        private int graphicID = -1;

        #endregion

        #region constructor

        /// <summary>
        /// The tracker is created here but is not bound to a map until the first Draw calls
        /// Initialize.
        /// </summary>
        public Measurements()
        {
            m_MeasuresGraphicTracker = new GraphicTracker();
        }
        #endregion
        #region implemented methods
        /// <summary>
        /// Does nothing while the panorama is not viable. When the focus map differs from the last
        /// one, graphics on the old map are removed and the tracker is re-bound before drawing.
        /// </summary>
        public void Draw()
        {
            BririTix.Logger.Info("Measurements - Draw Begin");

            if (!BririTix.ArcGISCommon.CheckPanoramaViability())
            {
                BririTix.Logger.Info("The doclable window is sill loading");

                return;
            }


            // Check if different map is open 
            if (BririTix.ArcGISCommon.GetMapFromArcMap(ArcMap.Application).Equals(oldMAP))
            {
                // same map - don't need to do anything.
                
            } 
            else 
            {
                // clean all existing graphics from old map.
                if (oldMAP != null)
                    ClearMeasurements();
                // On the first draw oldMAP is null, so nothing is cleared and the tracker is
                // simply bound to the current map.
                oldMAP = BririTix.ArcGISCommon.GetMapFromArcMap(ArcMap.Application);
                m_MeasuresGraphicTracker.Initialize(oldMAP);
            }

            DrawMeasurement();

            BririTix.Logger.Info("Measurements - Draw End");
        }

        /// <summary>
        /// Resetting graphicID makes the next DrawMeasurement add a new graphic instead of calling
        /// SetGeometry on an id that no longer exists.
        /// </summary>
        public void ClearMeasurements()
        {
            BririTix.Logger.Info("Measurements - ClearFOVs Begin");

            m_MeasuresGraphicTracker.RemoveAll();
            graphicID = -1;

            
            BririTix.Logger.Info("Measurements - ClearFOVs End");
        }

        #endregion

        #region private methods

        /// <summary>
        /// Uses one of two paths. A new graphic is built when none exists or the geometry type
        /// changed; otherwise only the geometry of the existing graphic is swapped and its symbol
        /// is kept. Returns early when no geometry is set.
        /// </summary>
        private void DrawMeasurement()
        {
            BririTix.Logger.Info("DrawMeasurement Begin");
             if (Geometry == null)
                {
                    BririTix.Logger.Debug("Measurement was not set, exitting");

                    return;
                }
            try
            {
                // Example: after a point was drawn, a polyline arrives; the types differ, so the
                // point graphic is removed and a graphic with the line symbol is added.
                if (graphicID == -1 || GeometryType != Geometry.GeometryType)
                {
                    #region Create symbol

                    IGraphicTrackerSymbol pSymbol = null;


                    if (Geometry.GeometryType == esriGeometryType.esriGeometryPolygon)
                    {
                        pSymbol = getPolygonSymbol();
                    }
                    else if (Geometry.GeometryType == esriGeometryType.esriGeometryPolyline)
                    {
                        pSymbol = getLineSymbol();
                    }
                    else if (Geometry.GeometryType == esriGeometryType.esriGeometryPoint)
                    {
                        pSymbol = getPointSymbol();
                    }
                    else
                    {
                        // Other geometry types leave pSymbol null, so nothing is added; any
                        // existing graphic stays as it was.
                        BririTix.Logger.Warn("Wrong geometry type on measurement layer: " + Geometry.GeometryType);

                        MessageBox.Show(BririTix.ArcGISCommon.ArcMapWindow, "Wrong geometry type on measurement layer: " + Geometry.GeometryType + ".", "Quaderex Mobile Mapping", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                    }
                    #endregion

                    
                        if (pSymbol != null)
                        {
                            // Clearing before Add keeps the tracker down to this one graphic.
                            ClearMeasurements();
                            graphicID = m_MeasuresGraphicTracker.Add(Geometry, pSymbol);

                            // The text symbol is dark red (200, 15, 15) at size 8 and applies to
                            // this graphic's label.
                            IRgbColor col = new RgbColor();
                            col.Red = 200;
                            col.Blue = 15;
                            col.Green = 15;
                            ISimpleTextSymbol txsym = new TextSymbol();
                            txsym.Color = col;
                            txsym.Size = 8;
                            m_MeasuresGraphicTracker.SetTextSymbol(graphicID, txsym);

                            // Recording the type lets later calls with the same type take the
                            // cheaper SetGeometry path.
                            GeometryType = Geometry.GeometryType;
                        }
                        if (graphicID != -1)
                        {
                            // Reached on every rebuild whenever a graphic exists, including one
                            // left over from an earlier draw.
                            m_MeasuresGraphicTracker.SetTransparency(graphicID, 255);
                        }
                    
                }
                else
                    m_MeasuresGraphicTracker.SetGeometry(graphicID, Geometry);
            }
            catch (Exception ex)
            {
                // Errors are only logged, so a failed draw leaves the map showing the previous
                // graphic.
                BririTix.Logger.Error("DrawMeasurement", ex);
            }
            BririTix.Logger.Info("DrawMeasurement End");
           
           
        }

        /// <summary>
        /// Releases the cached COM symbols and nulls them, so the getters build fresh symbols on
        /// their next call.
        /// </summary>
        public void ClearStyles()
        {
            if (polygonSymbol != null)
            {
                Marshal.ReleaseComObject(polygonSymbol);
                polygonSymbol = null;
            }
            if (lineSymbol != null)
            {
                Marshal.ReleaseComObject(lineSymbol);
                lineSymbol = null;
            }
            if (pointSymbol != null)
            {
                Marshal.ReleaseComObject(pointSymbol);
                pointSymbol = null;
            }
        }

        /// <summary>
        /// Lazily builds a solid light pink fill (255, 200, 200) with a red outline of width 1,
        /// wraps it as a tracker symbol and caches it. The color and outline objects are released
        /// once assigned to the symbol.
        /// </summary>
        private IGraphicTrackerSymbol getPolygonSymbol()
        {
            BririTix.Logger.Info("getPolygonSymbol Begin");
            if (polygonSymbol == null)
            {
                SimpleFillSymbol symbol = new SimpleFillSymbolClass();

                try
                {
                    IRgbColor fillColor = new RgbColorClass();
                    fillColor.Blue = 200;
                    fillColor.Red = 255;
                    fillColor.Green = 200;

                    IRgbColor lineColor = new RgbColorClass();
                    lineColor.Blue = 0;
                    lineColor.Red = 255;
                    lineColor.Green = 0;
                    ILineSymbol outline = new SimpleLineSymbolClass();
                    outline.Color = lineColor;
                    outline.Width = 1;
                    symbol.Style = esriSimpleFillStyle.esriSFSSolid;
                    symbol.Color = fillColor;
                    symbol.Outline = outline;

                    Marshal.ReleaseComObject(fillColor);
                    Marshal.ReleaseComObject(lineColor);
                    Marshal.ReleaseComObject(outline);
                }
                catch (Exception ex)
                {
                    BririTix.Logger.Error("getPolygonSymbol", ex);

                    MessageBox.Show(BririTix.ArcGISCommon.ArcMapWindow, "ERROR " + ErrorCodes.MEASUREMENTS_STYLE_GENERATION_ERROR + ": Error while creating Measurement layer's polygon style.", "Quaderex Mobile Mapping", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                // This runs outside the try block, so a symbol is still created and cached even
                // after the error box was shown.
                polygonSymbol = m_MeasuresGraphicTracker.CreateSymbol(symbol, null);
            }

            BririTix.Logger.Info("getPolygonSymbol End");
            return polygonSymbol;
        }

        /// <summary>
        /// Lazily builds and caches a solid red line symbol of width 1.5. As with the polygon
        /// symbol, CreateSymbol still runs after a failure.
        /// </summary>
        private IGraphicTrackerSymbol getLineSymbol()
        {
            BririTix.Logger.Info("getLineSymbol Begin");

            if (lineSymbol == null)
            {
                SimpleLineSymbol symbol = new SimpleLineSymbolClass();
                try
                {
                    IRgbColor fillColor = new RgbColorClass();
                    fillColor.Blue = 0;
                    fillColor.Red = 255;
                    fillColor.Green = 0;
                    symbol.Style = esriSimpleLineStyle.esriSLSSolid;
                    symbol.Color = fillColor;
                    symbol.Width = 1.5;
                    Marshal.ReleaseComObject(fillColor);
                }
                catch (Exception ex)
                {
                    BririTix.Logger.Error("getLineSymbol", ex);

                    MessageBox.Show(BririTix.ArcGISCommon.ArcMapWindow, "ERROR " + ErrorCodes.MEASUREMENTS_STYLE_GENERATION_ERROR + ": Error while creating Measurement layer's line style.", "Quaderex Mobile Mapping", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                lineSymbol = m_MeasuresGraphicTracker.CreateSymbol(symbol, null);
            }

            BririTix.Logger.Info("getLineSymbol End");
            return lineSymbol;
        }

        /// <summary>
        /// Lazily builds and caches a red circle marker of size 5. CreateSymbol still runs after a
        /// failure.
        /// </summary>
        private IGraphicTrackerSymbol getPointSymbol()
        {
            BririTix.Logger.Info("getPointSymbol Begin");
            if (pointSymbol == null)
            {
                SimpleMarkerSymbol symbol = new SimpleMarkerSymbolClass();

                try
                {
                    IRgbColor fillColor = new RgbColorClass();
                    fillColor.Blue = 0;
                    fillColor.Red = 255;
                    fillColor.Green = 0;
                    symbol.Style = esriSimpleMarkerStyle.esriSMSCircle;
                    symbol.Color = fillColor;
                    symbol.Size = 5;
                    Marshal.ReleaseComObject(fillColor);
                }
                catch (Exception ex)
                {
                    BririTix.Logger.Error("getPointSymbol", ex);

                    MessageBox.Show(BririTix.ArcGISCommon.ArcMapWindow, "ERROR " + ErrorCodes.MEASUREMENTS_STYLE_GENERATION_ERROR + ": Error while creating Measurement layer's point style.", "Quaderex Mobile Mapping", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                pointSymbol = m_MeasuresGraphicTracker.CreateSymbol(symbol, null);
            }

            BririTix.Logger.Info("getPointSymbol End");
            return pointSymbol;
        }

         /// <summary>
         /// Replaces the current geometry with one built from the properties, projects it to the
         /// map and redraws. Order of precedence: an area ("areaXYZ" key with more than two
         /// coordinates) becomes a polygon, else a single coordinate becomes a point, else a list
         /// of two or more coordinates becomes a polyline. The measure type starts as "polyline"
         /// and each branch overwrites it. The previous geometry is released before the new one
         /// is built.
         /// </summary>
         public void SetMeasurement(MeasureProperties properties)
         {
             sessionVariable.setMeasureType("polyline");
             List<Coordinate> coordinates = properties.GetCoordinates();

             if (Geometry != null)
             {
                 Marshal.ReleaseComObject(Geometry);
                 Geometry = null;
             }

             // With "areaXYZ" but only two coordinates, this branch is skipped and the point and
             // polyline checks below decide instead.
             if (properties.GetProperties().ContainsKey("areaXYZ") && coordinates.Count > 2)
             {
                 sessionVariable.setMeasureType("polygon");
                 DrawPolygon(properties);
                 ProjectGeometry();
                 Draw();
                 return;
             }

             if (properties.GetCoordinate() != null)
             {
                 sessionVariable.setMeasureType("point");
                 Coordinate c = properties.GetCoordinate();

                 Geometry = new PointClass()
                 {
                     X = c.x,
                     Y = c.y,
                     Z = c.z,
                     ZAware = true
                 };

                 // The session variable refers to the same object as Geometry, and Project works
                 // in place, so after ProjectGeometry it holds map coordinates.
                 sessionVariable.punt = Geometry as IPoint;

                 ProjectGeometry();
                 Draw();
                 return;
             }

             // At this point the old geometry is already released and Geometry is null, and Draw
             // is not called, so the graphic already on the map stays where it was.
             if (coordinates == null || coordinates.Count < 2)
                 return;

             List<ESRI.ArcGIS.Geometry.IPoint> points = new List<ESRI.ArcGIS.Geometry.IPoint>();

             ESRI.ArcGIS.Geometry.IPoint p = new PointClass()
             {
                 X = coordinates[0].x,
                 Y = coordinates[0].y,
                 Z = coordinates[0].z,
                 ZAware = true
             };

             points.Add(p);

             p = new PointClass()
             {
                 X = coordinates[1].x,
                 Y = coordinates[1].y,
                 Z = coordinates[1].z,
                 ZAware = true
             };
             points.Add(p);

             // Adds the third and later coordinates in order, so the polyline follows the input
             // sequence.
             for (int i = 2; i < coordinates.Count; i++)
             {
                 p = new PointClass()
                 {
                     X = coordinates[i].x,
                     Y = coordinates[i].y,
                     Z = coordinates[i].z,
                     ZAware = true
                 };

                 points.Add(p);
             }

             if (points.Count < 2)
                 return;

             // Example: three coordinates become one path with two segments, 0→1 and 1→2.
             this.Geometry = CreatePolyline(points);

             // Like the point case, this reference sees the projection applied below.
             sessionVariable.lijn = Geometry as IPolyline;
             ProjectGeometry();
             Draw();
         }

         /// <summary>
         /// Builds a single-ring polygon from the coordinates in order. It does not project or
         /// draw; SetMeasurement does both afterwards. Example: coordinates A, B, C, D give
         /// segments AB, BC and CD, and Close adds DA.
         /// </summary>
         public void DrawPolygon(MeasureProperties properties)
         {

             List<Coordinate> coordinates = properties.GetCoordinates();

             List<IPoint> points = new List<IPoint>();

             for (int i = 0; i < coordinates.Count; i++)
             {


                 PointClass p = new PointClass()
                 {
                     X = coordinates[i].x,
                     Y = coordinates[i].y,
                     Z = coordinates[i].z,
                     ZAware = true
                 };

                 points.Add(p);

             }

             IPolygon polygon = new PolygonClass();

             RingClass ring = new RingClass();

             object missing = Type.Missing;

             for (int i = 0; i <= points.Count - 2; i++)
             {
                 ring.AddSegment(CreateLine(points[i], points[i + 1]), ref missing, ref missing);

             }
             ring.Close();

             // In ArcObjects an exterior ring runs clockwise, so input given counter-clockwise is
             // reversed to form a valid outer ring.
             if (!ring.IsExterior)
                 ring.ReverseOrientation();

             IGeometryCollection ringCollection = polygon as IGeometryCollection;
             ringCollection.AddGeometry(ring, ref missing, ref missing);

             // Tells the polygon that its parts changed after the ring was added through the
             // collection interface.
             ringCollection.GeometriesChanged();

             Geometry = ringCollection as IGeometry;

             // Shares the Geometry object, so the later in-place projection is visible here as
             // well.
             sessionVariable.polygoon = Geometry as IPolygon;
         }


         private ILine CreateLine(IPoint from, IPoint to)
         {
             ILine line = new LineClass();
             line.PutCoords(from, to);

             return line;
         }

         /// <summary>
         /// Turns n points into one path of n-1 connected segments and wraps that path in a
         /// polyline.
         /// </summary>
         private IGeometry CreatePolyline(IList<ESRI.ArcGIS.Geometry.IPoint> points)
         {

             // build path using segments
             ISegmentCollection path = new PathClass();
             object missing = Type.Missing;
             for (int i = 1; i < points.Count; i++)
             {
                 ILine line = new LineClass();
                 line.PutCoords(points[i - 1], points[i]);

                 path.AddSegment(line, ref missing, ref missing);
             }

             // build polyline from path
             IGeometryCollection newPolyline = new PolylineClass();

             newPolyline.AddGeometry(path as IGeometry, ref missing, ref missing);

             return newPolyline as IGeometry;
         }

         /// <summary>
         /// The panorama's coordinate system must be assigned before Project, because Project
         /// converts from the geometry's current spatial reference. If ArcMap returns no spatial
         /// reference, the geometry stays in panorama coordinates.
         /// </summary>
         private void ProjectGeometry()
         {
             this.Geometry.SpatialReference = BririTix.ArcGISCommon.QuaderexPanoControl.OrbitCRS;

             ISpatialReference arcMapSR = BririTix.ArcGISCommon.GetArcMapSpatialReference(false);

             if (arcMapSR != null)
             {
                 this.Geometry.Project(arcMapSR);

                 Marshal.ReleaseComObject(arcMapSR);
             }

             arcMapSR = null;

         }
        #endregion

         /// <summary>
         /// Releases the cached symbols, the geometry and the tracker. The last map is the
         /// application's focus map, so it is only let go.
         /// </summary>
         public void Dispose()
         {
             ClearStyles();
             if (Geometry != null)
             {
                 Marshal.ReleaseComObject(Geometry);
                 Geometry = null;
             }

             oldMAP = null;
             // The tracker is released last; this object must not be drawn with after Dispose.
             Marshal.ReleaseComObject(m_MeasuresGraphicTracker);
         }
         
    }
}
