/*
 * Embeds a panorama viewer control in an ArcMap dockable window and passes events between that
 * viewer and the map. Showing the window enables a one-shot timer. Its tick registers this
 * instance in ArcGISCommon, hooks document events and creates the viewer. Once the viewer is
 * ready, ProcessOrbitReady subscribes to its events and asks for a licence; a granted licence sets
 * orbitReady and re-enables the timer, whose next tick logs in with the stored settings. A
 * successful connection loads the configured publication, and a successful load resets the map
 * layers and writes the login back to the settings. Later photo, state and measure events redraw
 * FOVs, overlays and measurement layers through the shared static state in ArcGISCommon and
 * BririTix.sessionVariable.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;
using Quaderex;
using BririTix;

namespace Quaderex
{
    /// <summary>
    /// Designer class of the dockable window add-in. It contains user interfaces that
    /// make up the dockable window.
    /// </summary>
    public partial class PanoWindow : UserControl, OrbitWebClientContainer
    {
        /// <summary>
        /// Builds only the timer and the VisibleChanged hook-up, leaving Hook null; no viewer
        /// exists until the first visible tick.
        /// </summary>
        public PanoWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Used by AddinImpl.OnCreateChild, which passes the add-in's hook; like the parameterless
        /// constructor, it creates no viewer.
        /// </summary>
        public PanoWindow(object hook)
        {
            InitializeComponent();
            this.Hook = hook;
        }

        /// <summary>
        /// A pending click position, with negative infinity meaning none. ChangePanoramaViewerPhoto
        /// turns it into a pan only when both values are set, then resets both.
        /// </summary>
        internal double clickX = double.NegativeInfinity;
        internal double clickY = double.NegativeInfinity;
        /// <summary>
        /// Factory code of the map's spatial reference, or 0 when the map has none. It is sent to
        /// the viewer as text by SetCRS after a licence grant and again after a successful
        /// connection.
        /// </summary>
        internal int PanoCRS;
        internal ISpatialReference OrbitCRS;

        /// <summary>
        /// Null until the first visible tick; each CreateViewer call disposes the old control and
        /// replaces it.
        /// </summary>
        internal OrbitWebClient OrbitWebClient;
        /// <summary>
        /// Set true only by a granted licence or a loaded publication, and reset to false by
        /// CreateViewer; InitViewer and the tick's login step both wait on it.
        /// </summary>
        internal bool orbitReady = false;
        /// <summary>
        /// True after a publication loads and false after a failed load; this file sets it but
        /// never reads it.
        /// </summary>
        internal bool publicationLoaded = false;

        // New document related Event handlers
        private static IDocumentEvents_Event m_docEvents;
        /// <summary>
        /// Keeping the delegates in static fields keeps them reachable for as long as the type is
        /// loaded, so the subscriptions made in timer1_Tick stay attached.
        /// </summary>
        private static IDocumentEvents_NewDocumentEventHandler m_NewDocumentEventHandler;
        private static IDocumentEvents_OpenDocumentEventHandler m_OpenDocumentEventHandler;
        /// <summary>
        /// The last map seen by ChangePanoramaViewerState. It starts null, so the first state event
        /// with a map present always counts as a new map.
        /// </summary>
        private IMap oldMAP;

        /// <summary>
        /// Looks the window up through the manager by the add-in's ID on every get; nothing is
        /// cached.
        /// </summary>
        internal ESRI.ArcGIS.Framework.IDockableWindow DockableWindow
        {
            get
            {
                Logger.Info("PanoWindow DockableWindow Get Begin");
                UID winGuid = new ESRI.ArcGIS.esriSystem.UIDClass();
                winGuid.Value = ThisAddIn.IDs.PanoWindow;
                ESRI.ArcGIS.Framework.IDockableWindow ret =  ArcMap.DockableWindowManager.GetDockableWindow(winGuid);
                Logger.Info("PanoWindow DockableWindow Get End");
                return ret;
            }
        }
        #region New Document related code
        /// <summary>
        /// user has opened a document
        /// </summary>
        private static void m_docEvents_OpenDocument()
        {
            // Opening a document and creating one run the same geotransformation selection.
            GeoTransformChooser.SelectGeoTrans();
        }

        /// <summary>
        /// user has created / opened a new ArcMap document.
        /// </summary>
        private static void m_docEvents_NewDocument()
        {
            GeoTransformChooser.SelectGeoTrans();
        }
        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;
        /// <summary>
        /// Used as a one-shot trigger: every Tick disables it, and only VisibleChanged and a
        /// granted licence enable it. No Interval is set, so the Windows Forms default of 100 ms
        /// applies.
        /// </summary>
        private System.Windows.Forms.Timer timer1;

        /// <summary>
        /// This event is raised when the visibility of the dockable window changes. For example, 
        /// the event is raised when the user hides the dockable window by clicking the 'x' button 
        /// within the dockable window caption bar.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PanoWindow_VisibleChanged(object sender, EventArgs e)
        {
            Logger.Info("PanoWindow_VisibleChanged Begin");
            // The event fires on hide as well as show, and the tick checks Visible, so a hide only
            // produces a tick that does nothing. Doing the work in the tick moves it out of the
            // visibility event.
            this.timer1.Enabled = true;
            Logger.Info("PanoWindow_VisibleChanged End");
        }

        /// <summary>
        /// Once the window is shown: registers it, takes the map's coordinate system, creates the
        /// viewer if there is none, and logs in with the stored settings once the viewer is ready.
        /// Each tick stops the timer; a granted licence starts it again.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            Logger.Info("PanoWindow timer1_Tick Begin");
            if (Visible)
            {
                // Reading the settings first also puts the viewer movie in place for CreateViewer.
                string serverUrl = Config.GetConfigKey("serverURL");
                // Registration happens once per instance. AddinImpl.Dispose clears the shared
                // reference, so a recreated window registers itself again and adds another pair of
                // document handlers.
                if (ArcGISCommon.QuaderexPanoControl != this)
                {
                    ArcGISCommon.QuaderexPanoControl = this;
                    m_docEvents = ArcMap.Events;
                    m_NewDocumentEventHandler = new IDocumentEvents_NewDocumentEventHandler(m_docEvents_NewDocument);
                    m_docEvents.NewDocument += m_NewDocumentEventHandler;
                    m_OpenDocumentEventHandler = new IDocumentEvents_OpenDocumentEventHandler(m_docEvents_OpenDocument);
                    m_docEvents.OpenDocument += m_OpenDocumentEventHandler;
                }
                // PanoCRS is taken only when the viewer is created, so a later change of the map's
                // coordinate system reaches the viewer only through a new viewer.
                if (OrbitWebClient == null)
                {
                    OrbitCRS = ArcGISCommon.GetArcMapSpatialReference(false);
                    PanoCRS = OrbitCRS == null ? 0 : OrbitCRS.FactoryCode;
                    CreateViewer();
                }
                // On the tick that creates the viewer, orbitReady is still false, because
                // CreateViewer has just reset it. Login therefore waits for the licence grant,
                // which re-enables the timer for a second tick that reaches InitViewer.
                if (orbitReady)
                {
                    InitViewer(serverUrl, Config.GetConfigKey("username"), Config.GetEncryptedConfigKey("password"));
                }
            }
            // The timer is switched off whether or not the window is visible.
            this.timer1.Enabled = false;
            Logger.Info("PanoWindow timer1_Tick End");
        }
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The viewer is removed from Controls before it is disposed, so base.Dispose, which
            // disposes child controls, does not reach it again.
            if (disposing && OrbitWebClient != null)
            {
                Controls.Remove(OrbitWebClient);
                OrbitWebClient.Dispose();
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // timer1
            // 
            this.timer1.Tick += timer1_Tick;
            this.VisibleChanged += new System.EventHandler(this.PanoWindow_VisibleChanged);
            // 
            // PanoWindow
            // 
            this.Name = "PanoWindow";
            this.Size = new System.Drawing.Size(300, 300);
            this.ResumeLayout(false);

        }
        #endregion

        private object Hook { get; set; }

        /// <summary>
        ///   Create a new instance of each embedded Orbit viewer component
        /// </summary>
        internal void CreateViewer()
        {
            // The order matters: the ready flag is cleared first, then any old viewer is removed
            // and disposed. The new control is added, docked and set to the logger's debug level
            // before InitializeOrbit hands it this window as the container it reports back to.
            Logger.Info("PanoWindow CreateViewer Begin");
            // Set the status to Orbit not ready.
            orbitReady = false;
            // Do we already have a Orbit viewer? If yes destroy it.
            if (OrbitWebClient != null)
            {
                Controls.Remove(OrbitWebClient);
                OrbitWebClient.Dispose();
            }
        
            // Create a new Orbit viewer this is expensive and takes some time so use it with care !!
            OrbitWebClient = new OrbitWebClient();
        
            // Make it impossible to lose the reference to the (heavyweight) .NET control by adding it to controls
            Controls.Add(OrbitWebClient);
            OrbitWebClient.Parent = this;
            OrbitWebClient.Dock = DockStyle.Fill;
            // The viewer's debug mode follows the logger's debug setting.
            OrbitWebClient.SetDebug(Logger.isDebugEnabled);
        
            // Finish the Activex embedding
            Logger.Debug("Initializing the Orbit Web Client");
            // Readiness is reported later, through ProcessOrbitReady, so orbitReady stays false
            // when this method returns.
            OrbitWebClient.InitializeOrbit(this);
            Logger.Info("PanoWindow CreateViewer End");
        }

        /// <summary>
        /// Handlers attach to the OrbitWebClient field, not to the orbit argument. The licence
        /// result arrives in OrbitWebClient_CheckLicenseEvents; this method never sets orbitReady.
        /// Any exception is only logged, which leaves orbitReady false, so the timer never reaches
        /// the login step.
        /// </summary>
        public void ProcessOrbitReady(OrbitWebClient orbit)
        {
            Logger.Info("PanoWindow ProcessOrbitReady Begin");
            try
            {
                // Register the events we want to recieve with the OWC
                OrbitWebClient.LoadPublicationEvents += LoadPublication;
                OrbitWebClient.GetPanorama().OpenPanoramaViewerEvents += OpenPanoramaViewer;
                OrbitWebClient.GetPanorama().ClosePanoramaViewerEvents += ClosePanoramaViewer;
                OrbitWebClient.GetPanorama().ChangePanoramaViewerPhotoEvents += ChangePanoramaViewerPhoto;
                OrbitWebClient.GetPanorama().ChangePanoramaViewerStateEvents += ChangePanoramaViewerState;
                OrbitWebClient.GetPanorama().MeasureStartEvents += MeasureStartEvent;
                OrbitWebClient.GetPanorama().MeasureStopEvents += MeasureStopEvent;
                OrbitWebClient.GetPanorama().MeasureUpdateEvents += MeasureUpdateEvent;
                OrbitWebClient.GetPanorama().MeasureCompleteEvents += MeasureCompleteEvent;
                OrbitWebClient.GetPanorama().MeasureClearEvents += MeasureClearEvent;
                OrbitWebClient.GetPanorama().UpdatePanoramaViewerSnapshotEvents += UpdatePanoramaViewerSnapshot;
                OrbitWebClient.GetPanorama().AddPanoramaViewerEvents += AddPanoramaViewer;
        
                OrbitWebClient.SetDeveloperId("YOUR_DEVELOPER_ID");
                OrbitWebClient.SetProductId("YOUR_PRODUCT_ID");
                OrbitWebClient.CheckLicenseEvents += OrbitWebClient_CheckLicenseEvents;
                OrbitWebClient.CheckConnectionEvents += OrbitWebClient_CheckConnectionEvents;
                // The outcome comes back asynchronously through CheckLicenseEvents.
                OrbitWebClient.CheckLicense();
        
                Logger.Debug("Orbit Client Ready");
            }
            catch (Exception ex)
            {
                Logger.Error("ProcessOrbitReady", ex);
            }
            Logger.Info("PanoWindow ProcessOrbitReady End");
        }

        /// <summary>
        /// Does nothing but log unless orbitReady is true. SetServer and SetCredentials must come
        /// before CheckConnection, whose result arrives in OrbitWebClient_CheckConnectionEvents. An
        /// exception thrown by these calls shows the initialization error box.
        /// </summary>
        public void InitViewer(string configServerUrl, string configUsername, string configPassword)
        {
            Logger.Info("PanoWindow InitViewer Begin");
            if (orbitReady)
            {
                try
                {
                    OrbitWebClient.SetServer(configServerUrl);
                    OrbitWebClient.SetCredentials(configUsername, configPassword);
                    OrbitWebClient.CheckConnection();
                }
                catch (Exception ex)
                {
                    Logger.Error("InitViewer", ex);
                    MessageBox.Show(ArcGISCommon.ArcMapWindow, "ERROR " + ErrorCodes.INITIALIZATION_ERROR + ": Could not initialize Orbit component.", "Orbit Mobile Mapping", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else
            {
                Logger.Debug("Orbit Viewer not initialized");
            }
            Logger.Info("PanoWindow InitViewer End");
        }

        /// <summary>
        /// A revoked licence is only logged, and orbitReady stays false. A result that is neither
        /// revoked nor granted changes nothing.
        /// </summary>
        private void OrbitWebClient_CheckLicenseEvents(OrbitWebClient orbitWebClient, CheckLicenseEvent e)
        {
            Logger.Info("PanoWindow OrbitWebClient_CheckLicenseEvents Begin");
            if (e.IsRevoked())
            {
                Logger.Info("License revoked!");
            }
            else if (e.IsGranted())
            {
                ArcGISCommon.QuaderexActivated = true;
                // The viewer settings and CRS are applied before orbitReady is set, so the login
                // on the next tick runs against a configured viewer.
                OrbitWebClient.SetSetting("ApplyStartupParametersOnLoad", "false");
                OrbitWebClient.SetSetting("MapVisible", "false");            
        
                // A map without a spatial reference sends "0".
                OrbitWebClient.SetCRS(PanoCRS.ToString());
                orbitReady = true;
                // The next tick logs in with the stored settings.
                this.timer1.Enabled = true;
            }
            Logger.Info("PanoWindow OrbitWebClient_CheckLicenseEvents End");
        }

        private void OrbitWebClient_CheckConnectionEvents(OrbitWebClient orbitWebClient, CheckConnectionEvent e)
        {
            Logger.Info("PanoWindow OrbitWebClient_CheckConnectionEvents Begin");
            // On success the CRS is sent again and the stored publication is loaded. An empty or
            // missing publication setting stops here, and no LoadPublication event follows. On
            // failure the fault text is shown and the reboot flag is raised for LoadPublication to
            // act on. A result that is neither success nor failure does nothing.
            if (e.IsSuccess())
            {
                OrbitWebClient.SetCRS(PanoCRS.ToString());
                string configPublication = Config.GetConfigKey("publication");
                Options loadOptions = new Options();
                if (!string.IsNullOrEmpty(configPublication))
                {
                    OrbitWebClient.LoadPublication(configPublication, loadOptions);
                }
            }
            else
                if (e.IsFailure())
                {
                    MessageBox.Show(ArcGISCommon.ArcMapWindow, "Server connection error: " + e.GetFault().FaultString + ".", "Orbit Mobile Mapping", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    BririTix.sessionVariable.setReboot(true);
                }
            Logger.Info("PanoWindow OrbitWebClient_CheckConnectionEvents End");
        }

        private void LoadPublication(OrbitWebClient owc, LoadPublicationEvent e)
        {
            Logger.Info("PanoWindow LoadPublication Begin");
            // On success the FOV and photo-position styles are reset, the overlay list is cleared,
            // orbitReady is set and the viewer's login configuration is copied into the settings;
            // a failure only clears publicationLoaded and warns.
            if (e.IsSuccess())
            {
                Logger.Debug("Got a LoadPublication success event");
                publicationLoaded = true;
                Config.GetFovColor("default", null, null);
                if (ArcGISCommon.FOVs != null)
                {
                    ArcGISCommon.FOVs.ClearStyles();
                }
                if (ArcGISCommon.PhotoPositions != null)
                {
                    // The positions layer is removed before ShowPhotoPositions, so it is rebuilt
                    // with the cleared styles.
                    ArcGISCommon.PhotoPositions.ClearStyles();
                    ArcGISCommon.RemovePositionsLayer();
                    ArcGISCommon.ShowPhotoPositions();
                }
                if (ArcGISCommon.Measurements != null)
                {
                    ArcGISCommon.ShowMeasurements();
                }
                // Emptying the overlay list means ChangePanoramaViewerPhoto re-overlays nothing
                // until layers are added again.
                ArcGISCommon.dicPanoLayers.Clear();
                orbitReady = true;
                // add to config file
                if (OrbitWebClient != null)
                {
                    // Each element named URL, Username, Password or PublicationName has its text
                    // stored. The URL overwrites both serverURL and serverList with that single
                    // value, and the password is written through the encrypted setter.
                    string loginConfiguration = OrbitWebClient.GetLoginConfiguration();
                    using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(new System.IO.StringReader(loginConfiguration)))
                    {
                        // MoveToContent positions the reader on the root element, and the loop's
                        // first Read steps past it, so the root's own name is never matched.
                        reader.MoveToContent();
                        while (reader.Read())
                        {
                            if (reader.Name.Equals("URL"))
                            {
                                string url = reader.ReadString();
                                Config.SetConfigKey("serverURL", url);
                                Config.SetConfigKey("serverList", url);
                            }
                            if (reader.Name.Equals("Username"))
                            {
                                Config.SetConfigKey("username", reader.ReadString());
                            }
                            if (reader.Name.Equals("Password"))
                            {
                                Config.SetEncryptedConfigKey("password", reader.ReadString());
                            }
                            if (reader.Name.Equals("PublicationName"))
                            {
                                Config.SetConfigKey("publication", reader.ReadString());
                            }
                        }
                    }
                }
                // ask for a restart if needed
                if (BririTix.sessionVariable.getReboot())
                {
                    DialogResult dr = MessageBox.Show("Arcmap Needs to be restarted in order to register the Orbit Mobile Mapping plugin.", "Shut down Arcmap", MessageBoxButtons.YesNo);
                    if (dr == DialogResult.Yes)
                    {
                        BririTix.sessionVariable.setReboot(false);
                        ESRI.ArcGIS.Framework.IApplication app = ArcMap.Application;
                        app.Shutdown();
                    }
                    else if (dr == DialogResult.No)
                    {
                        System.Windows.Forms.MessageBox.Show("Some functionalities of the Orbit Mobile Mapping plugin will not work until Arcmap is restarted!");
                    }
                    OrbitWebClient.InitializeOrbit(this);
                }              
            }
            else
            {
                publicationLoaded = false;
                Logger.Debug("Got a LoadPublication failure event");
                MessageBox.Show(ArcGISCommon.ArcMapWindow, "The publication you want to load does not exist. Please select another one in the configuration window.", "Orbit Mobile Mapping", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            Logger.Info("PanoWindow LoadPublication End");
        }

        private void OpenPanoramaViewer(OrbitWebClient owc, OpenPanoramaViewerEvent e)
        {
            Logger.Info("PanoWindow Got a OpenPanoramaViewer event on '" + e.GetViewerId() + "' viewer");
            // Viewer "1" never triggers an FOV redraw here; any other id does.
            if (!e.GetViewerId().Equals("1"))
            {
                ArcGISCommon.ShowFOVs();
            }
        }

        /// <summary>
        /// NewPanoWindow is set before the tool lookup, so it stays set even when the tool is
        /// missing and the method returns early. When the tool is found, it becomes the current
        /// tool and the status bar asks for a map click; any exception is shown in a message box.
        /// </summary>
        private void AddPanoramaViewer(OrbitWebClient orbitWebClient, AddPanoramaViewerEvent e)
        {          
            ArcGISCommon.NewPanoWindow = true;
            try
            {
                ESRI.ArcGIS.esriSystem.UID tool = new ESRI.ArcGIS.esriSystem.UIDClass();
                tool.Value = ThisAddIn.IDs.OpenPanoWindowTool;
                ESRI.ArcGIS.Framework.IDocument pDocEx = ArcMap.Document as ESRI.ArcGIS.Framework.IDocument;
                ESRI.ArcGIS.Framework.ICommandItem pcommand = pDocEx.CommandBars.Find(tool, false, false);
                if (pcommand == null)
                {
                    return;
                }
                ArcMap.Application.CurrentTool = pcommand;
                ArcMap.Application.StatusBar.Message[0] = "Click on map to open new panorama...";
            }
            catch (Exception ce)
            {
                System.Windows.Forms.MessageBox.Show(ce.Message);
            }
        }

        private void ClosePanoramaViewer(OrbitWebClient owc, ClosePanoramaViewerEvent e)
        {
            Logger.Info("PanoWindow Got a ClosePanoramaViewer event on '" + e.GetViewerId() + "' viewer");
            // remove FOV and RP
            ArcGISCommon.RemoveFOV(Convert.ToInt32(e.GetViewerId()));
            ArcGISCommon.ShowFOVs();
        }

        private void ChangePanoramaViewerPhoto(OrbitWebClient owc, ChangePanoramaViewerPhotoEvent e)
        {
            Logger.Info("PanoWindow ChangePanoramaViewerPhoto Begin");
            if (Logger.isDebugEnabled)
            {
                Logger.Debug("ViewerId = '" + e.GetViewerId() + "'");
                Logger.Debug("PanoramaPhoto '" + e.GetPanoramaPhoto() + "'");
            }

            // Both coordinates must be set; a half-set pair is ignored and left as it is.
            if (clickX != double.NegativeInfinity && clickY != double.NegativeInfinity)
            {
                string viewerId = e.GetViewerId();
                PanoramaPhoto photo = owc.GetPanorama().GetViewer(viewerId).GetPhoto();
                Config.GetFovColor("cone", photo, "");
                if (photo == null)
                {
                    return;
                }
                // Determine direction

                // Photo center
                double x = photo.Location.x;
                double y = photo.Location.y;

                double distY = clickY - y;
                double distX = clickX - x;
                // Converts the mathematical angle, measured counter-clockwise from the x axis,
                // into one measured clockwise from the y axis. With the photo at (100,100), a
                // click at (110,110) gives atan2(10,10) = 45, so the pan is 45. A click at
                // (110,100) gives 90, one at (100,90) gives 180, and one at (90,100) gives -90.
                double cdir = 90.0 - ((Math.Atan2(distY, distX) * 180.0) / Math.PI);

                owc.GetPanorama().GetViewer(viewerId).SetPan(cdir);


                // The reset makes only the first photo change after a click turn the view; later
                // photo changes keep the viewer's own pan.
                clickX = double.NegativeInfinity;
                clickY = double.NegativeInfinity;
            }

            ArcGISCommon.ShowFOVs();

            #region overlay panorama
            // Keys are copied to an array first, so the loop walks a fixed list even if the
            // dictionary changes inside it. Each overlay is removed from the viewer by its stored
            // name and re-added by the layer name.
            if(ArcGISCommon.dicPanoLayers.Count > 0)
            {
                ILayer[] keys = new ILayer[ArcGISCommon.dicPanoLayers.Keys.Count];
                ArcGISCommon.dicPanoLayers.Keys.CopyTo(keys, 0);
                foreach(ILayer key in keys)
                {
                    OrbitWebClient.RemoveLayer(ArcGISCommon.dicPanoLayers[key].Name);
                    AddLayer2PanoUI.OverlayPanorama(key.Name);
                }
            }
            #endregion
            Logger.Info("PanoWindow ChangePanoramaViewerPhoto End");
            try
            {
                // Any exception from the layer check is swallowed, and the previous session value
                // is kept.
                BririTix.sessionVariable.setAddLayer2Pano(checkForFeaturelayer());
            }
            catch (Exception)
            {
            }
        }

        private void ChangePanoramaViewerState(OrbitWebClient owc, ChangePanoramaViewerStateEvent e)
        {
            Logger.Info("PanoWindow ChangePanoramaViewerState Begin");
            // A different focus map re-registers ArcGISCommon's map events and becomes the new
            // oldMAP.
            if (!ArcGISCommon.GetMapFromArcMap(ArcMap.Application).Equals(oldMAP))
            {
                Logger.Debug("New map detected!");
                oldMAP = ArcGISCommon.GetMapFromArcMap(ArcMap.Application);
                ArcGISCommon.UpdateEvents();   
            }
            // Returns before the debug log and the FOV redraw when the viewer shows no photo.
            if (OrbitWebClient.GetPanorama().GetViewer(e.GetViewerId()).GetPhoto() == null)
            {
                Logger.Debug("Viewer has no photo loaded");
                return;
            }

            if (Logger.isDebugEnabled)
            {
                Logger.Debug("ViewerId = '" + e.GetViewerId() + "'");
                Logger.Debug("Angles = " + e.GetPan() + "; " + e.GetTilt() + "; " + e.GetFOV());
            }
            ArcGISCommon.ShowFOVs();
            
            Logger.Info("PanoWindow ChangePanoramaViewerState End");
        }

        private void UpdatePanoramaViewerSnapshot(OrbitWebClient orbitWebClient, UpdatePanoramaViewerSnapshotEvent e)
        {
            // The snapshot arrives as Base64 text; malformed text makes FromBase64String throw a
            // FormatException before anything reaches the clipboard.
            byte[] imageBytes = Convert.FromBase64String(orbitWebClient.GetPanorama().GetViewer(e.GetViewerId()).GetSnapshot());
            using (MemoryStream ms = new MemoryStream(imageBytes))
            {
                System.Drawing.Image snapshotImage = System.Drawing.Image.FromStream(ms);
                Clipboard.SetImage(snapshotImage);
            }
            MessageBox.Show(ArcGISCommon.ArcMapWindow, "Snapshot copied to clipboard.", "Orbit Mobile Mapping", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Start and stop events are only logged.
        /// </summary>
        private static void MeasureStartEvent(OrbitWebClient owc, MeasureStartEvent e)
        {
            Logger.Info("Got a MeasureStartEvent event, mode = '" + e.GetMode() + "'");
        }

        private static void MeasureStopEvent(OrbitWebClient owc, MeasureStopEvent e)
        {
            Logger.Info("Got a MeasureStopEvent event, mode = '" + e.GetMode() + "'");
        }

        /// <summary>
        /// Update and complete both log the properties, show the measurements and push the latest
        /// properties into the measurements object when it exists.
        /// </summary>
        private static void MeasureUpdateEvent(OrbitWebClient owc, MeasureUpdateEvent e)
        {
            Logger.Info("Got a MeasureUpdateEvent event, mode = '" + e.GetMode() + "'");
            PrintMeasureProperties(e.GetProperties());
            ArcGISCommon.ShowMeasurements();
            if (ArcGISCommon.Measurements != null)
            {
                ArcGISCommon.Measurements.SetMeasurement(e.GetProperties());
            }
        }

        private static void MeasureCompleteEvent(OrbitWebClient owc, MeasureCompleteEvent e)
        {
            Logger.Info("Got a MeasureCompleteEvent event, mode = '" + e.GetMode() + "'");
            PrintMeasureProperties(e.GetProperties());
            ArcGISCommon.ShowMeasurements();
            if (ArcGISCommon.Measurements != null)
            {
                ArcGISCommon.Measurements.SetMeasurement(e.GetProperties());
            }
            // Only sets the flag to true; MeasureClearEvent is the only handler here that sets it
            // back to false.
            if (checkTypeMeasure())
            {
                BririTix.sessionVariable.setmeasureToLayer(true);
            }
        }

        /// <summary>
        /// Walks every layer of the focus map that matches the UID filter, including layers inside
        /// groups, without stopping early. The result is true when any feature layer's shape type
        /// matches the session's measure type: "polygon", "point" or "polyline". Any other measure
        /// type, or a map with no such layers, gives false.
        /// </summary>
        private static bool checkTypeMeasure()
        {
            bool typeOfShp = false;
            IMxDocument pDoc = (IMxDocument)ArcMap.Application.Document;
            IMap pMap = pDoc.FocusMap;
            UID pUID = new UIDClass();
            pUID.Value = "{40A9E885-5533-11d0-98BE-00805F7CED21}";
            IEnumLayer pLayers = pMap.get_Layers(pUID, true);
            pLayers.Reset();
            ILayer pLayer = pLayers.Next();

            while (pLayer != null)
            {
                if (pLayer is IFeatureLayer)
                {
                    IFeatureClass pFeatureClass = ((IFeatureLayer)pLayer).FeatureClass;
                    if (pFeatureClass.ShapeType == esriGeometryType.esriGeometryPolygon && BririTix.sessionVariable.getMeasureType().Equals("polygon")){
                        typeOfShp = true;
                    }
                    if (pFeatureClass.ShapeType == esriGeometryType.esriGeometryPoint && BririTix.sessionVariable.getMeasureType().Equals("point"))
                    {
                        typeOfShp = true;
                    }
                    if (pFeatureClass.ShapeType == esriGeometryType.esriGeometryPolyline && BririTix.sessionVariable.getMeasureType().Equals("polyline"))
                    {
                        typeOfShp = true;
                    }
                }
                pLayer = pLayers.Next();
            }
            return typeOfShp;
        }

        /// <summary>
        /// Uses the same layer walk as checkTypeMeasure and returns true when at least one feature
        /// layer exists; an empty map gives false.
        /// </summary>
        private static bool checkForFeaturelayer()
        {
            bool typeOfShp = false;
            IMxDocument pDoc = (IMxDocument)ArcMap.Application.Document;
            IMap pMap = pDoc.FocusMap;
            UID pUID = new UIDClass();
            pUID.Value = "{40A9E885-5533-11d0-98BE-00805F7CED21}";
            IEnumLayer pLayers = pMap.get_Layers(pUID, true);
            pLayers.Reset();
            ILayer pLayer = pLayers.Next();

            while (pLayer != null)
            {
                if (pLayer is IFeatureLayer)
                {
                    typeOfShp = true;
                }
                pLayer = pLayers.Next();
            }
            return typeOfShp;

        }

        /// <summary>
        /// Clearing removes the measurements layer and resets the measureToLayer flag set by
        /// MeasureCompleteEvent.
        /// </summary>
        private static void MeasureClearEvent(OrbitWebClient owc, MeasureClearEvent e)
        {
            Logger.Info("Got a MeasureClearEvent event, mode = '" + e.GetMode() + "'");
            ArcGISCommon.RemoveMeasurementsLayer();
            BririTix.sessionVariable.setmeasureToLayer(false);
        }

        /// <summary>
        /// Negative values are treated as absent. An ErrorZ of -1 is skipped, while an ErrorZ of 0
        /// is logged.
        /// </summary>
        private static void PrintMeasureProperties(MeasureProperties properties)
        {
            // Output for debugging
            if (!Logger.isDebugEnabled)
            {
                return;
            }
            if (properties.GetCoordinate() != null)
            {
                Logger.Debug("  > Coordinate = " + properties.GetCoordinate());
            }
            List<Coordinate> coordinates = properties.GetCoordinates();
            if (coordinates != null)
            {
                foreach (Coordinate c in coordinates)
                {
                    Logger.Debug("  > Coordinates = " + c);
                }
            }
            if (properties.GetErrorXYZ() >= 0)
            {
                Logger.Debug("  > ErrorXYZ = " + properties.GetErrorXYZ());
            }
            if (properties.GetErrorXY() >= 0)
            {
                Logger.Debug("  > ErrorXY = " + properties.GetErrorXY());
            }
            if (properties.GetErrorZ() >= 0)
            {
                Logger.Debug("  > ErrorZ = " + properties.GetErrorZ());
            }
            if (properties.GetLengthXY() >= 0)
            {
                Logger.Debug("  > LengthXY = " + properties.GetLengthXY());
            }
            if (properties.GetLengthXYZ() >= 0)
            {
                Logger.Debug("  > LengthXYZ = " + properties.GetLengthXYZ());
            }
            if (properties.GetHeight() >= 0)
            {
                Logger.Debug("  > Height = " + properties.GetHeight());
            }
            if (properties.GetAreaXY() >= 0)
            {
                Logger.Debug("  > AreaXY = " + properties.GetAreaXY());
            }
            if (properties.GetAreaXYZ() >= 0)
            {
                Logger.Debug("  > AreaXYZ = " + properties.GetAreaXYZ());
            }
        }
        /// <summary>
        /// Implementation class of the dockable window add-in. It is responsible for 
        /// creating and disposing the user interface class of the dockable window.
        /// </summary>
        public class AddinImpl : ESRI.ArcGIS.Desktop.AddIns.DockableWindow
        {
            /// <summary>
            /// Created in OnCreateChild and disposed together with the add-in.
            /// </summary>
            private PanoWindow m_windowUI;

            public AddinImpl()
            {
            }

            /// <summary>
            /// Reading Handle creates the native window that the framework docks. The viewer itself
            /// waits for the first visible tick.
            /// </summary>
            protected override IntPtr OnCreateChild()
            {
                m_windowUI = new PanoWindow(this.Hook);
                return m_windowUI.Handle;
            }

            protected override void Dispose(bool disposing)
            {
                // The shared reference is cleared before disposal, so ArcGISCommon never points at
                // a disposed control; the next window registers itself on its first visible tick.
                if (m_windowUI != null)
                {
                    ArcGISCommon.QuaderexPanoControl = null;
                    m_windowUI.Dispose(disposing);
                }
                base.Dispose(disposing);
            }
        }
    }
}
