/*
 * Static add-in metadata and control id strings, plus ArcMap, a static accessor for the host
 * application and its document. Application is resolved lazily through AddInStartupObject.GetHook
 * for IMxApplication and cached. Document, ThisApplication and DockableWindowManager are derived
 * from it by casts. Events stores the document's event interface in a static field each time it is
 * read.
 */
using System;
using ESRI.ArcGIS.Desktop.AddIns;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Framework;

namespace Quaderex
{

    internal class ThisAddIn
    {
        internal static string Name
        {
            get
            {
                return "Quaderex for ArcGIS";
            }
        }

        internal static string AddInID
        {
            get
            {
                // A fixed GUID string in braces that identifies this add-in.
                return "{734fd3a1-cb16-4a2f-980b-73149aa08ffe}";
            }
        }
        internal static string Company
        {
            get
            {
                return "Quaderex GeoSpatial Technologies";
            }
        }
        internal static string Version
        {
            get
            {
                return "11.2";
            }
        }
        internal static string Description
        {
            get
            {
                return "This is an ArcMap AddIn to implement an Quaderex Mobile Mapping component with integrated functionalities to interact between this component and ArcMap datasets.";
            }
        }
        internal static string Author
        {
            get
            {
                return "Quaderex GeoSpatial Technologies";
            }
        }
        internal static string Date
        {
            get
            {
                return "03/02/2016";
            }
        }

        /// <summary>
        /// Each id is the company name with underscores, then "Quaderex", then the control name,
        /// e.g. "..._Quaderex_HelpBtn".
        /// </summary>
        internal class IDs
        {
            internal static string LoginBtn
            {
                get
                {
                    return "Quaderex_GeoSpatial_Technologies_Quaderex_LoginBtn";
                }
            }
            internal static string OpenPanoWindowTool
            {
                get
                {
                    return "Quaderex_GeoSpatial_Technologies_Quaderex_OpenPanoWindowTool";
                }
            }
            internal static string PhotoPositionsForMapExtentBtn
            {
                get
                {
                    return "Quaderex_GeoSpatial_Technologies_Quaderex_PhotoPositionsForMapExtentBtn";
                }
            }
            internal static string AddLayer2PanoBtn
            {
                get
                {
                    return "Quaderex_GeoSpatial_Technologies_Quaderex_AddLayer2PanoBtn";
                }
            }
            internal static string Measure2LayerBtn
            {
                get
                {
                    return "Quaderex_GeoSpatial_Technologies_Quaderex_Measure2LayerBtn";
                }
            }
            internal static string HelpBtn
            {
                get
                {
                    return "Quaderex_GeoSpatial_Technologies_Quaderex_HelpBtn";
                }
            }
            internal static string PanoWindow
            {
                get
                {
                    return "Quaderex_GeoSpatial_Technologies_Quaderex_PanoWindow";
                }
            }
        }
    }

    internal static class ArcMap
    {
        private static ESRI.ArcGIS.ArcMapUI.IDocumentEvents_Event s_docEvent;

        /// <summary>
        /// The value is cached only once it is non-null. Before the hook is registered this returns
        /// null and the lookup is retried on the next read. s_app is never cleared, so a cached
        /// value outlives Shutdown.
        /// </summary>
        public static IApplication Application
        {
            get
            {
                if (s_app == null)
                    s_app = Quaderex.Internal.AddInStartupObject.GetHook<ESRI.ArcGIS.ArcMapUI.IMxApplication>() as IApplication;
                return s_app;
            }
        }
        /// <summary>
        /// Returns null when there is no application or its document is not an IMxDocument.
        /// </summary>
        public static IMxDocument Document
        {
            get
            {
                if (Application != null)
                    return Application.Document as IMxDocument;
                else
                    return null;
            }
        }
        /// <summary>
        /// Uses an "as" cast, so the result is null when the application does not implement
        /// IMxApplication.
        /// </summary>
        public static IMxApplication ThisApplication
        {
            get
            {
                return Application as IMxApplication;
            }
        }
        /// <summary>
        /// The application object itself is cast to the window manager interface; the result is
        /// null if the cast fails.
        /// </summary>
        public static IDockableWindowManager DockableWindowManager
        {
            get
            {
                return Application as IDockableWindowManager;
            }
        }
        /// <summary>
        /// Storing the cast in a static field keeps a reference to the event interface for as long
        /// as the class is loaded, not just for the caller's scope.
        /// </summary>
        public static IDocumentEvents_Event Events
        {
            get
            {
                s_docEvent = Document as IDocumentEvents_Event;
                return s_docEvent;
            }
        }

        /// <summary>
        /// Declared after its users; static field initializers run before any static member is
        /// accessed, so it starts out null.
        /// </summary>
        private static IApplication s_app = null;


    }

}
