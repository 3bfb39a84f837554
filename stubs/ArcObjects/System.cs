// Stand-in for the ArcObjects system library, the add-in framework's COM support and category ids.
using System.Collections.Generic;
using System.Drawing;

namespace ESRI.ArcGIS.esriSystem
{
    /// <summary>An identifier of a class or an add-in item.</summary>
    public class UID
    {
        public object Value { get; set; }
    }

    public class UIDClass : UID { }

    public interface ISet
    {
        int Count { get; }
        void Add(object unk);
        void Reset();
        object Next();
    }

    public class SetClass : ISet
    {
        private readonly List<object> items = new List<object>();
        private int position;

        public int Count { get { return items.Count; } }
        public void Add(object unk) { items.Add(unk); }
        public void Reset() { position = 0; }
        public object Next() { return position < items.Count ? items[position++] : null; }
    }
}

namespace ESRI.ArcGIS.ADF.CATIDs
{
    /// <summary>Component category of the ArcMap commands.</summary>
    public static class MxCommands { }
}

namespace ESRI.ArcGIS.ADF.COMSupport
{
    public static class OLE
    {
        public static object GetIFontDispFromFont(Font font)
        {
            return new FontDisp { Font = (Font)font.Clone() };
        }

        private class FontDisp : stdole.IFontDisp
        {
            public Font Font;
            /// <summary>
            /// Every setter here discards its value, so changing the font through this object has
            /// no effect, unlike a real IFontDisp.
            /// </summary>
            public string Name { get { return Font.Name; } set { } }
            public decimal Size { get { return (decimal)Font.Size; } set { } }
            public bool Bold { get { return Font.Bold; } set { } }
            public bool Italic { get { return Font.Italic; } set { } }
            public bool Underline { get { return Font.Underline; } set { } }
            public bool Strikethrough { get { return Font.Strikeout; } set { } }
            public short Weight { get { return (short)(Font.Bold ? 700 : 400); } set { } }
            public short Charset { get { return Font.GdiCharSet; } set { } }
        }
    }
}
