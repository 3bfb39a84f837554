/*
 * Opens the help address stored under the "helpURL" configuration key, or shows an error when that
 * key is missing or empty.
 */
using System.Windows.Forms;
using ESRI.ArcGIS.Desktop.AddIns;
using BririTix;

namespace Quaderex
{
    /// <summary>
    /// This button opens the help website defined in the add-in configuration
    /// </summary>
    public class HelpBtn : ESRI.ArcGIS.Desktop.AddIns.Button
    {
        public HelpBtn()
        {

        }

        protected override void OnClick()
        {
            BririTix.Logger.Info("HelpBtn OnClick Begin");

            string val = Config.GetConfigKey("helpURL");

            if (!string.IsNullOrEmpty(val))
            {
                BririTix.Logger.Debug("Help URL was: " + val);

                // Passing a URL to Process.Start opens it with the shell's default handler.
                System.Diagnostics.Process.Start(val);
            }
            else
            {
                BririTix.Logger.Debug("Help URL was empty");

                MessageBox.Show(BririTix.ArcGISCommon.ArcMapWindow, "ERROR " + ErrorCodes.HELP_NO_HELPURL_ERROR + ": Could not Help.", "Quaderex Mobile Mapping", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            BririTix.Logger.Info("HelpBtn OnClick End");
        }
        /// <summary>
        /// Left empty, so the button keeps its default enabled state.
        /// </summary>
        protected override void OnUpdate()
        {
        }
    }
}
