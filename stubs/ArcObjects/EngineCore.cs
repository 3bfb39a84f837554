// Stand-in for the ArcObjects graphic tracker: the graphics it tracks are kept in memory by id.
using System.Collections.Generic;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.EngineCore
{
    public interface IGraphicTrackerSymbol
    {
        ISymbol Symbol { get; }
    }

    public class GraphicTrackerSymbolClass : IGraphicTrackerSymbol
    {
        public ISymbol Symbol { get; internal set; }
    }

    public class TrackedGraphic
    {
        public IGeometry Geometry;
        public IGraphicTrackerSymbol Symbol;
        public ITextSymbol TextSymbol;
        public string Label;
        public int Transparency = 255;
    }

    public interface IGraphicTracker
    {
        void Initialize(object map);
        IGraphicTrackerSymbol CreateSymbol(ISymbol symbol, ISymbol symbol3D);
        int Add(IGeometry geometry, IGraphicTrackerSymbol symbol);
        void Replace(int id, IGeometry geometry, IGraphicTrackerSymbol symbol);
        void SetGeometry(int id, IGeometry geometry);
        void SetTextSymbol(int id, ITextSymbol symbol);
        void SetLabel(int id, string label);
        void SetTransparency(int id, int alpha);
        void Remove(int id);
        void RemoveAll();
    }

    public class GraphicTracker : IGraphicTracker
    {
        private int next;
        public object Map { get; private set; }
        public readonly Dictionary<int, TrackedGraphic> Graphics = new Dictionary<int, TrackedGraphic>();

        public void Initialize(object map) { Map = map; }

        /// <summary>
        /// symbol3D is ignored, and the graphics are only kept in Graphics; nothing is drawn on the
        /// map given to Initialize, unlike the ArcObjects tracker, which draws them.
        /// </summary>
        public IGraphicTrackerSymbol CreateSymbol(ISymbol symbol, ISymbol symbol3D)
        {
            return new GraphicTrackerSymbolClass { Symbol = symbol };
        }

        public int Add(IGeometry geometry, IGraphicTrackerSymbol symbol)
        {
            Graphics[next] = new TrackedGraphic { Geometry = geometry, Symbol = symbol };
            return next++;
        }

        public void Replace(int id, IGeometry geometry, IGraphicTrackerSymbol symbol)
        {
            Graphics[id].Geometry = geometry;
            Graphics[id].Symbol = symbol;
        }

        public void SetGeometry(int id, IGeometry geometry) { Graphics[id].Geometry = geometry; }
        public void SetTextSymbol(int id, ITextSymbol symbol) { Graphics[id].TextSymbol = symbol; }
        public void SetLabel(int id, string label) { Graphics[id].Label = label; }
        public void SetTransparency(int id, int alpha) { Graphics[id].Transparency = alpha; }
        public void Remove(int id) { Graphics.Remove(id); }
        public void RemoveAll() { Graphics.Clear(); }
    }

    public class GraphicTrackerClass : GraphicTracker { }
}
