// Stand-in for the ArcObjects display library: colours, symbols, and a screen display that keeps
// what is drawn on it and turns screen pixels into map coordinates.
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Display
{
    public enum esriSimpleLineStyle { esriSLSSolid, esriSLSDash, esriSLSNull }
    public enum esriSimpleFillStyle { esriSFSSolid, esriSFSHollow }
    public enum esriSimpleMarkerStyle { esriSMSCircle, esriSMSSquare }
    public enum esriTextHorizontalAlignment { esriTHALeft, esriTHACenter, esriTHARight }
    public enum esriTextVerticalAlignment { esriTVATop, esriTVACenter, esriTVABottom }
    public enum esriScreenCache { esriAllScreenCaches = -2, esriNoScreenCache = -1 }

    public interface IColor
    {
        int RGB { get; set; }
        byte Transparency { get; set; }
        bool UseWindowsDithering { get; set; }
    }

    public interface IRgbColor : IColor
    {
        int Red { get; set; }
        int Green { get; set; }
        int Blue { get; set; }
    }

    /// <summary>RGB packs the colour as Red + Green * 256 + Blue * 65536.</summary>
    public class RgbColor : IRgbColor
    {
        public int Red { get; set; }
        public int Green { get; set; }
        public int Blue { get; set; }
        public byte Transparency { get; set; } = 255;
        public bool UseWindowsDithering { get; set; }

        public int RGB
        {
            get { return Red + Green * 256 + Blue * 65536; }
            set { Red = value & 255; Green = (value >> 8) & 255; Blue = (value >> 16) & 255; }
        }
    }

    public class RgbColorClass : RgbColor { }

    public interface ISymbol { }

    public interface IMarkerSymbol : ISymbol
    {
        IColor Color { get; set; }
        double Size { get; set; }
    }

    public interface ISimpleMarkerSymbol : IMarkerSymbol
    {
        esriSimpleMarkerStyle Style { get; set; }
    }

    public interface IPictureMarkerSymbol : IMarkerSymbol { }

    public class SimpleMarkerSymbol : ISimpleMarkerSymbol
    {
        public IColor Color { get; set; }
        public double Size { get; set; }
        public esriSimpleMarkerStyle Style { get; set; }
    }

    public class SimpleMarkerSymbolClass : SimpleMarkerSymbol { }

    public class PictureMarkerSymbolClass : IPictureMarkerSymbol
    {
        public IColor Color { get; set; }
        public double Size { get; set; }
    }

    public interface ILineSymbol : ISymbol
    {
        IColor Color { get; set; }
        double Width { get; set; }
    }

    public interface ISimpleLineSymbol : ILineSymbol
    {
        esriSimpleLineStyle Style { get; set; }
    }

    public class SimpleLineSymbol : ISimpleLineSymbol
    {
        public IColor Color { get; set; }
        public double Width { get; set; }
        public esriSimpleLineStyle Style { get; set; }
    }

    public class SimpleLineSymbolClass : SimpleLineSymbol { }

    public interface IFillSymbol : ISymbol
    {
        IColor Color { get; set; }
        ILineSymbol Outline { get; set; }
    }

    public interface ISimpleFillSymbol : IFillSymbol
    {
        esriSimpleFillStyle Style { get; set; }
    }

    public class SimpleFillSymbol : ISimpleFillSymbol
    {
        public IColor Color { get; set; }
        public ILineSymbol Outline { get; set; }
        public esriSimpleFillStyle Style { get; set; }
    }

    public class SimpleFillSymbolClass : SimpleFillSymbol { }

    public interface ITextSymbol : ISymbol
    {
        IColor Color { get; set; }
        double Size { get; set; }
        stdole.IFontDisp Font { get; set; }
        string Text { get; set; }
        esriTextHorizontalAlignment HorizontalAlignment { get; set; }
        esriTextVerticalAlignment VerticalAlignment { get; set; }
    }

    public interface ISimpleTextSymbol : ITextSymbol { }

    public class TextSymbol : ISimpleTextSymbol
    {
        public IColor Color { get; set; }
        public double Size { get; set; }
        public stdole.IFontDisp Font { get; set; }
        public string Text { get; set; }
        public esriTextHorizontalAlignment HorizontalAlignment { get; set; }
        public esriTextVerticalAlignment VerticalAlignment { get; set; }
    }

    public class TextSymbolClass : TextSymbol { }

    public interface IDisplayFilter { }

    public interface ITransparencyDisplayFilter : IDisplayFilter
    {
        short Transparency { get; set; }
    }

    public class TransparencyDisplayFilterClass : ITransparencyDisplayFilter
    {
        public short Transparency { get; set; }
    }

    public interface IDisplayTransformation
    {
        IEnvelope VisibleBounds { get; set; }
        IPoint ToMapPoint(int x, int y);
    }

    /// <summary>Maps the device frame (pixels, y down) onto the visible bounds.</summary>
    public class DisplayTransformationClass : IDisplayTransformation
    {
        public IEnvelope VisibleBounds { get; set; }
        /// <summary>
        /// The device frame is fixed at 600 by 400 pixels rather than taken from a window.
        /// ToMapPoint stretches each axis on its own with no rotation, so with bounds 0..600 by
        /// 0..400, pixel (150, 100) gives (150, 300).
        /// </summary>
        public int DeviceWidth { get; set; } = 600;
        public int DeviceHeight { get; set; } = 400;

        public IPoint ToMapPoint(int x, int y)
        {
            return new PointClass
            {
                X = VisibleBounds.XMin + x * (VisibleBounds.XMax - VisibleBounds.XMin) / DeviceWidth,
                Y = VisibleBounds.YMax - y * (VisibleBounds.YMax - VisibleBounds.YMin) / DeviceHeight,
                SpatialReference = VisibleBounds.SpatialReference,
            };
        }
    }

    public interface IDisplay
    {
        int hDC { get; }
        IDisplayFilter Filter { get; set; }
        void StartDrawing(int hDC, short cacheID);
        void SetSymbol(ISymbol symbol);
        void DrawPoint(IGeometry geometry);
        void DrawPolyline(IGeometry geometry);
        void FinishDrawing();
    }

    public interface IScreenDisplay : IDisplay
    {
        IDisplayTransformation DisplayTransformation { get; }
    }

    /// <summary>Keeps each geometry drawn with the symbol set at the time.</summary>
    public class ScreenDisplayClass : IScreenDisplay
    {
        private ISymbol symbol;
        public readonly List<KeyValuePair<ISymbol, IGeometry>> Drawn = new List<KeyValuePair<ISymbol, IGeometry>>();
        public int hDC { get; set; }
        public IDisplayFilter Filter { get; set; }
        public IDisplayTransformation DisplayTransformation { get; } = new DisplayTransformationClass();

        /// <summary>
        /// hDC and cacheID are ignored and nothing reaches a device. Drawn is emptied here, so it
        /// holds only the geometries from the latest StartDrawing onwards.
        /// </summary>
        public void StartDrawing(int hDC, short cacheID)
        {
            Drawn.Clear();
        }

        public void SetSymbol(ISymbol symbol)
        {
            this.symbol = symbol;
        }

        public void DrawPoint(IGeometry geometry)
        {
            Drawn.Add(new KeyValuePair<ISymbol, IGeometry>(symbol, geometry));
        }

        public void DrawPolyline(IGeometry geometry)
        {
            Drawn.Add(new KeyValuePair<ISymbol, IGeometry>(symbol, geometry));
        }

        public void FinishDrawing() { }
    }
}
