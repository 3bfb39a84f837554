using System;
using System.Windows.Forms;

namespace Quaderex {
    /// <summary>
    ///
    /// <para>
    /// This namespace wraps, or provides, a number of client-side Actionscript-to-Orbit API functions
    /// and classes/variables into a native Orbit namespace. This makes it simple to handle events, adjust expected settings, or process
    /// your panorama data by utilizing the Orbit API wrapper. However, since the project was started before value or type safety was truly "known" to
    /// budget/timelines, there are still string-constant-references which exist in parts of the API for Orbit.
    /// 
    /// This means that Orbit's NSApi for native C#/.NET projects is a hybrid. Event names are not *yet* safe, for example, and certain options use 
    /// "value" objects instead of constants defined in classes. Parts of Orbit have already been upgraded to use a functional "type safety" concept,
    /// however:
    /// 
    /// + Using "value safety", in-case a developer attempts to rename the public flag required by Orbit AS3 components to use Panorama Viewer services.
    /// + Added some simple "constant" class declarations to inform the developer of expected option/value pairs.
    /// 
    /// </para>
    /// 
    /// <para>
    /// 
    ///
    /// The Orbit namespace should be utilized within a local namespace import, near the head of the file:
    ///
    /// <example>
    ///using System;
    ///using System.Drawing;
    ///using System.Windows.Forms;
    ///using System.Xml;
    ///using Orbit; // Orbit Import Statement
    ///</example>
    /// 
    ///
    /// From there, you may simply generate the native objects, which in-turn generate the appropriate OrbitViewer object and Flash wrapper:
    /// 
    /// <example>
    ///        ... Code continues ...
    ///        System.Windows.Forms.Panel panel1;
    ///        System.Windows.Forms.Panel panel2;
    ///        OrbitViewer panoLive;
    ///        OrbitViewer panoStd;
    ///        ... Code continues ...
    ///
    ///        #region Form OnLoad event handler
    ///        private void Form1_Load(object sender, EventArgs e) {
    ///            ... Code continues ...
    ///            panel1 = new System.Windows.Forms.Panel();
    ///            panel2 = new System.Windows.Forms.Panel(); 
    ///            panel1.Dock = System.Windows.Forms.DockStyle.Fill;
    ///            panel2.Dock = System.Windows.Forms.DockStyle.Fill;
    /// 
    ///            panoLive = new PanoramaViewer(panel1);
    ///            panoStd = new PanoramaViewer(panel2);
    ///            ... Code continues ...
    ///        }
    ///        #endregion
    ///        ... Code continues ...
    /// </example>
    /// 
    /// This will implicitly initialize the OSE Panorama Viewer (std), as well as a variant optimized especially for the
    /// Live Panorama Kiosk. At this point, you can begin to utilize the API functions, as well as attach event handlers.
    /// 
    /// </para>
    /// Enjoy!
    /// </summary>
    class NamespaceDoc {
    }
}
