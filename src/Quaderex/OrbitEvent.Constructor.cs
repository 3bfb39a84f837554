using System.Windows.Forms;

namespace Quaderex {
    /// <summary>
    /// OrbitEvent class. This class is the generic representation of an event that can be capture by an OrbitViewer. Custom event handlers
    /// may be added to an OrbitViewer, to receive and handle an OrbitEvent whenever the viewer receives one from the ZDesktop instance. In order to
    /// properly implement an OrbitEvent handler, first create a new class that inherits from OrbitEvent. Then, implement a static function that 
    /// determines whether or not your OrbitEvent will consume a given string event name. For example, to intercept a loadPublicationSuccess event,
    /// you may use the accepts function below:
    /// 
    /// <example>
    ///        static bool accepts(string eventName) {
    ///            if(eventName == "loadPublicationSuccess") {
    ///                return true;
    ///            }
    ///            return false;
    ///        }
    /// </example>
    /// 
    /// Next, define what data should be accessible within your event, and how to retrieve the data. Once you have defined your class, you may use it
    /// by adding a new C#-equivalent function to your OrbitViewerContainer (such as this one):
    /// 
    /// <example>
    ///             orbitViewerContainer.AddOrbitViewerEventHandler(delegate (OrbitEvent evt) {
    ///                LoadPublicationEvent e = (LoadPublicationEvent)evt;
    ///				    label_DebugMessage.Text = "Finished loading publication. Is Success: " + e.IsSuccess();
    ///            });
    /// </example>
    /// </summary>
    public partial class OrbitEvent {
        /// <summary>
        /// The internal constructor means that only this assembly can create or derive event types.
        /// Each subclass keeps its own raw eventName and eventValue. The static accepts method is
        /// also declared separately on each subclass, so there is no shared contract between them.
        /// </summary>
        internal OrbitEvent() { }
    }
}
