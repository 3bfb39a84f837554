/*
 * A button that shows the panorama dockable window and, once the panorama control is active, opens
 * its login panel.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Desktop.AddIns;
using ESRI.ArcGIS.ArcMapUI;
using BririTix;

namespace Quaderex
{
    public class LoginBtn : ESRI.ArcGIS.Desktop.AddIns.Button
    {
        private LoginUI loginWindow;

        public LoginBtn()
        {
            Logger.Info("LoginBtn Ctor. Begin");
            Logger.Info("LoginBtn Ctor. End");

        }

        internal void DoEnable()
        {
            Enabled = true;
        }

        /// <summary>
        /// The window is shown on every click. The login panel opens only when
        /// ArcGISCommon.QuaderexActivated is already true; otherwise only the window appears.
        /// </summary>
        protected override void OnClick()
        {
            UID uid = new UIDClass();

            uid.Value = ThisAddIn.IDs.PanoWindow;
            IDockableWindow pDockWin = ArcMap.DockableWindowManager.GetDockableWindow(uid);
            pDockWin.Show(true);

            if (ArcGISCommon.QuaderexActivated)
            {
                ArcGISCommon.QuaderexPanoControl.OrbitWebClient.ShowLoginPanel();
            }

            
        }

        /// <summary>
        /// Left empty, so Enabled keeps whatever value DoEnable or the add-in framework last set.
        /// </summary>
        protected override void OnUpdate()
        {
        }

        protected override void Dispose(bool disposing)
        {
            Logger.Info("LoginBtn Dispose Begin");
            base.Dispose(disposing);
            Logger.Info("LoginBtn Dispose End");
        }
    }}
