/*
 * Declares the handler signature for change events that carry editor event arguments.
 */
using ESRI.ArcGIS.Editor;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Framework;

namespace EditorEvents
{
    public delegate void ChangedEventHandler(object sender, EditorEventArgs e);

}
