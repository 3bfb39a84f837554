using System.IO;
using System.Windows.Forms;
using AxShockwaveFlashObjects;
using Quaderex;

namespace Quaderex.Tests
{
    /// <summary>A container that starts a web client on the movie stand-in, as a program does.</summary>
    internal class ReadyClient : OrbitWebClientContainer
    {
        internal readonly OrbitWebClient Client = new OrbitWebClient();
        internal OrbitWebClient Ready;

        internal ReadyClient(bool start = true)
        {
            // InitializeOrbit looks for the movie beside the program: here the test host.
            string swf = Path.Combine(Application.StartupPath, "WebClient_api.swf");
            if (!File.Exists(swf))
                File.Copy(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "WebClient_api.swf"), swf);
            if (start)
                Client.InitializeOrbit(this);
        }

        internal ViewerMovie Movie => Client.GetFlashViewer().Movie;

        public void ProcessOrbitReady(OrbitWebClient orbit)
        {
            Ready = orbit;
        }
    }
}
