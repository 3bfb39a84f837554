// Stand-in for the ArcGIS Desktop add-in framework: the base classes of an add-in's commands,
// tools, dockable windows and startup object. The public methods are what the host calls.
using System;
using System.Windows.Forms;

namespace ESRI.ArcGIS.Desktop.AddIns
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class StartupObjectAttribute : Attribute { }

    public abstract class AddInEntryPoint
    {
        protected virtual bool Initialize(object hook) { return true; }
        protected virtual void Shutdown() { }

        public bool InitializeHook(object hook) { return Initialize(hook); }
        public void ShutdownHook() { Shutdown(); }
    }

    public abstract class Button : IDisposable
    {
        public bool Enabled { get; protected set; } = true;
        public bool Checked { get; protected set; }

        protected virtual void OnClick() { }
        protected virtual void OnUpdate() { }
        protected virtual void Dispose(bool disposing) { }

        public void Click() { OnClick(); }
        public void Update() { OnUpdate(); }
        public void Dispose() { Dispose(true); }
    }

    /// <summary>
    /// Tools in this stub have no mouse-move, mouse-up, double-click or key handlers, which the
    /// add-in framework's Tool does have.
    /// </summary>
    public abstract class Tool : IDisposable
    {
        public class MouseEventArgs : EventArgs
        {
            public MouseEventArgs(MouseButtons button, int x, int y)
            {
                Button = button;
                X = x;
                Y = y;
            }

            public MouseButtons Button { get; private set; }
            public int X { get; private set; }
            public int Y { get; private set; }
        }

        public bool Enabled { get; protected set; } = true;

        protected virtual void OnActivate() { }
        protected virtual bool OnDeactivate() { return true; }
        protected virtual void OnMouseDown(MouseEventArgs arg) { }
        protected virtual void OnRefresh(int hDC) { }
        protected virtual void OnUpdate() { }
        protected virtual void Dispose(bool disposing) { }

        public void Activate() { OnActivate(); }
        public bool Deactivate() { return OnDeactivate(); }
        public void MouseDown(MouseEventArgs arg) { OnMouseDown(arg); }
        public void Refresh(int hDC) { OnRefresh(hDC); }
        public void Update() { OnUpdate(); }
        public void Dispose() { Dispose(true); }
    }

    public abstract class DockableWindow : IDisposable
    {
        protected object Hook { get; private set; }

        protected abstract IntPtr OnCreateChild();
        protected virtual void Dispose(bool disposing) { }

        /// <summary>Creates the window's control with the host's hook; returns its handle.</summary>
        public IntPtr CreateChild(object hook)
        {
            Hook = hook;
            return OnCreateChild();
        }

        public void Dispose() { Dispose(true); }
    }
}
