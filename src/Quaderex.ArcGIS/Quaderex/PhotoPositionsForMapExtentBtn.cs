/*
 * A toolbar button that, while the panorama is viable, picks a geographic transformation and then
 * shows photo positions. When the panorama is not viable it logs the fact and warns the user
 * instead. The constructor registers the instance in ArcGISCommon.PhotoPositionsButton so shared
 * code can refresh it through UpdateEnabledStatus or set its checked state through ToggleState.
 * OnUpdate keeps Enabled in line with the same viability check.
 */
using System.Windows.Forms;
using ESRI.ArcGIS.Desktop.AddIns;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;
using BririTix;

namespace Quaderex
{
    /// <summary>
    /// This button shows all photoinfo records in the current ArcMap view extent.
    /// </summary>
    public class PhotoPositionsForMapExtentBtn : ESRI.ArcGIS.Desktop.AddIns.Button
    {
        public PhotoPositionsForMapExtentBtn()
        {
            // If more than one instance is created, the last one created is the one registered.
            BririTix.ArcGISCommon.PhotoPositionsButton = this;
        }

        protected override void OnClick()
        {
            BririTix.Logger.Info("PhotoPositionsForMapExtentBtn OnClick Begin");

            if (BririTix.ArcGISCommon.CheckPanoramaViability())
            {
                // Runs before ShowPhotoPositions, so the transformation is chosen before any
                // positions are drawn.
                GeoTransformChooser.SelectGeoTrans();

                BririTix.ArcGISCommon.ShowPhotoPositions();
            }
            else
            {
                BririTix.Logger.Debug("No opened panorama");

                MessageBox.Show(BririTix.ArcGISCommon.ArcMapWindow, "It is required to have an opened panorama to run this tool.", "Quaderex Mobile Mapping", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            BririTix.Logger.Info("PhotoPositionsForMapExtentBtn OnClick End");
        }

        protected override void OnUpdate()
        {
            UpdateEnabledStatus();
        }

        internal void UpdateEnabledStatus()
        {
            Enabled = ArcGISCommon.CheckPanoramaViability();
        }


        

        /// <summary>
        /// Reads and writes the button's own Checked state.
        /// </summary>
        internal bool ToggleState
        {
            get
            {
                return Checked;
            }
            set
            {
                Checked = value;
            }
        }
    }
}
