using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ArcMapHost;
using BririTix;
using Xunit;

namespace Quaderex.AddIn.Tests
{
    /// <summary>
    /// Starts the host stand-in with the add-in once for all tests, with the add-in's settings in a
    /// fresh folder that holds the settings of an older version.
    /// </summary>
    internal static class AddIn
    {
        internal static readonly string Home = Path.Combine(Path.GetTempPath(), "quaderex-addin-tests-" + Guid.NewGuid().ToString("N"));
        internal static readonly string SettingsFolder = Path.Combine(Home, "Orbit", "Orbit for ArcGIS");
        private static Host host;
        private static Control ui;

        /// <summary>
        /// Runs the test's steps on the one thread that owns the host's windows, inside its message
        /// loop, and hands back what failed.
        /// </summary>
        internal static void Run(Action steps)
        {
            if (ui == null)
            {
                System.Threading.ManualResetEvent started = new System.Threading.ManualResetEvent(false);
                System.Threading.Thread thread = new System.Threading.Thread(() =>
                {
                    ui = new Control();
                    ui.CreateControl();
                    started.Set();
                    Application.Run();
                });
                thread.IsBackground = true;
                thread.SetApartmentState(System.Threading.ApartmentState.STA);
                thread.Start();
                started.WaitOne();
            }
            Exception failure = null;
            ui.Invoke(new Action(() =>
            {
                try { steps(); }
                catch (Exception e) { failure = e; }
            }));
            if (failure != null)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(failure).Throw();
        }

        internal static Host Host
        {
            get
            {
                if (host == null)
                {
                    Environment.SetEnvironmentVariable("XDG_DATA_HOME", Home);
                    Environment.SetEnvironmentVariable("temp", Path.GetTempPath());
                    Directory.CreateDirectory(SettingsFolder);
                    File.WriteAllText(Path.Combine(SettingsFolder, "Orbit.ArcGIS.dll"), "");
                    File.WriteAllText(Path.Combine(SettingsFolder, "Orbit.ArcGIS.dll.config"),
                        "<configuration><appSettings><add key=\"version\" value=\"10.0\" /><add key=\"helpURL\" value=\"http://localhost/old-help\" /></appSettings></configuration>");
                    host = new Host(AppDomain.CurrentDomain.BaseDirectory);
                    host.Show();
                }
                return host;
            }
        }

        /// <summary>Login: the panorama window shows and creates its viewer.</summary>
        internal static PanoWindow Login()
        {
            using (new Dialogs())
            {
                Host.ClickCommand(ThisAddIn.IDs.LoginBtn);
                Pump(() => ArcGISCommon.QuaderexPanoControl != null && ArcGISCommon.QuaderexPanoControl.OrbitWebClient != null);
            }
            return ArcGISCommon.QuaderexPanoControl;
        }

        /// <summary>Logged in, with the state that a granted licence and a loaded publication leave.</summary>
        internal static PanoWindow Ready()
        {
            PanoWindow window = Login();
            window.orbitReady = true;
            window.publicationLoaded = true;
            ArcGISCommon.QuaderexActivated = true;
            window.OrbitWebClient.SetCRS(window.PanoCRS.ToString());
            Config.SetConfigKey("publication", "Amersfoort");
            return window;
        }

        /// <summary>The movie in the window's viewer, for what a person does inside it.</summary>
        internal static AxShockwaveFlashObjects.ViewerMovie Movie(PanoWindow window)
        {
            return ((AxShockwaveFlashObjects.AxShockwaveFlash)window.OrbitWebClient.Controls[0]).Movie;
        }

        internal static void Pump(Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < 5000)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }

        internal static string Log()
        {
            using (FileStream file = File.Open(Path.Combine(SettingsFolder, "Orbit.ArcGIS.log"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                return new StreamReader(file).ReadToEnd();
        }
    }

    /// <summary>
    /// Answers the modal dialogs that open while it lives: notes each one ("caption: message") and
    /// closes it, after handing it to the given inspection.
    /// </summary>
    internal sealed class Dialogs : IDisposable
    {
        internal readonly List<string> Shown = new List<string>();
        private readonly Timer timer = new Timer { Interval = 30 };

        internal Dialogs(Action<Form> inspect = null)
        {
            timer.Tick += (sender, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    FieldInfo message = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    Shown.Add(form.Text + ": " + (message == null ? "" : message.GetValue(form)));
                    if (inspect != null)
                        inspect(form);
                    form.Close();
                }
            };
            timer.Start();
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }
}
