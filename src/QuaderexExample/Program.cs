using System;
using System.Windows.Forms;
using Quaderex;

namespace QuaderexExample
{
    /// <summary>
    /// A form hosting an OrbitWebClient: once the client is ready it loads a publication, opens a
    /// panorama viewer at a coordinate and prints the viewer ids and the photo that come back.
    /// Arguments: publication, x, y, crs (defaults: Amersfoort 155012 463001 28992).
    /// </summary>
    internal class Program : Form, OrbitWebClientContainer
    {
        private readonly OrbitWebClient client = new OrbitWebClient();
        private readonly string[] args;

        private Program(string[] args)
        {
            this.args = args.Length == 4 ? args : new[] { "Amersfoort", "155012", "463001", "28992" };
            client.Dock = DockStyle.Fill;
            Controls.Add(client);
            Load += (sender, e) => client.InitializeOrbit(this);
        }

        public void ProcessOrbitReady(OrbitWebClient orbit)
        {
            orbit.LoadPublicationEvents += (owc, e) =>
            {
                if (e.IsFailure())
                {
                    Console.WriteLine("Publication not loaded: " + e.GetFault().FaultString);
                    return;
                }
                string[] ids = owc.GetPanorama().OpenViewerAtXY(double.Parse(args[1]), double.Parse(args[2]), args[3], new PanoramaLoadingOptions());
                Console.WriteLine("Viewer ids: " + string.Join(", ", ids));
                foreach (string id in ids)
                    Console.WriteLine("Viewer " + id + ": " + owc.GetPanorama().GetViewer(id).GetPhoto());
            };
            orbit.LoadPublication(args[0]);
            BeginInvoke(new Action(Close));
        }

        [STAThread]
        private static void Main(string[] args)
        {
            Application.Run(new Program(args));
        }
    }
}
