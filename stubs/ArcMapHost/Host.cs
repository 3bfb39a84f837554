// Stand-in for ArcMap, the host program that loads the add-in (ArcMap itself cannot be had). It does
// the host's part and no more: opens the sample map document, reads the add-in manifest, creates the
// [StartupObject] class and initialises it with the application as hook, creates each command and
// the dockable window under their ids, and shows a main window with a toolbar button per command, a
// map area that hands mouse clicks to the current tool, a status bar and the dockable window's
// control beside the map. Commands are updated on a timer as ArcMap does; the active-view events
// are raised when the map is drawn anew (document opened, extent changed), the document events when
// a document is opened.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Desktop.AddIns;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using AddInButton = ESRI.ArcGIS.Desktop.AddIns.Button;

namespace ArcMapHost
{
    public class Host : Form
    {
        public readonly MxApplicationClass Application = new MxApplicationClass();
        /// <summary>The add-in's commands and tools by id.</summary>
        public readonly Dictionary<string, object> Commands = new Dictionary<string, object>();
        public object StartupObject { get; private set; }
        public Control PanoWindow { get; private set; }

        private readonly Panel mapArea = new Panel();
        private readonly ToolStrip toolbar = new ToolStrip();
        private readonly ToolStripStatusLabel status = new ToolStripStatusLabel();
        private readonly Timer updateTimer = new Timer { Interval = 500 };
        private readonly Dictionary<string, ToolStripButton> buttons = new Dictionary<string, ToolStripButton>();
        private Tool activeTool;

        public Host(string folder)
        {
            Text = "ArcMap (stand-in)";
            Size = new Size(1100, 650);
            mapArea.Dock = DockStyle.Fill;
            mapArea.BackColor = Color.White;
            mapArea.Paint += (sender, e) => PaintMap(e.Graphics);
            mapArea.MouseDown += (sender, e) => ClickMap(e.Button, e.X, e.Y);
            mapArea.MouseWheel += (sender, e) => Zoom(e.Delta > 0 ? 0.8 : 1.25);
            mapArea.Resize += (sender, e) => SetDeviceFrame();
            StatusStrip statusStrip = new StatusStrip();
            statusStrip.Items.Add(status);
            Controls.Add(mapArea);
            Application.hWnd = Handle.ToInt32();
            Application.ShuttingDown += (sender, e) => Close();

            LoadAddIn(folder);

            Controls.Add(toolbar);
            Controls.Add(statusStrip);
            // The map comes from an XML file read by LoadMap; ArcMap opens .mxd map documents
            // instead.
            Application.MxDocument.Open(LoadMap(Path.Combine(folder, "sample-map.xml")));
            SetDeviceFrame();
            Redraw();
            updateTimer.Tick += (sender, e) => UpdateCommands();
            updateTimer.Start();
        }

        /// <summary>Loads the add-in that the manifest in the folder describes.</summary>
        private void LoadAddIn(string folder)
        {
            XmlDocument manifest = new XmlDocument();
            manifest.Load(Path.Combine(folder, "Config.esriaddinx"));
            XmlNamespaceManager ns = new XmlNamespaceManager(manifest.NameTable);
            ns.AddNamespace("a", "http://schemas.esri.com/Desktop/AddIns");
            XmlElement addIn = (XmlElement)manifest.SelectSingleNode("/a:ESRI.Configuration/a:AddIn", ns);
            Assembly assembly = Assembly.Load(Path.GetFileNameWithoutExtension(addIn.GetAttribute("library")));
            Func<XmlElement, Type> type = item => assembly.GetType(addIn.GetAttribute("namespace") + "." + item.GetAttribute("class"), true);

            StartupObject = Activator.CreateInstance(assembly.GetTypes().Single(t => t.IsDefined(typeof(StartupObjectAttribute), false)));
            ((AddInEntryPoint)StartupObject).InitializeHook(Application);

            foreach (XmlElement command in manifest.SelectNodes("//a:ArcMap/a:Commands/*", ns))
            {
                string id = command.GetAttribute("id");
                object instance = Activator.CreateInstance(type(command));
                Commands[id] = instance;
                ((CommandBarsClass)Application.Document.CommandBars).Items.Add(new CommandItemClass { Name = id, Command = instance });
                ToolStripButton button = new ToolStripButton(command.GetAttribute("caption")) { ToolTipText = command.GetAttribute("tip") };
                button.Click += (sender, e) => ClickCommand(id);
                buttons[id] = button;
                toolbar.Items.Add(button);
            }

            foreach (XmlElement window in manifest.SelectNodes("//a:ArcMap/a:DockableWindows/a:DockableWindow", ns))
            {
                DockableWindow implementation = (DockableWindow)Activator.CreateInstance(type(window));
                PanoWindow = Control.FromHandle(implementation.CreateChild(Application));
                PanoWindow.Visible = false;
                PanoWindow.Dock = DockStyle.Right;
                PanoWindow.Width = 420;
                Controls.Add(PanoWindow);
                Application.DockableWindows[window.GetAttribute("id")] = new DockableWindowClass { Control = PanoWindow };
            }
        }

        /// <summary>A toolbar click: a button's OnClick, or a tool made the current tool.</summary>
        public void ClickCommand(string id)
        {
            AddInButton button = Commands[id] as AddInButton;
            if (button != null)
            {
                button.Click();
                return;
            }
            DeactivateTool();
            Application.CurrentTool = Application.Document.CommandBars.Find(id, false, false);
            activeTool = (Tool)Commands[id];
            activeTool.Activate();
        }

        /// <summary>A click on the map goes to the current tool.</summary>
        public void ClickMap(MouseButtons button, int x, int y)
        {
            CommandItemClass current = Application.CurrentTool as CommandItemClass;
            if (current != null && current.Command is Tool)
                ((Tool)current.Command).MouseDown(new Tool.MouseEventArgs(button, x, y));
            UpdateCommands();
        }

        /// <summary>Calls each command's update, shows Enabled/Checked and the status message.</summary>
        public void UpdateCommands()
        {
            if (activeTool != null && (Application.CurrentTool as CommandItemClass)?.Command != activeTool)
                DeactivateTool();
            foreach (KeyValuePair<string, object> command in Commands)
            {
                AddInButton button = command.Value as AddInButton;
                if (button != null)
                {
                    button.Update();
                    buttons[command.Key].Enabled = button.Enabled;
                    buttons[command.Key].Checked = button.Checked;
                }
                else
                {
                    ((Tool)command.Value).Update();
                    buttons[command.Key].Enabled = ((Tool)command.Value).Enabled;
                    buttons[command.Key].Checked = command.Value == activeTool;
                }
            }
            status.Text = Application.StatusBar.Message[0];
        }

        private void DeactivateTool()
        {
            if (activeTool != null)
                activeTool.Deactivate();
            activeTool = null;
        }

        private IActiveView View { get { return Application.MxDocument.ActiveView; } }

        private void SetDeviceFrame()
        {
            DisplayTransformationClass transformation = (DisplayTransformationClass)View.ScreenDisplay.DisplayTransformation;
            transformation.DeviceWidth = Math.Max(1, mapArea.Width);
            transformation.DeviceHeight = Math.Max(1, mapArea.Height);
        }

        private void Zoom(double factor)
        {
            IEnvelope extent = View.Extent;
            double cx = (extent.XMin + extent.XMax) / 2, cy = (extent.YMin + extent.YMax) / 2;
            extent.XMin = cx - (cx - extent.XMin) * factor;
            extent.XMax = cx + (extent.XMax - cx) * factor;
            extent.YMin = cy - (cy - extent.YMin) * factor;
            extent.YMax = cy + (extent.YMax - cy) * factor;
            View.Extent = extent;
            Redraw();
        }

        /// <summary>The map is drawn anew: the view events go out and the map area repaints.</summary>
        public void Redraw()
        {
            View.PartialRefresh(esriViewDrawPhase.esriViewAll, null, null);
            mapArea.Invalidate();
        }

        private void PaintMap(Graphics g)
        {
            IEnvelope extent = View.Extent;
            Func<IPoint, PointF> pixel = p => new PointF(
                (float)((p.X - extent.XMin) / (extent.XMax - extent.XMin) * mapArea.Width),
                (float)((extent.YMax - p.Y) / (extent.YMax - extent.YMin) * mapArea.Height));
            Func<IColor, Color> color = c => c == null ? Color.Gray : Color.FromArgb(c.RGB & 255, (c.RGB >> 8) & 255, (c.RGB >> 16) & 255);
            IEnumLayer layers = Application.MxDocument.FocusMap.get_Layers(null, true);
            // Only feature layers are drawn, each feature as a plain dot, polygon or line in its
            // symbol's colour. ArcMap also draws other layer types and the full symbol styles.
            for (ILayer layer = layers.Next(); layer != null; layer = layers.Next())
            {
                IGeoFeatureLayer featureLayer = (IGeoFeatureLayer)layer;
                IFeatureCursor cursor = featureLayer.FeatureClass.Search(null, false);
                for (IFeature feature = cursor.NextFeature(); feature != null; feature = cursor.NextFeature())
                {
                    ISymbol symbol = featureLayer.Renderer.get_SymbolByFeature(feature);
                    if (feature.Shape is IPoint)
                    {
                        PointF p = pixel((IPoint)feature.Shape);
                        float size = (float)((IMarkerSymbol)symbol).Size;
                        g.FillEllipse(new SolidBrush(color(((IMarkerSymbol)symbol).Color)), p.X - size / 2, p.Y - size / 2, size, size);
                        continue;
                    }
                    IPointCollection points = (IPointCollection)feature.Shape;
                    PointF[] line = Enumerable.Range(0, points.PointCount).Select(i => pixel(points.get_Point(i))).ToArray();
                    if (symbol is IFillSymbol)
                    {
                        g.FillPolygon(new SolidBrush(color(((IFillSymbol)symbol).Color)), line);
                        g.DrawPolygon(new Pen(color(((IFillSymbol)symbol).Outline.Color), (float)((IFillSymbol)symbol).Outline.Width), line);
                    }
                    else
                        g.DrawLines(new Pen(color(((ILineSymbol)symbol).Color), (float)((ILineSymbol)symbol).Width), line);
                }
            }
            foreach (KeyValuePair<ISymbol, IGeometry> drawn in ((ScreenDisplayClass)View.ScreenDisplay).Drawn.Where(d => d.Value is IPoint))
            {
                PointF p = pixel((IPoint)drawn.Value);
                g.DrawEllipse(Pens.DarkGreen, p.X - 4, p.Y - 4, 8, 8);
            }
        }

        /// <summary>Reads the sample map document: its spatial reference, extent and layers.</summary>
        private static IMap LoadMap(string file)
        {
            XmlDocument document = new XmlDocument();
            document.Load(file);
            XmlElement map = document.DocumentElement;
            Func<XmlElement, string, double> number = (element, name) => double.Parse(element.GetAttribute(name), CultureInfo.InvariantCulture);
            Func<XmlElement, string, IRgbColor> rgb = (element, name) =>
            {
                int[] parts = element.GetAttribute(name).Split('.').Select(int.Parse).ToArray();
                return new RgbColorClass { Red = parts[0], Green = parts[1], Blue = parts[2] };
            };
            ISpatialReference spatialReference = new SpatialReferenceEnvironmentClass().CreateProjectedCoordinateSystem(int.Parse(map.GetAttribute("crs")));
            MapClass result = new MapClass { SpatialReference = spatialReference };
            result.Extent = new EnvelopeClass { XMin = number(map, "xmin"), YMin = number(map, "ymin"), XMax = number(map, "xmax"), YMax = number(map, "ymax"), SpatialReference = spatialReference };
            foreach (XmlElement layer in map.SelectNodes("layer"))
            {
                string kind = layer.GetAttribute("type");
                esriGeometryType shapeType = kind == "point" ? esriGeometryType.esriGeometryPoint : kind == "polyline" ? esriGeometryType.esriGeometryPolyline : esriGeometryType.esriGeometryPolygon;
                FeatureClass features = new FeatureClass(shapeType, spatialReference);
                ISymbol symbol = kind == "point" ? new SimpleMarkerSymbolClass { Color = rgb(layer, "color"), Size = number(layer, "size") }
                    : kind == "polyline" ? new SimpleLineSymbolClass { Color = rgb(layer, "color"), Width = number(layer, "width") }
                    : (ISymbol)new SimpleFillSymbolClass { Color = rgb(layer, "color"), Outline = new SimpleLineSymbolClass { Color = rgb(layer, "outline"), Width = number(layer, "width") } };
                foreach (XmlElement element in layer.SelectNodes("feature"))
                {
                    List<IPoint> points = element.InnerText.Split(',').Select(pair => pair.Trim().Split(' ')).Select(xy => (IPoint)new PointClass
                    {
                        X = double.Parse(xy[0], CultureInfo.InvariantCulture), Y = double.Parse(xy[1], CultureInfo.InvariantCulture), SpatialReference = spatialReference,
                    }).ToList();
                    IFeature feature = features.CreateFeature();
                    feature.Shape = shapeType == esriGeometryType.esriGeometryPoint ? points[0] : Shape(shapeType, points, spatialReference);
                    feature.Store();
                }
                result.AddLayer(new FeatureLayerClass { Name = layer.GetAttribute("name"), FeatureClass = features, Renderer = new SimpleRendererClass { Symbol = symbol } });
            }
            return result;
        }

        private static IGeometry Shape(esriGeometryType shapeType, List<IPoint> points, ISpatialReference spatialReference)
        {
            MultipartGeometry shape = shapeType == esriGeometryType.esriGeometryPolyline ? (MultipartGeometry)new PolylineClass() : new PolygonClass();
            shape.SpatialReference = spatialReference;
            object missing = Type.Missing;
            foreach (IPoint point in points)
                shape.AddPoint(point, ref missing, ref missing);
            if (shape is PolygonClass)
                ((RingClass)shape.get_Geometry(0)).Close();
            return shape;
        }

        [STAThread]
        private static void Main()
        {
            System.Windows.Forms.Application.EnableVisualStyles();
            System.Windows.Forms.Application.Run(new Host(AppDomain.CurrentDomain.BaseDirectory));
        }
    }
}
