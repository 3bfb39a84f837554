/*
 * Draws a field-of-view marker for each open panorama viewer on the current ArcMap map through a
 * graphic tracker: a filled annular sector for view angle and width, its outline, a pointer along
 * the pan direction and a numbered label. Draw moves each photo location into the map's spatial
 * reference and measures map units per screen pixel. Shapes are built from pixel offsets, so they
 * keep their screen size at any zoom. Graphic ids are kept per window number, with -1 meaning
 * none, so DrawFov adds a graphic once and updates it afterwards. ClearFOVs and RemoveFOV reset
 * those ids.
 */
using System;
using System.Windows.Forms;


namespace Quaderex.CustomLayers
{
    class FOVs : IDisposable
    {

        /// <summary>
        /// The map the tracker was last initialized with. Draw compares the current map against it
        /// and reinitializes the tracker only when the map object differs.
        /// </summary>
        private ESRI.ArcGIS.Carto.IMap oldMAP;
        private ESRI.ArcGIS.EngineCore.IGraphicTracker m_FOVGraphicTracker;

        /// <summary>
        /// Inner and outer radii of the sector in screen pixels. GetPoint turns them into map
        /// units.
        /// </summary>
        private const double radius1 = 7;
        private const double radius2 = 31;
        /// <summary>
        /// Point size of the window-number label font, used both for the text symbol and for the
        /// font it is built from.
        /// </summary>
        private const float size = 10;

        /// <summary>
        /// Map units covered by one screen pixel in X and Y, recomputed on every Draw. Because they
        /// are static, they are shared by all instances and read by GetPoint.
        /// </summary>
        private static double lngPerPix;
        private static double latPerPix;

        private ESRI.ArcGIS.EngineCore.IGraphicTrackerSymbol coneFillSymbol;
        private ESRI.ArcGIS.EngineCore.IGraphicTrackerSymbol conePointerSymbol;

        /// <summary>
        /// Tracker graphic ids per window number, five slots each, where -1 means no graphic has
        /// been added. A window number must therefore be 0 to 4.
        /// </summary>
        private int[] polygonGraphics = new int[5];
        private int[] contourGraphics = new int[5];
        private int[] pointerGraphics = new int[5];
        private int[] labelGraphics = new int[5];

        /// <summary>
        /// Indexed by window number minus one, so label lookups need window numbers 1 to 4.
        /// </summary>
        private ESRI.ArcGIS.Display.ISimpleTextSymbol[] windowIDSymbols = new ESRI.ArcGIS.Display.ISimpleTextSymbol[4];

        public FOVs()
        {
            this.m_FOVGraphicTracker = new ESRI.ArcGIS.EngineCore.GraphicTrackerClass();
            // Every slot starts at -1, so the first DrawFov for each window adds graphics rather
            // than updating them.
            for (int i = 0; i < this.polygonGraphics.Length; i++ )
            {
                this.polygonGraphics[i] = -1;
                this.contourGraphics[i] = -1;
                this.pointerGraphics[i] = -1;
                this.labelGraphics[i] = -1;
            }
        }


        public void Draw()
        {
            BririTix.Logger.Info("FOV - Draw Begin");

            // Check if ArcMap document is loaded
            if (!BririTix.ArcGISCommon.CheckPanoramaViability())
            {
                BririTix.Logger.Info("The doclable window is sill loading");
                return; // If the arcmap document is not yet loaded, leave
            }
            
            // Check if map from arcmap is different than old
            if (!BririTix.ArcGISCommon.GetMapFromArcMap(ArcMap.Application).Equals(this.oldMAP))
            {
                this.oldMAP = BririTix.ArcGISCommon.GetMapFromArcMap(ArcMap.Application);
                this.m_FOVGraphicTracker.Initialize(this.oldMAP);
            }

            // Gets references to arcmap elements
            ESRI.ArcGIS.Carto.IActiveView pActiveView = ((ESRI.ArcGIS.ArcMapUI.IMxDocument)(BririTix.ArcGISCommon.m_hookHelper.Hook as ESRI.ArcGIS.Framework.IApplication).Document).ActiveView;
            ESRI.ArcGIS.Display.IScreenDisplay screenDisplay = pActiveView.ScreenDisplay;
            // Mapping two screen points one pixel apart gives the map distance of one pixel. For
            // example, if (0,0) maps to x 1000 and (1,1) to x 1000.5, lngPerPix is 0.5. Abs drops
            // the sign, since screen and map axes need not point the same way.
            ESRI.ArcGIS.Geometry.IPoint point1 = screenDisplay.DisplayTransformation.ToMapPoint(1, 1);
            ESRI.ArcGIS.Geometry.IPoint Point0 = screenDisplay.DisplayTransformation.ToMapPoint(0, 0);
            lngPerPix = Math.Abs(point1.X - Point0.X);
            latPerPix = Math.Abs(point1.Y - Point0.Y);


            PanoWindow panoControl = BririTix.ArcGISCommon.QuaderexPanoControl;
            string[] viewerIDs = panoControl.OrbitWebClient.GetPanorama().GetViewerIds();
            foreach (string idString in viewerIDs)
            {
                // The numeric viewer id doubles as the window number that indexes the graphic
                // arrays and labels the marker.
                int id = Convert.ToInt32(idString);

                PanoramaViewer viewer = panoControl.OrbitWebClient.GetPanorama().GetViewer(idString);

                ESRI.ArcGIS.Geometry.IPoint point = new ESRI.ArcGIS.Geometry.PointClass();
                point.X = viewer.GetPhoto().Location.x;
                point.Y = viewer.GetPhoto().Location.y;
                point.Z = viewer.GetPhoto().Location.z;
                // Photo coordinates are in OrbitCRS.
                point.SpatialReference = BririTix.ArcGISCommon.QuaderexPanoControl.OrbitCRS;

                ESRI.ArcGIS.Geometry.ISpatialReference arcmapSpatialReference = BririTix.ArcGISCommon.GetArcMapSpatialReference(false);
                // This compares references, so any other spatial reference object reprojects the
                // point; with no map spatial reference the point stays in OrbitCRS.
                if (arcmapSpatialReference != null && arcmapSpatialReference != BririTix.ArcGISCommon.QuaderexPanoControl.OrbitCRS)
                {
                    point.Project(arcmapSpatialReference);
                }

                ESRI.ArcGIS.Geometry.IGeometry polygon = null;
                ESRI.ArcGIS.Geometry.IGeometry contour = null;
                // Pan is the viewer's heading in degrees and FOV is the sector width in degrees.
                // Both ref outputs stay null if building the geometry fails.
                this.GetFovGeometries(point, viewer.GetPan(), viewer.GetFOV(), ref polygon, ref contour);

                // A null polygon means geometry building failed, so this viewer is skipped and its
                // earlier graphics stay where they were.
                if (polygon != null)
                {
                    // The pointer runs from 21 to 36 pixels out along the pan direction. The label
                    // sits about 16.5 pixels along it, between the inner and outer arcs at 7 and
                    // 31.
                    this.DrawFov(polygon, contour, this.GetPointer(point, 21, 36, viewer.GetPan()), this.GetPoint(point, (90 - viewer.GetPan()) * (Math.PI / 180), 16.521739130434785), id);
                }
            }

            BririTix.Logger.Info("FOV - Draw End");
        }

        public void ClearFOVs()
        {
            BririTix.Logger.Info("FOV - ClearFOVs Begin");
            // Removing everything and resetting every slot to -1 must happen together, so the next
            // DrawFov adds fresh graphics instead of updating ids that no longer exist.
            this.m_FOVGraphicTracker.RemoveAll();
            for (int i = 0; i < this.polygonGraphics.Length; i++ )
            {
                this.polygonGraphics[i] = -1;
                this.pointerGraphics[i] = -1;
                this.labelGraphics[i] = -1;
                this.contourGraphics[i] = -1;
            }

            BririTix.Logger.Info("FOV - ClearFOVs End");
        }

        public void RemoveFOV(int pWindowNumber)
        {
            BririTix.Logger.Info("FOV - ClearFOVs Begin");
            // Removes the window's four graphics and resets their slots so that a later DrawFov
            // adds them again. pWindowNumber must be 0 to 4.
            this.m_FOVGraphicTracker.Remove(this.polygonGraphics[pWindowNumber]);
            this.polygonGraphics[pWindowNumber] = -1;
            this.m_FOVGraphicTracker.Remove(this.pointerGraphics[pWindowNumber]);
            this.pointerGraphics[pWindowNumber] = -1;
            this.m_FOVGraphicTracker.Remove(this.labelGraphics[pWindowNumber]);
            this.labelGraphics[pWindowNumber] = -1;
            this.m_FOVGraphicTracker.Remove(this.contourGraphics[pWindowNumber]);
            this.contourGraphics[pWindowNumber] = -1;

            BririTix.Logger.Info("FOV - ClearFOVs End");
        }

        private void DrawFov(ESRI.ArcGIS.Geometry.IGeometry pPolygon, ESRI.ArcGIS.Geometry.IGeometry pContour, ESRI.ArcGIS.Geometry.IGeometry pPointer, ESRI.ArcGIS.Geometry.IGeometry pWindowID, int pWindowNumber)
        {
            BririTix.Logger.Info("DrawFov Begin");
            try
            {
                // The polygon is replaced with a newly built fill symbol on every draw, since its
                // color is looked up from the viewer's current photo. The contour and pointer keep
                // their first symbol and only get new geometry.
                if (this.polygonGraphics[pWindowNumber] < 0)
                {
                    this.polygonGraphics[pWindowNumber] = this.m_FOVGraphicTracker.Add(pPolygon, this.getConeFillSymbol(pWindowNumber));
                }
                else
                {
                    this.m_FOVGraphicTracker.Replace(this.polygonGraphics[pWindowNumber], pPolygon, this.getConeFillSymbol(pWindowNumber));
                }
                if (this.contourGraphics[pWindowNumber] < 0)
                {
                    this.contourGraphics[pWindowNumber] = this.m_FOVGraphicTracker.Add(pContour, this.getConePointerSymbol());
                }
                else
                {
                    this.m_FOVGraphicTracker.SetGeometry(this.contourGraphics[pWindowNumber], pContour);
                }
                if (this.pointerGraphics[pWindowNumber] < 0)
                {
                    this.pointerGraphics[pWindowNumber] = this.m_FOVGraphicTracker.Add(pPointer, this.getConePointerSymbol());
                }
                else
                {
                    this.m_FOVGraphicTracker.SetGeometry(this.pointerGraphics[pWindowNumber], pPointer);
                }
                // A new label gets the fill symbol as its base, plus a text symbol and the window
                // number as its text. Later draws only move it.
                if (this.labelGraphics[pWindowNumber] < 0)
                {
                    this.labelGraphics[pWindowNumber] = this.m_FOVGraphicTracker.Add(pWindowID, this.getConeFillSymbol(pWindowNumber));
                    this.m_FOVGraphicTracker.SetTextSymbol(this.labelGraphics[pWindowNumber], this.getWindowIDSymbol(pWindowNumber));
                    this.m_FOVGraphicTracker.SetLabel(this.labelGraphics[pWindowNumber], pWindowNumber.ToString());
                }
                else
                {
                    this.m_FOVGraphicTracker.SetGeometry(this.labelGraphics[pWindowNumber], pWindowID);
                }
            }
            catch (Exception ex)
            {
                // If a step fails partway, slots already added keep valid ids, so the next draw
                // updates those and adds only the rest.
                BririTix.Logger.Error("DrawFov", ex);
            }

            BririTix.Logger.Info("DrawFov End");
        }

        private void GetFovGeometries(ESRI.ArcGIS.Geometry.IPoint point, double angle, double width, ref ESRI.ArcGIS.Geometry.IGeometry polygon, ref ESRI.ArcGIS.Geometry.IGeometry contour)
        {
            BririTix.Logger.Info("AddFov Begin");
            try
            {

                // Both shapes come from the same ring of points, so the fill and its outline match
                // exactly.
                ESRI.ArcGIS.Geometry.IPointCollection points = this.getPoints(point, radius1, radius2, angle, width);
                polygon = this.GetPolygon(points);
                contour = this.GetContour(points);


            }
            catch (Exception ex)
            {
                BririTix.Logger.Error("AddFov", ex);
            }

            BririTix.Logger.Info("AddFov End");
        }

        private ESRI.ArcGIS.Geometry.IGeometry GetPolygon(ESRI.ArcGIS.Geometry.IPointCollection points)
        {
            BririTix.Logger.Info("GetPolygon Begin");
            ESRI.ArcGIS.Geometry.IGeometry geom =null;

            try
            {
                // The ring runs along the inner arc backward and then the outer arc forward, so
                // joining it into a polygon traces an annular sector.
                ESRI.ArcGIS.Geometry.PolygonClass poly = new ESRI.ArcGIS.Geometry.PolygonClass();
                poly.SpatialReference = BririTix.ArcGISCommon.GetArcMapSpatialReference(false);
                poly.AddPointCollection(points);
                geom = poly;
             }
            catch (Exception ex)
            {
                BririTix.Logger.Error("GetPolygon", ex);
            }

            BririTix.Logger.Info("GetPolygon End");
            return geom;
        }

        private ESRI.ArcGIS.Geometry.IGeometry GetContour(ESRI.ArcGIS.Geometry.IPointCollection points)
        {
            BririTix.Logger.Info("GetContour Begin");
            ESRI.ArcGIS.Geometry.IGeometry geom = null;

            try
            {
                // The first point is appended again at the end so the polyline closes back on its
                // start. A polyline is used because it is drawn with a line symbol.
                ESRI.ArcGIS.Geometry.IPointCollection p = new ESRI.ArcGIS.Geometry.MultipointClass();
                object missing = Type.Missing;
                p.AddPoint(points.get_Point(0), ref missing, ref missing);

                ESRI.ArcGIS.Geometry.PolylineClass contour = new ESRI.ArcGIS.Geometry.PolylineClass();
                contour.SpatialReference = BririTix.ArcGISCommon.GetArcMapSpatialReference(false);
                contour.AddPointCollection(points);
                contour.AddPointCollection(p);
                geom = contour;
            }
            catch (Exception ex)
            {
                BririTix.Logger.Error("GetContour", ex);
            }

            BririTix.Logger.Info("GetContour End");
            return geom;
        }

        /// <summary>
        /// The radius1 and radius2 parameters hide the class constants, so the pointer uses the
        /// lengths Draw passes in, 21 and 36 pixels.
        /// </summary>
        private ESRI.ArcGIS.Geometry.IGeometry GetPointer(ESRI.ArcGIS.Geometry.IPoint ptoRef, double radius1, double radius2, double angle)
        {
            BririTix.Logger.Info("GetPointer Begin");
            ESRI.ArcGIS.Geometry.IGeometry geom = null;

            try
            {
                ESRI.ArcGIS.Geometry.IPointCollection p = new ESRI.ArcGIS.Geometry.MultipointClass();
                object missing = Type.Missing;
                p.AddPoint(this.GetPoint(ptoRef, (90 - angle) * (Math.PI / 180), radius1), ref missing, ref missing);
                p.AddPoint(this.GetPoint(ptoRef, (90 - angle) * (Math.PI / 180), radius2), ref missing, ref missing);

                ESRI.ArcGIS.Geometry.PolylineClass contour = new ESRI.ArcGIS.Geometry.PolylineClass();
                contour.SpatialReference = BririTix.ArcGISCommon.GetArcMapSpatialReference(false);
                contour.AddPointCollection(p);
                geom = contour;
            }
            catch (Exception ex)
            {
                BririTix.Logger.Error("GetPointer", ex);
            }

            BririTix.Logger.Info("GetPointer End");
            return geom;
        }

        private ESRI.ArcGIS.Geometry.IPointCollection getPoints(ESRI.ArcGIS.Geometry.IPoint ptoRef, double radius1, double radius2, double angle, double width)
        {
            // Converts the pan heading to the angle GetPoint expects. Pan 0 gives 90 degrees,
            // pointing to +Y, and pan 90 gives 0, pointing to +X, so pan grows clockwise.
            double a = 90 - angle;
            double min = -width / 2;
            double max = width / 2;
            int nSteps;

            ESRI.ArcGIS.Geometry.IPointCollection p = new ESRI.ArcGIS.Geometry.MultipointClass();
            object missing = Type.Missing;

            // nSteps counts whole 2.5-degree steps across the width, and the inner loop starts at
            // min + nSteps*2.5 so it covers the same angles as the outer loop, in reverse. For
            // width 62: min is -31, max is 31 and nSteps is floor(24.8) = 24, so both arcs span
            // -31 to 29 in 25 points each.
            nSteps = Convert.ToInt32(Math.Floor((max - min) / 2.5));
            for (double aux = (min + nSteps * 2.5); aux >= min; aux -= 2.5)
            {
                // The inner arc is walked from the highest angle down, so that together with the
                // outer arc walked upward the points form one loop around the sector.
                p.AddPoint(this.GetPoint(ptoRef, (a + aux) * (Math.PI / 180), radius1), ref missing, ref missing);
            }

            for (double aux = min; aux <= max; aux += 2.5)
            {

                p.AddPoint(this.GetPoint(ptoRef, (a + aux) * (Math.PI / 180), radius2), ref missing, ref missing);
            }

            return p;
        }

        private ESRI.ArcGIS.Geometry.IPoint GetPoint(ESRI.ArcGIS.Geometry.IPoint point, double angle, double r)
        {
            ESRI.ArcGIS.Geometry.IPoint viewPoint = new ESRI.ArcGIS.Geometry.PointClass();
            // r is in pixels, and multiplying by the per-pixel map distance turns it into map
            // units. For example, r 7 at lngPerPix 0.5 and angle 0 moves X by 3.5. The new point
            // gets no spatial reference here.
            viewPoint.X = point.X + lngPerPix * r * Math.Cos(angle);
            viewPoint.Y = point.Y + latPerPix * r * Math.Sin(angle);
            return viewPoint;
        }

        public void ClearStyles()
        {
            // Released symbols are set to null so that getConePointerSymbol builds a new one on
            // its next call.
            if (this.coneFillSymbol != null)
            {
                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.coneFillSymbol);
                this.coneFillSymbol = null;
            }

            if (this.conePointerSymbol != null)
            {
                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.conePointerSymbol);
                this.conePointerSymbol = null;
            }

            for (int i = 0; i < 4; i++)
            {
                if (this.windowIDSymbols[i] != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.windowIDSymbols[i]);
                }
            }
            // The array is replaced, so none of the released references remain in it.
            this.windowIDSymbols = new ESRI.ArcGIS.Display.ISimpleTextSymbol[4];


        }

        private ESRI.ArcGIS.EngineCore.IGraphicTrackerSymbol getConeFillSymbol(int viewerID)
        {
            BririTix.Logger.Info("getConeFillSymbol Begin");

            ESRI.ArcGIS.Display.SimpleFillSymbolClass pSymbol = new ESRI.ArcGIS.Display.SimpleFillSymbolClass();

            try
            {
                // GetFovColor is called for the viewer's current photo before Config.fovR, fovG
                // and fovB are read. getConeBorderSymbol below reads the same values, so this call
                // must come first.
                BririTix.Config.GetFovColor("cone", BririTix.ArcGISCommon.QuaderexPanoControl.OrbitWebClient.GetPanorama().GetViewer(viewerID.ToString()).GetPhoto(), "");
                ESRI.ArcGIS.Display.IRgbColor color = new ESRI.ArcGIS.Display.RgbColorClass();
                color.Blue = BririTix.Config.fovB;
                color.Green = BririTix.Config.fovG;
                color.Red = BririTix.Config.fovR;
                color.UseWindowsDithering = true;

                pSymbol.Style = ESRI.ArcGIS.Display.esriSimpleFillStyle.esriSFSSolid;
                pSymbol.Color = color;
                pSymbol.Outline = this.getConeBorderSymbol();

                System.Runtime.InteropServices.Marshal.ReleaseComObject(color);
            }
            catch (Exception ex)
            {
                BririTix.Logger.Error("getConeFillSymbol", ex);
                MessageBox.Show(BririTix.ArcGISCommon.ArcMapWindow, "ERROR " + ErrorCodes.FOV_STYLE_GENERATION_ERROR + ": Error while creating FOV layer's styles.", "Quaderex Mobile Mapping", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // CreateSymbol runs even after a failure above, using whatever parts of the symbol
            // were set. Each call builds a new tracker symbol and stores it in coneFillSymbol.
            this.coneFillSymbol = this.m_FOVGraphicTracker.CreateSymbol(pSymbol, null);

            BririTix.Logger.Info("getConeFillSymbol End");


            return this.coneFillSymbol;
        }

        private ESRI.ArcGIS.Display.SimpleLineSymbolClass getConeBorderSymbol()
        {

            BririTix.Logger.Info("getConeBorderSymbol Begin");

            ESRI.ArcGIS.Display.SimpleLineSymbolClass pSymbol = new ESRI.ArcGIS.Display.SimpleLineSymbolClass();

            try
            {
                ESRI.ArcGIS.Display.IRgbColor color = new ESRI.ArcGIS.Display.RgbColorClass();
                // The outline uses each color channel at half strength, so a fill red of 200 gives
                // an outline red of 100.
                color.Blue = BririTix.Config.fovB / 2;
                color.Green = BririTix.Config.fovG / 2;
                color.Red = BririTix.Config.fovR / 2;
                color.UseWindowsDithering = true;

                pSymbol.Style = ESRI.ArcGIS.Display.esriSimpleLineStyle.esriSLSSolid;
                pSymbol.Color = color;
                pSymbol.Width = 1;

                System.Runtime.InteropServices.Marshal.ReleaseComObject(color);
            }
            catch (Exception ex)
            {
                BririTix.Logger.Error("getConeBorderSymbol", ex);
                MessageBox.Show(BririTix.ArcGISCommon.ArcMapWindow, "ERROR " + ErrorCodes.FOV_STYLE_GENERATION_ERROR + ": Error while creating FOV layer's styles.", "Quaderex Mobile Mapping", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            BririTix.Logger.Info("getConeBorderSymbol End");
            return pSymbol;

        }

        private ESRI.ArcGIS.EngineCore.IGraphicTrackerSymbol getConePointerSymbol()
        {

            BririTix.Logger.Info("getConeFillSymbol Begin");

            // Created once and shared by every window's contour and pointer, it keeps the Config
            // colors from its first creation until ClearStyles resets it.
            if (this.conePointerSymbol == null)
            {
                this.conePointerSymbol = this.m_FOVGraphicTracker.CreateSymbol(this.getConeBorderSymbol(), null);
            }
            BririTix.Logger.Info("getConeFillSymbol End");


            return this.conePointerSymbol;
        }

        private ESRI.ArcGIS.Display.ISimpleTextSymbol getWindowIDSymbol(int winID)
        {
            BririTix.Logger.Info("getWindowIDSymbol Begin");
            ESRI.ArcGIS.Display.TextSymbolClass pSymbol = new ESRI.ArcGIS.Display.TextSymbolClass();
            // The new symbol is styled only while the slot for winID is empty. winID - 1 maps
            // window numbers 1 to 4 onto the four slots.
            if (this.windowIDSymbols[winID - 1] == null)
            {
                try
                {
                    ESRI.ArcGIS.Display.IRgbColor color = new ESRI.ArcGIS.Display.RgbColorClass();
                    color.Blue = 255;
                    color.Green = 255;
                    color.Red = 255;
                    color.UseWindowsDithering = true;

                    pSymbol.Text = winID.ToString();
                    pSymbol.Color = color;
                    pSymbol.Size = size;
                    pSymbol.Font = this.GetIFontDisp(size);
                    pSymbol.HorizontalAlignment = ESRI.ArcGIS.Display.esriTextHorizontalAlignment.esriTHACenter;
                    pSymbol.VerticalAlignment = ESRI.ArcGIS.Display.esriTextVerticalAlignment.esriTVACenter;
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(color);
                }
                catch (Exception ex)
                {
                    BririTix.Logger.Error("getWindowIDSymbol", ex);
                    MessageBox.Show(BririTix.ArcGISCommon.ArcMapWindow, "ERROR " + ErrorCodes.FOV_STYLE_GENERATION_ERROR + ": Error while creating FOV layer's styles.", "Quaderex Mobile Mapping", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

            }
            BririTix.Logger.Info("getWindowIDSymbol End");
            return pSymbol;

        }

        private stdole.IFontDisp GetIFontDisp(float size)
        {
            // The managed font is disposed when the method returns, after the OLE font has been
            // obtained from it.
            using (System.Drawing.Font font = new System.Drawing.Font("Arial", size, System.Drawing.FontStyle.Regular))
                return ESRI.ArcGIS.ADF.COMSupport.OLE.GetIFontDispFromFont(font) as stdole.IFontDisp;
        }

        /// <summary>
        /// Symbols are released before the tracker. The map is the application's focus map, so it
        /// is only let go.
        /// </summary>
        public void Dispose()
        {
            this.ClearStyles();

            this.oldMAP = null;
            // Once the tracker is released it can't be used, so no drawing or clearing method
            // should be called on this instance afterwards.
            System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_FOVGraphicTracker);
        }
    }
}
