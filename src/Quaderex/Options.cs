using System.Collections.Generic;

namespace Quaderex {
    /// <summary>
    /// Options class. Takes a Dictionary of key-value pairs as its options-storing instance variable. 'Options' as an
    /// abstract data type are functionality-specific (such as Panorama Viewer options, OrbitViewer measure options...). 
    /// This class can be used to customize functionalities such as panorama movie updates, or measure options. Please
    /// refer to the method-specific documentation in order to determine which types of options are available for a given
    /// OrbitViewer functionality.
    /// </summary>
    public class Options {
        /// <summary>
        /// Instance variable 'Options'. This is the Dictionary object which stores each option available.
        /// </summary>
        internal Dictionary<string, object> options;
        /// <summary>
        /// Constructor. Takes no arguments. Creates a new Dictionary for options.
        /// </summary>
        public Options() {
            // Keys are compared ordinally and case-sensitively, so "printDebug" and "PrintDebug"
            // are two separate options.
            this.options = new Dictionary<string, object>();
        }
        /// <summary>
        /// GetOption function. Takes an <code>string %%name%%</code> of the option you would like to return a value for (such as "printDebug"). Returns 
        /// <code>object</code> value of the given option. 
        /// </summary>
        public object GetOption(string name) {
            // An unset name throws KeyNotFoundException instead of returning null, and a null name
            // throws ArgumentNullException.
            return this.options[name];
        }
        /// <summary>
        /// SetOption function. Takes an <code>string %%name%%</code> of the option you would like to set a value for (such as "printDebug") and the <code>object %%value%%</code> which you
        /// would like to set it to. Note that some options expect a specific value type, such as Flash must contain objects (like a self-contained Delegate object), and must know how to 
        /// call its functions.
        /// </summary>
        public void SetOption(string name, object value) {
            // The indexer overwrites any existing value, so setting the same name again keeps only
            // the last value.
            this.options[name] = value;
        }
    }
}
