// Stand-in for the ArcMap application framework: the application object that ArcMap hands to an
// add-in as its hook, its document with the focus map, dockable windows, command bars and items,
// the status bar, the editor, the hook helper and the document events. ArcMap itself (the window,
// the toolbar, the map area) is the host stand-in in stubs/ArcMapHost.
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Framework
{
    public interface ICommandItem
    {
        string Name { get; }
    }

    /// <summary>A command or tool on a command bar, found by its add-in id.</summary>
    public class CommandItemClass : ICommandItem
    {
        public string Name { get; set; }
        public object Command { get; set; }
    }

    public interface ICommandBars
    {
        ICommandItem Find(object identifier, bool noRecurse, bool noCreate);
    }

    public class CommandBarsClass : ICommandBars
    {
        public readonly List<CommandItemClass> Items = new List<CommandItemClass>();

        public ICommandItem Find(object identifier, bool noRecurse, bool noCreate)
        {
            string id = identifier is UID ? (string)((UID)identifier).Value : (string)identifier;
            return Items.Find(item => item.Name == id);
        }
    }

    public interface IDocument
    {
        ICommandBars CommandBars { get; }
    }

    public interface IStatusBar
    {
        string[] Message { get; }
    }

    public class StatusBarClass : IStatusBar
    {
        public string[] Message { get; } = new string[1];
    }

    public interface IDockableWindow
    {
        bool IsVisible();
        void Show(bool show);
    }

    /// <summary>A dockable window: the control that its add-in class created, shown or hidden.</summary>
    public class DockableWindowClass : IDockableWindow
    {
        public System.Windows.Forms.Control Control { get; set; }
        public bool IsVisible() { return Control.Visible; }
        public void Show(bool show) { Control.Visible = show; }
    }

    public interface IDockableWindowManager
    {
        IDockableWindow GetDockableWindow(UID id);
    }

    public interface IApplication
    {
        IDocument Document { get; }
        int hWnd { get; }
        ICommandItem CurrentTool { get; set; }
        IStatusBar StatusBar { get; }
        object FindExtensionByName(string extensionName);
        void Shutdown();
    }
}

namespace ESRI.ArcGIS.ArcMapUI
{
    using ESRI.ArcGIS.Framework;

    public interface IMxDocument
    {
        IActiveView ActiveView { get; }
        IMap FocusMap { get; }
    }

    public interface IMxApplication { }

    public delegate void IDocumentEvents_NewDocumentEventHandler();
    public delegate void IDocumentEvents_OpenDocumentEventHandler();

    public interface IDocumentEvents_Event
    {
        event IDocumentEvents_NewDocumentEventHandler NewDocument;
        event IDocumentEvents_OpenDocumentEventHandler OpenDocument;
    }

    /// <summary>The map document: one map in data view and the command bars.</summary>
    public class MxDocumentClass : IMxDocument, IDocument, IDocumentEvents_Event
    {
        public event IDocumentEvents_NewDocumentEventHandler NewDocument;
        public event IDocumentEvents_OpenDocumentEventHandler OpenDocument;

        public IMap FocusMap { get; set; } = new MapClass();
        public IActiveView ActiveView { get { return (IActiveView)FocusMap; } }
        public ICommandBars CommandBars { get; } = new CommandBarsClass();

        /// <summary>Puts the map in place and tells the listeners that a document was opened.</summary>
        public void Open(IMap map)
        {
            FocusMap = map;
            if (OpenDocument != null)
                OpenDocument();
        }
    }

    /// <summary>
    /// The ArcMap application as an add-in sees it: document, window handle, current tool, status
    /// bar, dockable windows by id, extensions by name.
    /// </summary>
    public class MxApplicationClass : IApplication, IMxApplication, IDockableWindowManager
    {
        public readonly Dictionary<string, IDockableWindow> DockableWindows = new Dictionary<string, IDockableWindow>();
        public readonly Dictionary<string, object> Extensions = new Dictionary<string, object> { { "ESRI Object Editor", new ESRI.ArcGIS.Editor.EditorClass() } };

        public event EventHandler ShuttingDown;

        public MxDocumentClass MxDocument { get; } = new MxDocumentClass();
        public IDocument Document { get { return MxDocument; } }
        public int hWnd { get; set; }
        public ICommandItem CurrentTool { get; set; }
        public IStatusBar StatusBar { get; } = new StatusBarClass();

        public IDockableWindow GetDockableWindow(UID id)
        {
            IDockableWindow window;
            DockableWindows.TryGetValue((string)id.Value, out window);
            return window;
        }

        public object FindExtensionByName(string extensionName)
        {
            object extension;
            Extensions.TryGetValue(extensionName, out extension);
            return extension;
        }

        public void Shutdown()
        {
            if (ShuttingDown != null)
                ShuttingDown(this, EventArgs.Empty);
        }
    }
}

namespace ESRI.ArcGIS.Controls
{
    using ESRI.ArcGIS.ArcMapUI;
    using ESRI.ArcGIS.Framework;

    public interface IHookHelper
    {
        object Hook { get; set; }
        IActiveView ActiveView { get; }
    }

    /// <summary>Reaches the active view of the hooked application's document.</summary>
    public class HookHelperClass : IHookHelper
    {
        public object Hook { get; set; }
        public IActiveView ActiveView { get { return ((IMxDocument)((IApplication)Hook).Document).ActiveView; } }
    }
}

namespace ESRI.ArcGIS.Editor
{
    public delegate void IEditEvents_OnStopEditingEventHandler(bool save);

    public interface IEditEvents_Event
    {
        event IEditEvents_OnStopEditingEventHandler OnStopEditing;
    }

    public class EditorClass : IEditEvents_Event
    {
        public event IEditEvents_OnStopEditingEventHandler OnStopEditing;
    }
}
