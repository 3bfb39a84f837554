/*
 * Shows a small dialog where the user picks a map layer, and holds the static helpers that overlay
 * that layer's features on the open panorama viewers through OrbitWebClient. LoadCombo fills the
 * list with the names of layers that are not yet keys of ArcGISCommon.dicPanoLayers, and the
 * Overlay button passes the chosen name to OverlayPanorama. OverlayPanorama buffers the viewer
 * locations by 100 meters and selects the layer's features inside that buffer. It writes those
 * features as one WKT string through the BuildWellKnownText overloads, derives display settings
 * with GetSymbol, sends both to the client and records the layer in dicPanoLayers. The Z flag that
 * OverlayPanorama stores in sessionVariable from the layer's first feature is read later by
 * GeometryText and the WKT writers, so it must be set before any WKT is built.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using BririTix;

using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Editor;


namespace Quaderex
{
    /// <summary>
    /// UI class to show overlain layers
    /// </summary>
    public class AddLayer2PanoUI : Form
    {
        /// <summary>
        /// Designer component container; it is disposed together with the form in Dispose and stays
        /// null unless something adds components to it.
        /// </summary>
        private IContainer components;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button overlayButton;
        private ComboBox overlayComboBox;
        private System.Windows.Forms.Label layerLabel;

        #region form initialization

        /// <summary>
        /// Disposes the component container only on an explicit dispose, and not from the finalizer
        /// path, then lets Form release the child controls and window handle.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the fixed-size dialog. AcceptButton and CancelButton make Enter trigger Overlay
        /// and Esc trigger Cancel, and cancelButton carries DialogResult.Cancel, so it ends a modal
        /// session even without its click handler.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager(typeof(AddLayer2PanoUI));
            this.cancelButton = new System.Windows.Forms.Button();
            this.overlayButton = new System.Windows.Forms.Button();
            this.overlayComboBox = new System.Windows.Forms.ComboBox();
            this.layerLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cancelButton.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cancelButton.Location = new System.Drawing.Point(275, 46);
            this.cancelButton.Margin = new System.Windows.Forms.Padding(2, 1, 2, 1);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(68, 27);
            this.cancelButton.TabIndex = 3;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.CancelButtonClick);
            // 
            // overlayButton
            // 
            this.overlayButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.overlayButton.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.overlayButton.Location = new System.Drawing.Point(191, 46);
            this.overlayButton.Margin = new System.Windows.Forms.Padding(2, 1, 2, 1);
            this.overlayButton.Name = "overlayButton";
            this.overlayButton.Size = new System.Drawing.Size(78, 27);
            this.overlayButton.TabIndex = 2;
            this.overlayButton.Text = "Overlay";
            this.overlayButton.UseVisualStyleBackColor = true;
            this.overlayButton.Click += new System.EventHandler(this.OverlayButtonClick);
            // 
            // overlayComboBox
            // 
            this.overlayComboBox.FormattingEnabled = true;
            this.overlayComboBox.Location = new System.Drawing.Point(167, 12);
            this.overlayComboBox.Margin = new System.Windows.Forms.Padding(2, 1, 2, 1);
            this.overlayComboBox.Name = "overlayComboBox";
            this.overlayComboBox.Size = new System.Drawing.Size(176, 21);
            this.overlayComboBox.TabIndex = 1;
            this.overlayComboBox.Text = "Layer list...";
            // 
            // layerLabel
            // 
            this.layerLabel.AutoSize = true;
            this.layerLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.layerLabel.Location = new System.Drawing.Point(5, 14);
            this.layerLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.layerLabel.Name = "layerLabel";
            this.layerLabel.Size = new System.Drawing.Size(119, 13);
            this.layerLabel.TabIndex = 6;
            this.layerLabel.Text = "Select the layer to display on the mobile mapping views.";
            // 
            // AddLayer2PanoUI
            // 
            this.AcceptButton = this.overlayButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(348, 84);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.overlayButton);
            this.Controls.Add(this.overlayComboBox);
            this.Controls.Add(this.layerLabel);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddLayer2PanoUI";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Overlay layer";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// The list starts empty; LoadCombo must be called to fill it before the dialog is useful.
        /// </summary>
        public AddLayer2PanoUI()
        {
            InitializeComponent();
        }

        #region public methods

        /// <summary>
        /// Returns false when no layer can be offered or enumeration fails, after showing a message
        /// in either case, so the caller can skip showing the dialog.
        /// </summary>
        internal bool LoadCombo()
        {
            Logger.Info("AddLayer2PanoUI LoadCombo Begin");
            bool ok = true;
            try
            {
                // Clearing first lets LoadCombo be called again on the same form without listing
                // the same layers twice.
                if (overlayComboBox.Items.Count > 0)
                    overlayComboBox.Items.Clear();

                // Layers come from the document's focus map only; get_Layers with recursive set to
                // true also walks into group layers.
                IMxDocument mxDocument = (IMxDocument)ArcMap.Application.Document;
                IMap map = mxDocument.FocusMap;
                UID uID = new UIDClass();
                uID.Value = "{40A9E885-5533-11d0-98BE-00805F7CED21}";
                // The UID restricts the enumeration to one kind of layer, and OverlayPanorama
                // later enumerates with the same UID, so both methods see the same set of layers.
                IEnumLayer enumLayers = map.get_Layers(uID, true);
                enumLayers.Reset();
                ILayer layer = enumLayers.Next();
                while (layer != null)
                {
                    // Layers that are already overlaid, that is already keys in dicPanoLayers, are
                    // left out of the list. Only names are stored, so two layers with the same
                    // name appear as two identical entries.
                    if (!ArcGISCommon.dicPanoLayers.ContainsKey(layer))
                    {
                        overlayComboBox.Items.Add(layer.Name);
                    }

                    layer = enumLayers.Next();
                }
                // An empty list is reported as a failure even when the enumeration itself
                // succeeded.
                if (overlayComboBox.Items.Count == 0)
                {
                    Logger.Info("OverlayComboBoxDropDown: No suitable layers found");
                    MessageBox.Show(ArcGISCommon.ArcMapWindow, "No layers available in TOC.", "Overlay layer",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    ok = false;
                }
                else
                {
                    Logger.Debug("Found " + overlayComboBox.Items.Count + " layers");
                }
            }
            catch (Exception ex)
            {
                // Any exception while reading the map ends up here; the combo may then hold a
                // partial list, but false is returned.
                Logger.Error("OverlayComboBoxDropDown", ex);
                MessageBox.Show(ArcGISCommon.ArcMapWindow, "ERROR " + ErrorCodes.LAYER2PANO_NO_LAYERS_ERROR + ": No suitable layers found. Please import to your project.", "Overlay layer",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                ok = false;
            }
            Logger.Info("AddLayer2PanoUI LoadCombo End");
            return ok;
        }
        #endregion

        #region Private UI events

        //overlay button
        private void OverlayButtonClick(object sender, EventArgs e)
        {
            Logger.Info("AddLayer2PanoUI OverlayButtonClick Begin");
            // SelectedIndex stays -1 while the box only shows its placeholder text or text the
            // user typed, so a layer must be picked from the list.
            if (overlayComboBox.SelectedIndex > -1)
            {
                // The selected item's text is the layer name, which OverlayPanorama matches
                // against layer names in the map.
                if (OverlayPanorama(overlayComboBox.Text))
                {
                    this.DialogResult = System.Windows.Forms.DialogResult.OK;
                }
                else
                {
                    // Abort lets the caller tell a failed overlay apart from a cancel. While the
                    // form is shown modally, setting DialogResult closes it in both branches.
                    this.DialogResult = System.Windows.Forms.DialogResult.Abort;
                }
            }
            else
            {
                MessageBox.Show(ArcGISCommon.ArcMapWindow, "No layer selected, please select a layer from the list.", "Overlay layer",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            Logger.Info("AddLayer2PanoUI OverlayButtonClick End");
        }

        //cancel button
        private void CancelButtonClick(object sender, EventArgs e)
        {
            Logger.Info("AddLayer2PanoUI CancelButtonClick Begin");
            // Repeats the DialogResult that the designer already assigns to the button, so a click
            // closes a modal dialog with Cancel.
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Logger.Info("AddLayer2PanoUI CancelButtonClick End");
        }

        #endregion

        #region Private Helper methods

        /// <summary>
        /// Method will overlay selected layer on supplied panoramas
        /// </summary>
        internal static bool OverlayPanorama(string selectedLayer)
        {
            // Steps run in a fixed order. Find the layer by name, take the Z flag and spatial
            // reference from its first feature, select features near the viewers, build the WKT,
            // derive the symbol, then replace the overlay in the client and update dicPanoLayers.
            // Returns false only when the spatial reference cannot be read. A layer with no
            // features is logged and the method still returns true.
            Logger.Info("AddLayer2PanoUI OverlayPanorama Begin");
            bool ok = true;

            Logger.Debug("Selected layer was: " + selectedLayer);
            IMxDocument mxDocument = (IMxDocument)ArcMap.Application.Document;
            IMap map = mxDocument.FocusMap;
            UID uID = new UIDClass();
            uID.Value = "{40A9E885-5533-11d0-98BE-00805F7CED21}";
            IEnumLayer enumLayers = map.get_Layers(uID, true);
            enumLayers.Reset();
            ILayer layer = enumLayers.Next();
            IFeatureClass panoLayerfeatureClass = null;
            while (layer != null)
            {
                // The first layer whose name equals the selection wins. After the break, layer
                // still points at it and is used later for GetSymbol and as the dicPanoLayers key.
                if (selectedLayer == layer.Name)
                {
                    panoLayerfeatureClass = ((IFeatureLayer)layer).FeatureClass;
                    break;
                }
                layer = enumLayers.Next();
            }

            // A null filter counts every feature in the class, not only those near the viewers.
            int countFeat = panoLayerfeatureClass.FeatureCount(null);
            if (countFeat > 0)
            {
                // The CRS text is fetched before the WKT is built and is passed unchanged to
                // AddWKTLayer, so it describes the coordinates sent.
                string srs = ArcGISCommon.QuaderexPanoControl.OrbitWebClient.GetCRS();

                //check that pano layer has a spatial reference
                IFeature feat = null;
                // The cursor is read only once, to take the first feature as a sample for the Z
                // flag and the spatial reference.
                IFeatureCursor cursorA = panoLayerfeatureClass.Search(null, true);
                IFeature feature = null;
                try
                {
                    while ((feature = cursorA.NextFeature()) != null)
                    {
                        feat = feature;
                        break;
                    }
                }
                catch (COMException)
                {
                }
                System.Runtime.InteropServices.Marshal.ReleaseComObject(cursorA);

                ISpatialReference spatialReference = null;
                try
                {
                    //check if some Z values are stored in the shapefile
                    IZAware zAware = feat.Shape as IZAware;
                    // Sets the session-wide Z flag that GeometryText and every BuildWellKnownText
                    // overload read. Example: a Z-aware polygon layer makes the type text "POLYGON
                    // Z" and writes each vertex as three numbers.
                    sessionVariable.setisItZAware(zAware.ZAware);
                    IGeometry geometry = zAware as IGeometry;
                    spatialReference = geometry.SpatialReference;

                    System.Runtime.InteropServices.Marshal.ReleaseComObject(geometry);
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(feat);
                }
                catch (Exception)
                {
                    //panolayer does not have any features of this geometry type
                }
                // spatialReference stays null when the first feature has no shape or reading it
                // threw, and that is the only case reported as a failure.
                if (spatialReference != null)
                {
                    // The 100 meter buffer around the viewer locations is projected into the
                    // layer's spatial reference, so the spatial filter compares like with like.
                    IGeometry geomBuffer = GetBufferGeometry(spatialReference);
                    string wktBuffer = SelectFeaturesByBuffer(geomBuffer, panoLayerfeatureClass);
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(geomBuffer);

                    // GetSymbol receives the matched layer and also returns the PanoLayerInfo that
                    // is stored in dicPanoLayers below.
                    LegendParameters lp = GetSymbol(layer, out PanoLayerInfo layerInfo);

                    OrbitWebClient client = ArcGISCommon.QuaderexPanoControl.OrbitWebClient;
                    // The layer is removed by name before it is added, so overlaying the same
                    // layer again replaces the earlier overlay instead of stacking a second copy.
                    client.RemoveLayer(selectedLayer);
                    client.AddWKTLayer(selectedLayer, wktBuffer, srs, lp, null, null);
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(spatialReference);

                    layerInfo.Name = layer.Name;
                    // The entry is added or overwritten, so a repeat overlay refreshes the stored
                    // symbol information, and LoadCombo then hides this layer from the list.
                    if (!ArcGISCommon.dicPanoLayers.ContainsKey(layer))
                    {
                        ArcGISCommon.dicPanoLayers.Add(layer, layerInfo);
                    }
                    else
                    {
                        ArcGISCommon.dicPanoLayers[layer] = layerInfo;
                    }

                    // Edit events are wired only after a successful overlay, so they apply to
                    // layers that are in dicPanoLayers.
                    ArcGISCommon.WireEditEvents();
                }
                else
                {
                    Logger.Error("Layer is missing spatial reference.\nLayer cannot be overlayed on panoramas.");
                    MessageBox.Show(ArcGISCommon.ArcMapWindow, "Layer is missing spatial reference.\nLayer cannot be overlayed on panoramas.", "Overlay layer",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    ok = false;
                }
            }
            else
            {
                Logger.Error("Selected layer does not have any features.");
            }
            // These releases run on every path that reaches here, including an empty layer and a
            // missing spatial reference.
            System.Runtime.InteropServices.Marshal.ReleaseComObject(panoLayerfeatureClass);
            System.Runtime.InteropServices.Marshal.ReleaseComObject(enumLayers);
            System.Runtime.InteropServices.Marshal.ReleaseComObject(uID);
            System.Runtime.InteropServices.Marshal.ReleaseComObject(map);
            System.Runtime.InteropServices.Marshal.ReleaseComObject(mxDocument);
            // Forces a collection after the COM releases so that wrappers the code did not release
            // explicitly are finalized now rather than later.
            System.GC.Collect();
            Logger.Info("AddLayer2PanoUI OverlayPanorama End");
            return ok;
        }

        /// <summary>
        /// Method returns features in the supplied featureclass that intersects the supplied geometry
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="featureClass">featureclass to select features from</param>
        /// <returns>selected features as WKT</returns>
        private static string SelectFeaturesByBuffer(IGeometry buffer, IFeatureClass featureClass)
        {
            // Collects every intersecting feature into one WKT string. The first part starts with
            // the type text from GeometryText, later parts are appended after ", ", and the result
            // is then turned into a MULTI form.
            Logger.Info("AddLayer2PanoUI SelectFeaturesByBuffer Begin");
            ISpatialFilter spatialFilter = new SpatialFilterClass();
            spatialFilter.Geometry = buffer;
            spatialFilter.GeometryField = featureClass.ShapeFieldName;
            spatialFilter.SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects;
            IFeatureCursor featCursor = featureClass.Search(spatialFilter, true);
            IFeature feat;
            esriGeometryType gType = featureClass.ShapeType;
            string wktInput = GeometryText(gType);
            // featCount starts at 1 and is increased after each feature, so it ends one above the
            // number of features. With zero features the result is the bare type text, such as
            // "POLYGON ".
            int featCount = 1;

            // Read once, because every selected feature is projected into this same target spatial
            // reference.
            ISpatialReference orbitSR = ArcGISCommon.QuaderexPanoControl.OrbitCRS;
            //looping through all selected features
            while ((feat = featCursor.NextFeature()) != null)
            {
                if (featCount > 1)
                {
                    wktInput += ", ";
                }

                IGeometry geometry = feat.ShapeCopy;
                ISpatialReference arcmapSR = ArcGISCommon.GetArcMapSpatialReference(false);
                // The references are compared directly, so a feature is projected only when the
                // two objects differ. ShapeCopy keeps the projection from changing the stored
                // feature.
                if (orbitSR != arcmapSR)
                {
                    geometry.Project(orbitSR);
                }

                // Each part has no type prefix. Example for polygons: "POLYGON " then "((0 0,1 0,1
                // 1,0 0))", then ", ((…))" for the next feature.
                wktInput += BuildWellKnownText(geometry);
                System.Runtime.InteropServices.Marshal.ReleaseComObject(geometry);
                featCount++;
            }

            //Converting WKT geometry to a multigeometry in WKT (except for MULTIPOINT)
            if (featCount > 1)
            {
                // Example: "POLYGON ((a)), ((b))" has "POLYGON " replaced by "MULTIPOLYGON (" and
                // a ")" appended, giving "MULTIPOLYGON (((a)), ((b)))". A single feature is also
                // turned into a one-member MULTI form.
                if (!gType.Equals(esriGeometryType.esriGeometryMultipoint))
                {
                    // The type text appears only once, at the start of the string, so Replace
                    // changes just the prefix. The trailing space or "Z" is kept, as in
                    // "MULTIPOLYGON Z(".
                    string geometryText = GeometryText(gType);
                    string multiGeometryText = "MULTI" + GeometryText(gType) + "(";
                    // With point features the prefix "POINT " becomes "MULTIPOINT (", so "POINT (1
                    // 2), (3 4)" turns into "MULTIPOINT ((1 2), (3 4))".
                    wktInput = wktInput.Replace(geometryText, multiGeometryText);
                    wktInput += ")";
                }
                else
                {
                    // The point lists of several multipoints are joined into one list.
                    wktInput = wktInput.Replace("), (", ",");
                }
            }

            //Clean up
            System.Runtime.InteropServices.Marshal.ReleaseComObject(featCursor);
            System.Runtime.InteropServices.Marshal.ReleaseComObject(spatialFilter);

            // This count includes the extra one from the starting value of featCount.
            Logger.Info("Features selected: " + featCount);
            Logger.Info("AddLayer2PanoUI SelectFeaturesByBuffer End");
            return wktInput;
        }

        /// <summary>
        /// Help method for converting shape type to text
        /// </summary>
        /// <param name="geometry"></param>
        /// <returns></returns>
        private static string GeometryText(esriGeometryType geometry)
        {
            // Maps a shape type to the WKT type name, with " Z" when the session Z flag is set,
            // and otherwise with a trailing space that the MULTI replacement in
            // SelectFeaturesByBuffer relies on.
            Logger.Info("GeometryText BuildWellKnownText Begin");
            // Types that match no branch, a geometry bag included, return an empty string.
            string geometryText = string.Empty;

            if (geometry.Equals(esriGeometryType.esriGeometryPoint))
            {
                if (sessionVariable.getisItZAware())
                {
                    geometryText = "POINT Z";
                }
                else
                {
                    geometryText = "POINT ";
                }
            }

            if (geometry.Equals(esriGeometryType.esriGeometryMultipoint))
            {
                if (sessionVariable.getisItZAware())
                {
                    geometryText = "MULTIPOINT Z";
                }
                else
                {
                    geometryText = "MULTIPOINT ";
                }
            }

            if (geometry.Equals(esriGeometryType.esriGeometryLine))
            {
                if (sessionVariable.getisItZAware())
                {
                    geometryText = "LINESTRING Z";
                }
                else
                {
                    geometryText = "LINESTRING ";
                }
            }

            // Polylines use the single-line name, and SelectFeaturesByBuffer later adds the MULTI
            // prefix.
            if (geometry.Equals(esriGeometryType.esriGeometryPolyline))
            {
                if (sessionVariable.getisItZAware())
                {
                    geometryText = "LINESTRING Z";
                }
                else
                {
                    geometryText = "LINESTRING ";
                }
            }

            if (geometry.Equals(esriGeometryType.esriGeometryPolygon))
            {
                if (sessionVariable.getisItZAware())
                {
                    geometryText = "POLYGON Z";
                }
                else
                {
                    geometryText = "POLYGON ";
                }
            }

            // A bag produces a message box and an empty type text. Nothing is thrown, so the
            // caller carries on.
            if (geometry.Equals(esriGeometryType.esriGeometryBag))
            {
                Logger.Error("Input was a Geometry Bag");
                MessageBox.Show(ArcGISCommon.ArcMapWindow, "Geometry bags to well known text is not yet supported.", "Overlay layer",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            Logger.Debug("Returned geometry text is: " + geometryText);
            Logger.Info("GeometryText BuildWellKnownText End");
            return geometryText;
        }


        private static IGeometry GetBufferGeometry(ISpatialReference iSR)
        {
            // Buffers the multipoint of viewer locations by a distance given in meters, converted
            // to decimal degrees first, and returns the buffer projected to iSR. The caller must
            // release the result.
            Logger.Info("AddLayer2PanoUI GetBufferGeometry Begin");
            IMultipoint mp = CreateMultipointByPoints();
            IUnitConverter unitConverter = new UnitConverterClass();
            // The distance is a fixed 100 meters, turned into decimal degrees by the unit
            // converter; the log line below reports the same figure.
            double convert = unitConverter.ConvertUnits(100, esriUnits.esriMeters, esriUnits.esriDecimalDegrees);
            ITopologicalOperator topo = mp as ITopologicalOperator;
            IGeometry geomBuffer = topo.Buffer(convert);
            // The buffer is built in the multipoint's coordinates and then projected, so the
            // spatial filter geometry matches the feature class's reference.
            geomBuffer.Project(iSR);
            System.Runtime.InteropServices.Marshal.ReleaseComObject(unitConverter);
            System.Runtime.InteropServices.Marshal.ReleaseComObject(topo);
            System.Runtime.InteropServices.Marshal.ReleaseComObject(mp);
            Logger.Debug("Buffer size: " + 100 + " meters");
            Logger.Info("AddLayer2PanoUI GetBufferGeometry End");
            return geomBuffer;
        }

        /// <summary>
        /// Creates a multipoint from the locations of the open panorama viewers
        /// </summary>
        /// <returns></returns>
        public static IMultipoint CreateMultipointByPoints()
        {
            // Returns one point per open viewer, taken from the location of its current photo. No
            // viewers gives an empty multipoint.
            IGeometryBridge2 geomBridge2 = new GeometryEnvironmentClass();
            IPointCollection4 ptCol4 = new MultipointClass();

            //COORDINATES
            // The array is sized from one call to GetViewerIds and filled from a second. Both
            // calls must return the same viewers or the indexes will not match. Only X and Y are
            // copied, so the multipoint carries no Z.
            WKSPoint[] wksPointArray = new WKSPoint[ArcGISCommon.QuaderexPanoControl.OrbitWebClient.GetPanorama().GetViewerIds().Length];
            int index = 0;
            foreach (string id in ArcGISCommon.QuaderexPanoControl.OrbitWebClient.GetPanorama().GetViewerIds())
            {
                Coordinate location = ArcGISCommon.QuaderexPanoControl.OrbitWebClient.GetPanorama().GetViewer(id).GetPhoto().Location;
                var wksPoint = new WKSPoint();
                wksPoint.X = location.x;
                wksPoint.Y = location.y;
                wksPointArray.SetValue(wksPoint, index);
                index++;
            };
            geomBridge2.SetWKSPoints(ptCol4, ref wksPointArray);

            IMultipoint multiPoint = (IMultipoint)ptCol4;

            // As in SelectFeaturesByBuffer, the projection runs only when the OrbitCRS object
            // differs from the ArcMap reference object.
            ISpatialReference arcmapSR = ArcGISCommon.GetArcMapSpatialReference(false);
            if (ArcGISCommon.QuaderexPanoControl.OrbitCRS != arcmapSR)
            {
                multiPoint.Project(ArcGISCommon.QuaderexPanoControl.OrbitCRS);
            }

            return multiPoint;
        }



        //Help methods for writing WKT
        private static string BuildWellKnownText(IGeometry geometry)
        {
            // Dispatches on the runtime geometry interface. Each check runs, so a later match
            // overwrites an earlier one, and an unmatched type yields an empty string.
            Logger.Info("AddLayer2PanoUI BuildWellKnownText Begin");
            string wkt = string.Empty;

            // A point becomes "(x y)" or "(x y z)", with the type name added by
            // SelectFeaturesByBuffer.
            if (geometry is IPoint)
            {
                wkt = BuildWellKnownText(geometry as IPoint);
            }

            if (geometry is IMultipoint)
            {
                wkt = BuildWellKnownText(geometry as IMultipoint);
            }

            if (geometry is IPolyline)
            {
                wkt = BuildWellKnownText(geometry as IPolyline);
            }

            if (geometry is IPolygon)
            {
                wkt = BuildWellKnownText(geometry as IPolygon);
            }

            if (geometry is IGeometryBag)
            {
                Logger.Error("Input was a Geometry Bag");
                MessageBox.Show(ArcGISCommon.ArcMapWindow, "Geometry bags to well known text is not yet supported.", "Overlay layer",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            Logger.Debug("Returned WKT is: " + wkt);
            Logger.Info("AddLayer2PanoUI BuildWellKnownText End");
            return wkt;
        }

        private static string BuildWellKnownText(IPoint point)
        {
            Logger.Info("AddLayer2PanoUI BuildWellKnownText(point) Begin");
            // The Z value is written only when the layer's first feature was Z-aware, so every
            // feature follows that one flag.
            if (sessionVariable.getisItZAware())
            {
                return CoordinatesPoint(string.Format(@"({0} {1} {2})", new object[] { point.X, point.Y, point.Z }));
            }
            else
            {
                return CoordinatesPoint(string.Format(@"({0} {1})", new object[] { point.X, point.Y }));
            }
        }

        private static string BuildWellKnownText(IMultipoint points)
        {
            Logger.Info("AddLayer2PanoUI BuildWellKnownText(multipoint) Begin");
            // A multipoint is written as one plain point list, "(1 2,3 4)", which the "), ("
            // replacement in SelectFeaturesByBuffer can merge across features.
            return BuildWellKnownText(points as IPointCollection);
        }

        private static string BuildWellKnownText(IPolyline polyline)
        {
            Logger.Info("AddLayer2PanoUI BuildWellKnownText(polyline) Begin");
            var geometries = polyline as IGeometryCollection;
            if (geometries == null)
                return string.Empty;

            int count = geometries.GeometryCount;
            if (count == 0)
                return string.Empty;

            // A single path is written as "(x y,x y)", the same shape as one member of a
            // MULTILINESTRING.
            if (count == 1)
                return BuildWellKnownText(polyline as IPointCollection);

            // Several paths are written as "(x y,x y),(x y,x y)", without an outer pair, because
            // SelectFeaturesByBuffer puts the lines of every feature inside one MULTILINESTRING.
            string paths = BuildWellKnownText(geometries);
            return paths.Substring(1, paths.Length - 2);
        }

        private static string BuildWellKnownText(IPolygon polygon)
        {
            Logger.Info("AddLayer2PanoUI BuildWellKnownText(polygon) Begin");
            var geometries = polygon as IGeometryCollection;
            if (geometries == null)
                return string.Empty;

            int count = geometries.GeometryCount;
            if (count == 0)
                return string.Empty;

            // Every ring goes into one parenthesized list, such as "((outer),(hole))", which
            // SelectFeaturesByBuffer later wraps as one member of a MULTIPOLYGON.
            return BuildWellKnownText(geometries);
        }

        private static string BuildWellKnownText(IGeometryCollection geometries)
        {
            Logger.Info("AddLayer2PanoUI BuildWellKnownText(geometrycollection) Begin");
            int count = geometries.GeometryCount;
            if (count < 1)
                return string.Empty;

            // Parts are joined with "," and wrapped in one outer pair of parentheses. Example with
            // two rings: "((0 0,1 0,1 1,0 0),(…))".
            string wkt = String.Format("({0}", BuildWellKnownText(geometries.get_Geometry(0) as IPointCollection));
            for (int i = 1; i < count; i++)
            {
                wkt += ",";
                wkt += String.Format("{0}", BuildWellKnownText(geometries.get_Geometry(i) as IPointCollection));
            }
            wkt += ")";
            return wkt;
        }

        private static string BuildWellKnownText(IPointCollection points)
        {
            Logger.Info("AddLayer2PanoUI BuildWellKnownText(pointcollection) Begin");
            int count = points.PointCount;
            if (count < 1)
                return string.Empty;
            string wkt = "";
            // The first point opens the list with "(", later points follow after ",", and a final
            // ")" closes it. Example: "(1 2,3 4,5 6)".
            if (sessionVariable.getisItZAware())
            {
                wkt = CoordinatesPoint(String.Format("({0} {1} {2}", new object[] { points.get_Point(0).X, points.get_Point(0).Y, points.get_Point(0).Z }));
            }
            else
            {
                wkt = CoordinatesPoint(String.Format("({0} {1}", new object[] { points.get_Point(0).X, points.get_Point(0).Y }));
            }
            // CoordinatesPoint runs on each point's text alone, so only decimal commas from the
            // number formatting are replaced, never the "," separators between points.
            for (int i = 1; i < count; i++)
            {
                wkt += ",";
                if (sessionVariable.getisItZAware())
                {
                    wkt += CoordinatesPoint(String.Format("{0} {1} {2}", new object[] { points.get_Point(i).X, points.get_Point(i).Y, points.get_Point(i).Z }));
                }
                else
                {
                    wkt += CoordinatesPoint(String.Format("{0} {1}", new object[] { points.get_Point(i).X, points.get_Point(i).Y }));
                }
            }
            wkt += ")";
            return wkt;
        }

        /// <summary>
        /// Method extracts symbol information from a layer and converts it to symbol parameters that OrbitWeb will accept
        /// </summary>
        /// <param name="fLayer"></param>
        /// <returns></returns>
        private static LegendParameters GetSymbol(ILayer fLayer, out PanoLayerInfo layerInfo)
        {
            // Turns the layer renderer's symbol for one feature into LegendParameters for the
            // client and into a PanoLayerInfo. Points get a drawn PNG marker, polylines get a line
            // color and width, and polygons get outline and fill colors. Any other type, or a
            // symbol of an unexpected kind, leaves the parameters at their defaults.
            Logger.Info("AddLayer2PanoUI GetSymbol Begin");
            layerInfo = new PanoLayerInfo();
            LegendParameters lp = new LegendParameters();

            IGeoFeatureLayer geoLay = fLayer as IGeoFeatureLayer;
            if (geoLay != null)
            {
                IFeatureClass lyrFeatClass = geoLay.FeatureClass;
                IField field = lyrFeatClass.Fields.get_Field(lyrFeatClass.FindField(lyrFeatClass.ShapeFieldName));
                IGeometryDef geomDef = field.GeometryDef;

                Logger.Debug("GeometryType is: " + geomDef.GeometryType.ToString());
                IFeatureRenderer renderer = geoLay.Renderer;
                ISymbol symbol = null;
                IFeature feature = null;
                try
                {
                    Logger.Warn("Layer appears to have joined table/s");
                    // The symbol is taken from the first feature only, so class-based renderers
                    // show that one feature's class for the whole overlay.
                    if (symbol == null)
                    {
                        IFeatureCursor cursor = lyrFeatClass.Search(null, true);

                        if (cursor != null)
                        {
                            feature = cursor.NextFeature();

                            if (feature != null)
                            {
                                symbol = renderer.get_SymbolByFeature(feature);
                            }
                        }
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(cursor);
                    }
                }
                catch (Exception) //Singe or joined table/s
                {
                    Logger.Warn("Layer appears to have joined table/s");
                    if (symbol == null)
                    {
                        // The fallback reads the same feature through the display table by its
                        // object ID, and only when a feature was already fetched before the
                        // exception; otherwise symbol stays null.
                        IQueryFilter qf = new QueryFilterClass();
                        ICursor cursor = null;
                        IDisplayTable dispTable = geoLay as IDisplayTable;
                        if (dispTable != null && feature != null)
                        {
                            qf.WhereClause = dispTable.DisplayTable.OIDFieldName + " = " + feature.OID;
                            cursor = dispTable.SearchDisplayTable(qf, false);
                        }
                        if (cursor != null)
                        {
                            IRow row = cursor.NextRow();
                            if (row != null)
                            {
                                symbol = renderer.get_SymbolByFeature(row as IFeature);
                            }
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(cursor);
                        }
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(qf);
                    }
                }
                System.Runtime.InteropServices.Marshal.ReleaseComObject(field);
                System.Runtime.InteropServices.Marshal.ReleaseComObject(lyrFeatClass);
                System.Runtime.InteropServices.Marshal.ReleaseComObject(renderer);

                // Both point and multipoint layers are drawn as a filled circle in the marker
                // symbol's color.
                if (geomDef.GeometryType == esriGeometryType.esriGeometryPoint || geomDef.GeometryType == esriGeometryType.esriGeometryMultipoint)
                {
                    IMarkerSymbol ims = symbol as IMarkerSymbol;
                    if (ims != null)
                    {
                        //use a larger SimpleMarkerSymbol
                        int markerSize = System.Convert.ToInt32(ims.Size) + 4;
                        // The marker is drawn 4 pixels larger than the ArcMap size. Example: size
                        // 8 gives markerSize 12.
                        layerInfo.Size = markerSize;
                        Image image = new Bitmap(32, 32);
                        Graphics g = Graphics.FromImage(image);
                        // The circle is centered in the 32 by 32 bitmap. Example: markerSize 12
                        // gives a rectangle at (10, 10) sized 12 by 12.
                        Rectangle rect = new Rectangle(16 - markerSize / 2, 16 - markerSize / 2, markerSize, markerSize);
                        IRgbColor color = (IRgbColor)ims.Color;
                        System.Drawing.Brush br = null;
                        if (color == null)
                        {
                            br = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
                            layerInfo.InnerColor = 0;
                        }
                        else
                        {
                            br = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(color.Red, color.Green, color.Blue));
                            layerInfo.InnerColor = color.RGB;
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(color);
                        }
                        g.FillEllipse(br, rect);
                        br.Dispose();
                        // Each call writes a new PNG with a GUID name into the folder named by the
                        // "temp" environment variable and passes its path as the symbol URL.
                        string symbolURL = Path.Combine(Environment.GetEnvironmentVariable("temp"), Guid.NewGuid().ToString() + ".png");
                        image.Save(symbolURL, ImageFormat.Png);
                        g.Dispose();
                        image.Dispose();
                        lp.SetSymbolURL(symbolURL);
                        lp.SetSymbolVisibility(true);
                    }
                }
                else if (geomDef.GeometryType == esriGeometryType.esriGeometryPolyline)
                {
                    ISimpleLineSymbol sls = symbol as ISimpleLineSymbol;
                    if (sls != null)
                    {
                        double size = sls.Width;
                        layerInfo.Size = size;
                        IRgbColor color = (IRgbColor)sls.Color;
                        layerInfo.InnerColor = sls.Color.RGB;
                        // Colors are sent as dot-separated channel values. Example: pure red
                        // becomes "255.0.0".
                        string colorText = string.Format("{0}.{1}.{2}", color.Red, color.Green, color.Blue);
                        lp.SetLineColor(colorText);
                        lp.SetLineWidth(size);
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(color);
                    }
                }
                else if (geomDef.GeometryType == esriGeometryType.esriGeometryPolygon)
                {
                    IFillSymbol fillSymbol = symbol as IFillSymbol;
                    if (fillSymbol != null)
                    {
                        double size = fillSymbol.Outline.Width;
                        layerInfo.Size = size;

                        IRgbColor color = (IRgbColor)fillSymbol.Outline.Color;

                        layerInfo.OutlineColor = fillSymbol.Outline.Color.RGB;

                        IRgbColor fillColor = (IRgbColor)fillSymbol.Color;

                        layerInfo.InnerColor = fillSymbol.Color.RGB;

                        // The outline color goes to the line color and the fill color to the fill
                        // color, and both use the same "R.G.B" form.
                        string colorText = string.Format("{0}.{1}.{2}", color.Red, color.Green, color.Blue);
                        string fillColorText = string.Format("{0}.{1}.{2}", fillColor.Red, fillColor.Green, fillColor.Blue);
                        lp.SetLineColor(colorText);
                        lp.SetFillColor(fillColorText);
                        lp.SetLineWidth(size);

                        System.Runtime.InteropServices.Marshal.ReleaseComObject(color);
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(fillColor);
                    }
                }
                if (symbol != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(symbol);
                }
                System.Runtime.InteropServices.Marshal.ReleaseComObject(geomDef);
            }
            else
            {
                Logger.Warn("Feature layer was null!");
            }

            Logger.Info("AddLayer2PanoUI GetSymbol End");
            return lp;
        }


        private static string CoordinatesPoint(string wkt)
        {
            // Turns decimal commas from culture-dependent number formatting into dots. Example:
            // "(1,5 2,5)" becomes "(1.5 2.5)". Callers pass a single point's text so that list
            // separators are not touched.
            wkt = wkt.Replace(",", ".");
            return wkt;
        }
        #endregion
    }
}
