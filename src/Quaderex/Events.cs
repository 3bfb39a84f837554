namespace Quaderex
{
    /// <summary>
    /// Add panorama viewer event handler.
    /// </summary>
    public delegate void AddPanoramaViewerEventHandler(OrbitWebClient orbitWebClient, AddPanoramaViewerEvent e);

    /// <summary>
    /// Change oblique focus coordinate event handler.
    /// </summary>
    public delegate void ChangeObliqueFocusCoordinateEventHandler(OrbitWebClient orbitWebClient, ChangeObliqueFocusCoordinateEvent e);

    /// <summary>
    /// Change oblique viewer photo event handler.
    /// </summary>
    public delegate void ChangeObliqueViewerPhotoEventHandler(OrbitWebClient orbitWebClient, ChangeObliqueViewerPhotoEvent e);

    /// <summary>
    /// Change panorama project label use event handler.
    /// </summary>
    public delegate void ChangePanoramaProjectLabelUseEventHandler(OrbitWebClient orbitWebClient, ChangePanoramaProjectLabelUseEvent e);

    /// <summary>
    /// Change panorama viewer photo event handler.
    /// </summary>
    public delegate void ChangePanoramaViewerPhotoEventHandler(OrbitWebClient orbitWebClient, ChangePanoramaViewerPhotoEvent e);

    /// <summary>
    /// Change panorama viewer state event handler.
    /// </summary>
    public delegate void ChangePanoramaViewerStateEventHandler(OrbitWebClient orbitWebClient, ChangePanoramaViewerStateEvent e);

    /// <summary>
    /// Check connection event handler.
    /// </summary>
    public delegate void CheckConnectionEventHandler(OrbitWebClient orbitWebClient, CheckConnectionEvent e);

    /// <summary>
    /// Check license event handler.
    /// </summary>
    public delegate void CheckLicenseEventHandler(OrbitWebClient orbitWebClient, CheckLicenseEvent e);

    /// <summary>
    /// Close panorama viewer event handler.
    /// </summary>
    public delegate void ClosePanoramaViewerEventHandler(OrbitWebClient orbitWebClient, ClosePanoramaViewerEvent e);

    /// <summary>
    /// Close publication event handler.
    /// </summary>
    public delegate void ClosePublicationEventHandler(OrbitWebClient orbitWebClient, ClosePublicationEvent e);

    /// <summary>
    /// Load publication event handler.
    /// </summary>
    public delegate void LoadPublicationEventHandler(OrbitWebClient orbitWebClient, LoadPublicationEvent e);

    /// <summary>
    /// Load publication list event handler.
    /// </summary>
    public delegate void LoadPublicationListEventHandler(OrbitWebClient orbitWebClient, LoadPublicationListEvent e);

    /// <summary>
    /// Login configuration changed event handler.
    /// </summary>
    public delegate void LoginConfigurationChangedEventHandler(OrbitWebClient orbitWebClient, LoginConfigurationChangedEvent e);

    /// <summary>
    /// Measure clear event handler.
    /// </summary>
    public delegate void MeasureClearEventHandler(OrbitWebClient orbitWebClient, MeasureClearEvent e);

    /// <summary>
    /// Measure complete event handler.
    /// </summary>
    public delegate void MeasureCompleteEventHandler(OrbitWebClient orbitWebClient, MeasureCompleteEvent e);

    /// <summary>
    /// Measure start event handler.
    /// </summary>
    public delegate void MeasureStartEventHandler(OrbitWebClient orbitWebClient, MeasureStartEvent e);

    /// <summary>
    /// Measure stop event handler.
    /// </summary>
    public delegate void MeasureStopEventHandler(OrbitWebClient orbitWebClient, MeasureStopEvent e);

    /// <summary>
    /// Measure update event handler.
    /// </summary>
    public delegate void MeasureUpdateEventHandler(OrbitWebClient orbitWebClient, MeasureUpdateEvent e);

    /// <summary>
    /// Open panorama viewer event handler.
    /// </summary>
    public delegate void OpenPanoramaViewerEventHandler(OrbitWebClient orbitWebClient, OpenPanoramaViewerEvent e);

    /// <summary>
    /// Define an interface of for handling the OnReady event.
    /// </summary>
    public interface OrbitWebClientContainer
    {
        /// <summary>
        /// Called when the instance of OrbitWebClient is ready.
        /// </summary>
        /// <param name="orbit">Current OrbitWebClient instance.</param>
        void ProcessOrbitReady(OrbitWebClient orbit);
    }

    /// <summary>
    /// Search coverage event handler.
    /// </summary>
    public delegate void SearchCoveragesEventHandler(OrbitWebClient orbitWebClient, SearchCoveragesEvent e);

    /// <summary>
    /// Search photo positions event handler.
    /// </summary>
    public delegate void SearchPhotoPositionsEventHandler(OrbitWebClient orbitWebClient, SearchPhotoPositionsEvent e);

    /// <summary>
    /// Selected object changed event handler.
    /// </summary>
    public delegate void SelectedObjectChangedEventHandler(OrbitWebClient orbitWebClient, SelectedObjectChangedEvent e);

    /// <summary>
    /// Update oblique viewer snapshot event handler.
    /// </summary>
    public delegate void UpdateObliqueViewerSnapshotEventHandler(OrbitWebClient orbitWebClient, UpdateObliqueViewerSnapshotEvent e);

    /// <summary>
    /// Update panorama viewer snapshot event handler.
    /// </summary>
    public delegate void UpdatePanoramaViewerSnapshotEventHandler(OrbitWebClient orbitWebClient, UpdatePanoramaViewerSnapshotEvent e);
}
