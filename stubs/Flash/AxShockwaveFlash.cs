// Stand-in for the Shockwave Flash ActiveX control (a renderer that cannot be had here): a plain
// Windows Forms control with the members that the web client library uses. LoadMovie starts the
// viewer movie stand-in (ViewerMovie), CallFunction hands it the external-interface XML calls, and
// the movie's own calls come back through the FlashCall event.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace AxShockwaveFlashObjects
{
    public delegate void _IShockwaveFlashEvents_FlashCallEventHandler(object sender, _IShockwaveFlashEvents_FlashCallEvent e);

    public class _IShockwaveFlashEvents_FlashCallEvent
    {
        public string request;

        public _IShockwaveFlashEvents_FlashCallEvent(string request)
        {
            this.request = request;
        }
    }

    public class AxShockwaveFlash : Control, ISupportInitialize
    {
        public event _IShockwaveFlashEvents_FlashCallEventHandler FlashCall;

        public string FlashVars { get; set; }
        public string WMode { get; set; }
        public AxHost.State OcxState { get; set; }

        /// <summary>The movie that LoadMovie started; null before.</summary>
        public ViewerMovie Movie { get; private set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        public void LoadMovie(int layer, string url)
        {
            Movie = new ViewerMovie(this);
            Movie.Start();
        }

        public string CallFunction(string request)
        {
            if (Movie == null)
                throw new InvalidOperationException("No movie is loaded");
            return Movie.Call(request);
        }

        internal void RaiseFlashCall(string request)
        {
            if (FlashCall != null)
                FlashCall(this, new _IShockwaveFlashEvents_FlashCallEvent(request));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (Movie != null)
                e.Graphics.DrawString(Movie.ToString(), Font, System.Drawing.Brushes.Black, 4, 4);
        }
    }
}
