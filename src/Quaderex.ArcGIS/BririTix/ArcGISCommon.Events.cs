/*
 * Hooks static handlers onto the focus map's active-view events and onto the editor extension's
 * stop-editing event. Each delegate is kept in a static field. A non-null field is what guards
 * each setup method, so repeated calls do not subscribe twice.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Editor;

namespace BririTix
{
    partial class ArcGISCommon
    {
        /// <summary>
        /// Hooks the application and attaches the view handlers to the focus map's active view.
        /// Handlers already attached stay as they are; RemoveActiveViewEvents detaches them.
        /// </summary>
        internal static void SetupActiveViewEvents()
        {
            // The hook helper is rebuilt on every call, even when the guard below then returns
            // early.
            m_hookHelper = new HookHelperClass();
            m_hookHelper.Hook = Quaderex.ArcMap.Application;
            IMap focusMap = GetMapFromArcMap(Quaderex.ArcMap.Application);
            // All five handler fields are set together, so the view-refreshed field alone marks
            // the whole set as attached. With no focus map nothing is attached, and a later call
            // tries again.
            if (focusMap == null || m_ActiveViewEventsViewRefreshed != null) { return; }

            activeViewEvents = focusMap as IActiveViewEvents_Event;

            m_ActiveViewEventsViewRefreshed = new IActiveViewEvents_ViewRefreshedEventHandler(OnActiveViewEventsViewRefreshed);
            activeViewEvents.ViewRefreshed += m_ActiveViewEventsViewRefreshed;

            m_AfterDrawEvent = new IActiveViewEvents_AfterDrawEventHandler(OnAfterDraw);
            activeViewEvents.AfterDraw += m_AfterDrawEvent;

            m_ActiveViewEventsItemDeleted = new IActiveViewEvents_ItemDeletedEventHandler(OnActiveViewEventsItemDeleted);
            activeViewEvents.ItemDeleted += m_ActiveViewEventsItemDeleted;

            m_ContentsChangedEventHandler = new IActiveViewEvents_ContentsChangedEventHandler(OnContentsChangedEventHandler);
            activeViewEvents.ContentsChanged += m_ContentsChangedEventHandler;

            m_SpatialReferenceChangedEventHandler = new IActiveViewEvents_SpatialReferenceChangedEventHandler(activeViewEvents_SpatialReferenceChanged);
            activeViewEvents.SpatialReferenceChanged += m_SpatialReferenceChangedEventHandler;
        }

        /// <summary>
        /// Resends the overlaid layers when edits are saved; UnwireEditEvents is the counterpart.
        /// </summary>
        internal static void WireEditEvents()
        {
            // m_editEvents doubles as the wired flag: once it is set, later calls return without
            // adding a second stop-editing handler.
            if (m_editEvents != null) { return; }

            m_editEvents = Quaderex.ArcMap.Application.FindExtensionByName("ESRI Object Editor") as IEditEvents_Event;
            m_OnStopEditingEventHandler = new IEditEvents_OnStopEditingEventHandler(m_editEvents_OnStopEditing);
            m_editEvents.OnStopEditing += m_OnStopEditingEventHandler;
        }
    }
}
