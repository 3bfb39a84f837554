/*
 * Defines an ArcMap tool that opens or reuses a panorama viewer at the map point the user clicks.
 * OnActivate loads the panorama window. OnMouseDown checks that the control exists, is ready and
 * has a publication loaded, then shows the dockable window. It converts the click from screen to
 * map coordinates in the panorama control's coordinate system and stores them on the control. It
 * then either opens a new viewer or loads a photo in the first existing one. After a click the
 * tool clears the NewPanoWindow flag and turns itself off by resetting the current tool.
 */
using System;
using System.Windows.Forms;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Carto;
using System.Globalization;
using ESRI.ArcGIS.Desktop.AddIns;
using BririTix;

namespace Quaderex
{
    public class OpenPanoWindowTool : Tool
    {
        public OpenPanoWindowTool() { }

        protected override void OnUpdate()
        {
            // The tool is enabled only while the activation flag is set, and this is re-evaluated
            // each time ArcMap updates the command.
            Enabled = ArcGISCommon.QuaderexActivated;
        }

        protected override void OnActivate()
        {
            Logger.Info("OpenPanoWindowTool OnActivate Begin");
            base.OnActivate();
            ArcGISCommon.LoadPanoWindow(true, true);
            Logger.Info("OpenPanoWindowTool OnActivate End");
        }

        protected override bool OnDeactivate()
        {
            Logger.Info("OpenPanoWindowTool OnDeactivate");
            return base.OnDeactivate();
        }

        /// <summary>
        /// Each of the three readiness checks shows a message and returns before anything else
        /// runs, so no window is shown and no coordinates are stored until all three pass.
        /// </summary>
        protected override void OnMouseDown(ESRI.ArcGIS.Desktop.AddIns.Tool.MouseEventArgs arg)
        {
            Logger.Info("OpenPanoWindowTool OnMouseDown Begin");
            if (ArcGISCommon.QuaderexPanoControl == null)
            {
                Logger.Info("The doclable window is sill loading");
                System.Windows.Forms.MessageBox.Show(ArcGISCommon.ArcMapWindow, "Please wait while viewer is loading.", "Orbit Mobile Mapping", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (!ArcGISCommon.QuaderexPanoControl.orbitReady)
            {
                Logger.Info("The panorama viewer is sill loading");
                System.Windows.Forms.MessageBox.Show(ArcGISCommon.ArcMapWindow, "Please wait while viewer is loading.", "Orbit Mobile Mapping", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (!ArcGISCommon.QuaderexPanoControl.publicationLoaded)
            {
                Logger.Info("No publication loaded");
                System.Windows.Forms.MessageBox.Show(ArcGISCommon.ArcMapWindow, "A publication must be selected in options window.", "Orbit Mobile Mapping", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            UID dockwin_ID = new UIDClass();
            dockwin_ID.Value = ThisAddIn.IDs.PanoWindow;
            var window = ArcMap.DockableWindowManager.GetDockableWindow(dockwin_ID);
            window.Show(true);

            IActiveView pActiveView = ArcMap.Document.ActiveView;
            IScreenDisplay pScreenDisplay = pActiveView.ScreenDisplay;
            IPoint point = pScreenDisplay.DisplayTransformation.ToMapPoint(arg.X, arg.Y);
            // A point with no spatial reference, or one named Unknown (compared without regard to
            // case), takes the data frame's spatial reference so that the later projection has a
            // known source.
            if (point.SpatialReference == null)
            {
                point.SpatialReference = ArcGISCommon.GetArcMapSpatialReference(false);
            }
            else if (point.SpatialReference.Name.Equals("Unknown", StringComparison.InvariantCultureIgnoreCase))
            {
                point.SpatialReference = ArcGISCommon.GetArcMapSpatialReference(false);
            }
            Logger.Debug("The user clicked at X = " + point.X.ToString(CultureInfo.InvariantCulture) + " And Y = " + point.Y.ToString(CultureInfo.InvariantCulture));
            // This is a reference comparison, so the point is projected unless it already holds
            // the very same object as the panorama control's coordinate system.
            if (point.SpatialReference != ArcGISCommon.QuaderexPanoControl.OrbitCRS)
            {
                var crs = ArcGISCommon.QuaderexPanoControl.OrbitCRS;
                point.Project(crs);
            }
            ArcGISCommon.QuaderexPanoControl.clickX = point.X;
            ArcGISCommon.QuaderexPanoControl.clickY = point.Y;
            try
            {
                // A new viewer opens when NewPanoWindow is set or no viewer IDs exist. Otherwise
                // the photo at the point loads in the viewer whose ID comes first in the list.
                if (ArcGISCommon.NewPanoWindow || ArcGISCommon.QuaderexPanoControl.OrbitWebClient.GetPanorama().GetViewerIds().Length == 0)
                {
                    ArcGISCommon.QuaderexPanoControl.OrbitWebClient.GetPanorama().OpenViewerAtXY(point.X, point.Y, ArcGISCommon.QuaderexPanoControl.OrbitWebClient.GetCRS(), new Options());
                }
                else
                {
                    var viewer = ArcGISCommon.QuaderexPanoControl.OrbitWebClient.GetPanorama().GetViewer(ArcGISCommon.QuaderexPanoControl.OrbitWebClient.GetPanorama().GetViewerIds()[0]);
                    viewer.LoadPhotoAtXY(point.X, point.Y, ArcGISCommon.QuaderexPanoControl.OrbitWebClient.GetCRS());
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            // These lines run even if the viewer call failed, so the next click reuses an existing
            // viewer and the user must select the tool again.
            ArcGISCommon.NewPanoWindow = false;
            ArcMap.Application.CurrentTool = null;

            base.OnMouseDown(arg);
            Logger.Info("OpenPanoWindowTool OnMouseDown End");
        }

        protected override void OnRefresh(int hDC)
        {
            base.OnRefresh(hDC);
        }
    }
}
