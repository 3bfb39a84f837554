// Stand-in for the ArcObjects map, layer and feature libraries: an in-memory map that is its own
// active view, feature layers over in-memory feature classes, and a simple renderer.
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
    public enum esriSpatialRelEnum { esriSpatialRelUndefined, esriSpatialRelIntersects }

    public interface IGeometryDef
    {
        esriGeometryType GeometryType { get; }
    }

    public interface IField
    {
        string Name { get; }
        IGeometryDef GeometryDef { get; }
    }

    public class FieldClass : IField, IGeometryDef
    {
        public string Name { get; internal set; }
        public esriGeometryType GeometryType { get; internal set; }
        public IGeometryDef GeometryDef { get { return GeometryType == esriGeometryType.esriGeometryNull ? null : this; } }
    }

    public interface IFields
    {
        int FieldCount { get; }
        IField get_Field(int index);
    }

    public class FieldsClass : IFields
    {
        internal readonly List<IField> Fields = new List<IField>();
        public int FieldCount { get { return Fields.Count; } }
        public IField get_Field(int index) { return Fields[index]; }
    }

    public interface IRow
    {
        int OID { get; }
    }

    public interface IFeature : IRow
    {
        IGeometry Shape { get; set; }
        IGeometry ShapeCopy { get; }
        void Store();
    }

    public class FeatureClassFeature : IFeature
    {
        internal FeatureClass Owner;
        public int OID { get; internal set; }
        public IGeometry Shape { get; set; }
        public IGeometry ShapeCopy { get { return (IGeometry)((GeometryBase)Shape).Copy(); } }

        public void Store()
        {
            if (!Owner.Features.Contains(this))
                Owner.Features.Add(this);
        }
    }

    public interface IQueryFilter
    {
        string WhereClause { get; set; }
    }

    public class QueryFilterClass : IQueryFilter
    {
        public string WhereClause { get; set; }
    }

    public interface ISpatialFilter : IQueryFilter
    {
        IGeometry Geometry { get; set; }
        string GeometryField { get; set; }
        esriSpatialRelEnum SpatialRel { get; set; }
    }

    public class SpatialFilterClass : QueryFilterClass, ISpatialFilter
    {
        public IGeometry Geometry { get; set; }
        public string GeometryField { get; set; }
        public esriSpatialRelEnum SpatialRel { get; set; }
    }

    public interface IFeatureCursor
    {
        IFeature NextFeature();
    }

    public interface ICursor
    {
        IRow NextRow();
    }

    public class FeatureCursorClass : IFeatureCursor, ICursor
    {
        private readonly IEnumerator<IFeature> features;
        internal FeatureCursorClass(IEnumerable<IFeature> features) { this.features = features.GetEnumerator(); }
        public IFeature NextFeature() { return features.MoveNext() ? features.Current : null; }
        public IRow NextRow() { return NextFeature(); }
    }

    public interface ITable
    {
        string OIDFieldName { get; }
    }

    public interface IGeoDataset
    {
        ISpatialReference SpatialReference { get; }
    }

    public interface IFeatureClass
    {
        IFields Fields { get; }
        string ShapeFieldName { get; }
        esriGeometryType ShapeType { get; }
        int FindField(string name);
        int FeatureCount(IQueryFilter filter);
        IFeatureCursor Search(IQueryFilter filter, bool recycling);
        IFeature CreateFeature();
    }

    /// <summary>
    /// Features in memory with an object id and a shape. A spatial filter keeps the features whose
    /// envelope meets the filter geometry's; a where clause "OBJECTID = n" keeps that feature.
    /// </summary>
    public class FeatureClass : IFeatureClass, IGeoDataset, ITable
    {
        /// <summary>
        /// A new feature is only added to this list by Store, unlike ArcObjects, where
        /// CreateFeature already inserts the row; here two CreateFeature calls before a Store both
        /// get OID Features.Count + 1, so with three stored features each gets 4.
        /// </summary>
        internal readonly List<IFeature> Features = new List<IFeature>();
        private readonly FieldsClass fields = new FieldsClass();

        public FeatureClass(esriGeometryType shapeType, ISpatialReference spatialReference)
        {
            ShapeType = shapeType;
            SpatialReference = spatialReference;
            fields.Fields.Add(new FieldClass { Name = OIDFieldName });
            fields.Fields.Add(new FieldClass { Name = ShapeFieldName, GeometryType = shapeType });
        }

        public IFields Fields { get { return fields; } }
        public string ShapeFieldName { get { return "Shape"; } }
        public string OIDFieldName { get { return "OBJECTID"; } }
        public esriGeometryType ShapeType { get; private set; }
        public ISpatialReference SpatialReference { get; private set; }

        public int FindField(string name)
        {
            return fields.Fields.FindIndex(f => f.Name == name);
        }

        public IFeature CreateFeature()
        {
            return new FeatureClassFeature { Owner = this, OID = Features.Count + 1 };
        }

        public int FeatureCount(IQueryFilter filter)
        {
            return Select(filter).Count();
        }

        /// <summary>
        /// The recycling argument is ignored: the cursor walks a list taken when Search runs, with
        /// one object per feature, unlike ArcObjects, where a recycling cursor hands back the same
        /// reused object on each step.
        /// </summary>
        public IFeatureCursor Search(IQueryFilter filter, bool recycling)
        {
            return new FeatureCursorClass(Select(filter).ToList());
        }

        /// <summary>
        /// The where clause must have the form "OBJECTID = n", and any other field throws
        /// ArgumentException, where ArcObjects takes an SQL expression. SpatialRel is ignored, and
        /// a filter geometry keeps the features whose envelope meets the filter's envelope, where
        /// esriSpatialRelIntersects in ArcObjects tests the geometries themselves.
        /// </summary>
        internal IEnumerable<IFeature> Select(IQueryFilter filter)
        {
            IEnumerable<IFeature> selected = Features;
            ISpatialFilter spatial = filter as ISpatialFilter;
            if (spatial != null && spatial.Geometry != null)
                selected = selected.Where(f => ((EnvelopeClass)f.Shape.Envelope).Intersects(spatial.Geometry.Envelope));
            if (filter != null && !string.IsNullOrEmpty(filter.WhereClause))
            {
                string[] clause = filter.WhereClause.Split('=');
                if (clause[0].Trim() != OIDFieldName)
                    throw new ArgumentException("Unknown field in " + filter.WhereClause);
                selected = selected.Where(f => f.OID == int.Parse(clause[1].Trim()));
            }
            return selected;
        }
    }
}

namespace ESRI.ArcGIS.Carto
{
    public enum esriViewDrawPhase { esriViewNone = 0, esriViewBackground = 1, esriViewGeography = 2, esriViewGeoSelection = 4, esriViewGraphics = 8, esriViewGraphicSelection = 16, esriViewForeground = 32, esriViewAll = 63 }

    public interface ILayer
    {
        string Name { get; set; }
    }

    public interface IFeatureLayer : ILayer
    {
        IFeatureClass FeatureClass { get; set; }
    }

    public interface IFeatureRenderer
    {
        ISymbol get_SymbolByFeature(IFeature feature);
    }

    /// <summary>Draws every feature with one symbol.</summary>
    public class SimpleRendererClass : IFeatureRenderer
    {
        public ISymbol Symbol { get; set; }
        public ISymbol get_SymbolByFeature(IFeature feature) { return Symbol; }
    }

    public interface IGeoFeatureLayer : IFeatureLayer
    {
        IFeatureRenderer Renderer { get; set; }
    }

    public interface IDisplayTable
    {
        ITable DisplayTable { get; }
        ICursor SearchDisplayTable(IQueryFilter filter, bool recycling);
    }

    public class FeatureLayerClass : IGeoFeatureLayer, IDisplayTable
    {
        public string Name { get; set; }
        public IFeatureClass FeatureClass { get; set; }
        public IFeatureRenderer Renderer { get; set; }
        public ITable DisplayTable { get { return (ITable)FeatureClass; } }

        public ICursor SearchDisplayTable(IQueryFilter filter, bool recycling)
        {
            return (ICursor)FeatureClass.Search(filter, recycling);
        }
    }

    public interface IEnumLayer
    {
        void Reset();
        ILayer Next();
    }

    public class EnumLayerClass : IEnumLayer
    {
        private readonly List<ILayer> layers;
        private int position;
        internal EnumLayerClass(List<ILayer> layers) { this.layers = layers; }
        public void Reset() { position = 0; }
        public ILayer Next() { return position < layers.Count ? layers[position++] : null; }
    }

    public interface IMap
    {
        ISpatialReference SpatialReference { get; set; }
        double MapScale { get; }
        IEnumLayer get_Layers(UID uid, bool recursive);
        void AddLayer(ILayer layer);
        void DeleteLayer(ILayer layer);
    }

    public interface IActiveView
    {
        IMap FocusMap { get; }
        IScreenDisplay ScreenDisplay { get; }
        IEnvelope Extent { get; set; }
        void PartialRefresh(esriViewDrawPhase phase, object data, IEnvelope envelope);
    }

    public interface IMapGeographicTransformations
    {
        IGeoTransformationOperationSet GeographicTransformations { get; }
    }

    public delegate void IActiveViewEvents_ViewRefreshedEventHandler(IActiveView view, esriViewDrawPhase phase, object data, IEnvelope envelope);
    public delegate void IActiveViewEvents_AfterDrawEventHandler(IDisplay Display, esriViewDrawPhase phase);
    public delegate void IActiveViewEvents_ItemDeletedEventHandler(object Item);
    public delegate void IActiveViewEvents_ContentsChangedEventHandler();
    public delegate void IActiveViewEvents_SpatialReferenceChangedEventHandler();

    public interface IActiveViewEvents_Event
    {
        event IActiveViewEvents_ViewRefreshedEventHandler ViewRefreshed;
        event IActiveViewEvents_AfterDrawEventHandler AfterDraw;
        event IActiveViewEvents_ItemDeletedEventHandler ItemDeleted;
        event IActiveViewEvents_ContentsChangedEventHandler ContentsChanged;
        event IActiveViewEvents_SpatialReferenceChangedEventHandler SpatialReferenceChanged;
    }

    /// <summary>
    /// A map in data view: it is its own active view. Changing layers, extent or spatial reference
    /// and refreshing raise the active view events.
    /// </summary>
    public class MapClass : IMap, IActiveView, IActiveViewEvents_Event, IMapGeographicTransformations
    {
        private const string FeatureLayerId = "{40A9E885-5533-11d0-98BE-00805F7CED21}";
        private readonly List<ILayer> layers = new List<ILayer>();
        private readonly ScreenDisplayClass display = new ScreenDisplayClass();
        private ISpatialReference spatialReference;

        public event IActiveViewEvents_ViewRefreshedEventHandler ViewRefreshed;
        public event IActiveViewEvents_AfterDrawEventHandler AfterDraw;
        public event IActiveViewEvents_ItemDeletedEventHandler ItemDeleted;
        public event IActiveViewEvents_ContentsChangedEventHandler ContentsChanged;
        public event IActiveViewEvents_SpatialReferenceChangedEventHandler SpatialReferenceChanged;

        public IMap FocusMap { get { return this; } }
        public IScreenDisplay ScreenDisplay { get { return display; } }
        public IGeoTransformationOperationSet GeographicTransformations { get; } = new GeoTransformationOperationSetClass();

        public ISpatialReference SpatialReference
        {
            get { return spatialReference; }
            set
            {
                spatialReference = value;
                if (SpatialReferenceChanged != null)
                    SpatialReferenceChanged();
            }
        }

        public IEnvelope Extent
        {
            get { return (IEnvelope)((GeometryBase)display.DisplayTransformation.VisibleBounds).Copy(); }
            set { display.DisplayTransformation.VisibleBounds = value; }
        }

        /// <summary>The scale at 96 pixels an inch of the display's width.</summary>
        public double MapScale
        {
            get
            {
                DisplayTransformationClass transformation = (DisplayTransformationClass)display.DisplayTransformation;
                // The stub fixes 96 pixels an inch and takes map units as metres, where ArcMap
                // uses the display's own resolution and the map's units: 600 units across 600
                // pixels gives 600 / (600 / 96 * 0.0254) ≈ 3779.5.
                return (transformation.VisibleBounds.XMax - transformation.VisibleBounds.XMin) / (transformation.DeviceWidth / 96.0 * 0.0254);
            }
        }

        /// <summary>
        /// Only the feature layer UID filters here: recursive is ignored, and a null UID or any
        /// other UID gives every layer, unlike ArcObjects, which keeps just the layers with the
        /// interface the UID names.
        /// </summary>
        public IEnumLayer get_Layers(UID uid, bool recursive)
        {
            bool featureLayers = uid != null && FeatureLayerId.Equals((string)uid.Value, StringComparison.OrdinalIgnoreCase);
            return new EnumLayerClass(layers.Where(l => !featureLayers || l is IFeatureLayer).ToList());
        }

        public void AddLayer(ILayer layer)
        {
            layers.Add(layer);
            if (ContentsChanged != null)
                ContentsChanged();
        }

        public void DeleteLayer(ILayer layer)
        {
            layers.Remove(layer);
            if (ItemDeleted != null)
                ItemDeleted(layer);
            if (ContentsChanged != null)
                ContentsChanged();
        }

        /// <summary>
        /// Nothing is drawn: ViewRefreshed and then AfterDraw are raised at once with the whole
        /// phase, where ArcMap only marks the area invalid and draws it later.
        /// </summary>
        public void PartialRefresh(esriViewDrawPhase phase, object data, IEnvelope envelope)
        {
            if (ViewRefreshed != null)
                ViewRefreshed(this, phase, data, envelope);
            if (AfterDraw != null)
                AfterDraw(display, phase);
        }
    }
}
