using System;

namespace EditorEvents
{
    /// <summary>
    /// Arguments of an editor event.
    /// </summary>
    public class EditorEventArgs : EventArgs
    {
    }
}
