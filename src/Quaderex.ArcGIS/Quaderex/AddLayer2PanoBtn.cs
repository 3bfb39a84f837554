/*
 * A toolbar button that opens the dialog for adding a layer to the panorama view. The dialog opens
 * only when the panorama viability check passes and the panorama reports at least one viewer id. A
 * failure in either check logs its own debug message and shows the same warning to the user.
 * OnUpdate ties the button's enabled state to a session flag, so the button stays off while that
 * flag is false.
 */
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;
using System.Windows.Forms;
using ESRI.ArcGIS.Desktop.AddIns;

namespace Quaderex
{
    /// <summary>
    /// This button shows the form to create a CustomLayer
    /// </summary>
    public class AddLayer2PanoBtn : ESRI.ArcGIS.Desktop.AddIns.Button
    {
        public AddLayer2PanoBtn()
        {

        }

        protected override void OnClick()
        {
            BririTix.Logger.Info("AddLayer2PanoBtn OnClick Begin");

            // This check runs first, so the panorama's viewer ids are only queried once the
            // panorama control is known to be usable.
            if (BririTix.ArcGISCommon.CheckPanoramaViability())
            {
                // Ensure that a panorama is opened.
                if (BririTix.ArcGISCommon.QuaderexPanoControl.OrbitWebClient.GetPanorama().GetViewerIds().Length > 0)
                {
                    AddLayer2PanoUI addLayer2Pano = new AddLayer2PanoUI();

                    // The dialog is shown only when LoadCombo returns true; otherwise it is
                    // disposed without ever being displayed.
                    if (addLayer2Pano.LoadCombo())
                    {
                        // The dialog is modal and owned by the ArcMap window, so this call blocks
                        // until the user closes it.
                        addLayer2Pano.ShowDialog(BririTix.ArcGISCommon.ArcMapWindow);
                        addLayer2Pano.Close();
                    }
                    addLayer2Pano.Dispose();
                }
                else
                {
                    BririTix.Logger.Debug("No opened panorama 2");

                    MessageBox.Show(BririTix.ArcGISCommon.ArcMapWindow, "It is required to have an opened panorama to run this tool.", "Quaderex Mobile Mapping", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            else
            {
                BririTix.Logger.Debug("No opened panorama 1");

                MessageBox.Show(BririTix.ArcGISCommon.ArcMapWindow, "It is required to have an opened panorama to run this tool.", "Quaderex Mobile Mapping", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            BririTix.Logger.Info("AddLayer2PanoBtn OnClick End");
        }

        protected override void OnUpdate()
        {
            // This is to avoid adding layer to pano when they are removed in OnPanoramaStarted.
            Enabled = BririTix.sessionVariable.getAddLayer2Pano();
        }
    }
}
