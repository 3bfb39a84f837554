using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using AxShockwaveFlashObjects;

namespace Quaderex
{
	/// <summary>
	/// Hosts the Flash viewer and forwards calls to it by name through FlashTools. Methods that
	/// reach the movie throw until it reports ready after InitializeOrbit. Events from the movie
	/// are raised as the C# events below or passed on to the map, panorama and oblique handlers.
	/// </summary>
	public class OrbitWebClient : UserControl
	{
		// c# events we support
		public event LoadPublicationEventHandler LoadPublicationEvents;
		public event LoadPublicationListEventHandler LoadPublicationListEvents;
		public event CheckConnectionEventHandler CheckConnectionEvents;
		public event ClosePublicationEventHandler ClosePublicationEvents;
		public event CheckLicenseEventHandler CheckLicenseEvents;
		public event SelectedObjectChangedEventHandler SelectedObjectChangedEvents;
		public event LoginConfigurationChangedEventHandler LoginConfigurationChangedEvents;
		
		/// <summary>
		/// This is set only by InitializeOrbit. When it is null, readiness is still recorded but no
		/// ProcessOrbitReady callback is made.
		/// </summary>
		private OrbitWebClientContainer container = null; // intended to be set by the container object
		/// <summary>
		/// This stays false until the movie sends WebClientReady_FV. Until then every method that
		/// calls check() throws.
		/// </summary>
		private bool initialized = false;
		private bool debug = false;
		
		// handler classes which wrap internal JS objects
		private Map map;
		private Panorama panorama;
		private Oblique oblique;
		
		private System.ComponentModel.IContainer components = null;
		private AxShockwaveFlashObjects.AxShockwaveFlash flashViewer;
		
		public OrbitWebClient()
		{
			Console.WriteLine("Creating the Orbit Web Component");
			Console.WriteLine("DotNet release version: " + this.GetDotNetReleaseVersion());
			Console.WriteLine("DotNet release date: " + this.GetDotNetReleaseDate());
			
			// The viewer field is still null here; InitializeComponent below creates it.
			this.map = new Map(this);
			this.panorama = new Panorama(this);
			this.oblique = new Oblique(this);
			
			InitializeComponent();
		}
		
		// Return the release that this library was created from.
		// Must by a string in the format: major.minor
		public string GetDotNetReleaseVersion()
		{
			// This is a fixed string; any new value must keep the major.minor format stated above.
			return "11.1";
		}

		// Return the date this library was created.
		// Must by a string in the format: yyyy.mm.dd
		public string GetDotNetReleaseDate()
		{
			return "2015.10.06";
		}
		
		// for internal use
		internal AxShockwaveFlashObjects.AxShockwaveFlash GetFlashViewer()
		{
			return this.flashViewer;
		}
		
		public bool GetDebug()
		{
			return this.debug;
		}
		
		/// <summary>
		/// The flag is read on each call, so a change applies from the next call or callback.
		/// </summary>
		public void SetDebug(bool debug)
		{
			this.debug = debug;
		}
		
		// Fire off a method call into the flash API by name.  This allows methods
		// in the flash API to be invoked even where no corresponding c# wrapper
		// method exists.  The methods are presented within the current Orbit object
		// (for example, the addWktLayer method is actually a method on the Orbit
		// object, even though it is invoked here on the OrbitWebClient object).
		public Object CallOrbitMethod(string methodName, List<Object> arguments)
		{
			// Unlike the wrapper methods, this does not call check(), so it can reach the movie
			// before it reports ready. The arguments go to FlashTools as given; null may be
			// passed, as the wrappers do for calls without arguments.
			return FlashTools.FlashCall(this.flashViewer, methodName, arguments, this.debug);
		}

		// Initializes Orbit settings.
		// The container is used to make the ProcessOrbitReady callback when the Orbit Web Client
		// has finished initializing.
		public void InitializeOrbit(OrbitWebClientContainer container)
		{
			Console.WriteLine("Initializing the Orbit Web Component");
			Console.WriteLine("Debug: " + this.debug);
			Console.WriteLine("Container: " + container);
			
			// store the container which will be used for the Orbit Ready callback
			this.container = container;
			
			// attach the trigger
			this.flashViewer.FlashCall += new AxShockwaveFlashObjects._IShockwaveFlashEvents_FlashCallEventHandler(flashViewer_Callback);
			Console.WriteLine("Added a listener to the external flash calls");
			
			// note: ComponentID must be the same in JavaScript/Flash, C#, Java, Xcode, etc.
			this.flashViewer.FlashVars = "ComponentID=FV";

			// Use the direct rendering mode of the flash player.
			this.flashViewer.WMode = "direct";
			
			// load the SWF file
			String flashPath = Application.StartupPath + "\\WebClient_api.swf";
			Console.WriteLine("Loading the flash viewer from '" + flashPath + "'");
			
			// Do the check before trying to load the movie, since we don't want the error
			// swallowed up by the internal flash state code.
			if(!System.IO.File.Exists(flashPath))
				throw new System.SystemException("SWF file '" + flashPath +"' not found");
			
			// The movie is loaded last, after the FlashCall handler is attached, so the ready call
			// from the movie finds it in place. Call InitializeOrbit once per control. Each call
			// attaches another handler, and every callback would then be dispatched once per
			// handler.
			this.flashViewer.LoadMovie(0, flashPath);
			Console.WriteLine("Loaded the flash viewer");
		}
		
		// Check API events, and if unknown, pass control to the API component objects.
		// Returns true if the event is known, false if the event was unknown.
		internal bool DispatchEvent(String eventName, Object eventValue)
		{
		    // Each branch returns true once the name is accepted, even with no subscribers. An
		    // accepted event is therefore never passed on to the map, panorama or oblique
		    // handlers.
		    if(LoadPublicationEvent.accepts(eventName))
		    {
		        if(this.LoadPublicationEvents != null)
		            this.LoadPublicationEvents(this, new LoadPublicationEvent(eventName, eventValue));
		        return true;
		    }
		    if(LoadPublicationListEvent.accepts(eventName))
		    {
		        if(this.LoadPublicationListEvents != null)
		            this.LoadPublicationListEvents(this, new LoadPublicationListEvent(eventName, eventValue));
		        return true;
		    }
		    if(CheckConnectionEvent.accepts(eventName))
		    {
		        if(this.CheckConnectionEvents != null)
		            this.CheckConnectionEvents(this, new CheckConnectionEvent(eventName, eventValue));
		        return true;
		    }
		    if(ClosePublicationEvent.accepts(eventName))
		    {
		        if(this.ClosePublicationEvents != null)
		            this.ClosePublicationEvents(this, new ClosePublicationEvent(eventName, eventValue));
		        return true;
		    }
		    if(CheckLicenseEvent.accepts(eventName))
		    {
		        if(this.CheckLicenseEvents != null)
		            this.CheckLicenseEvents(this, new CheckLicenseEvent(eventName, eventValue));
		        return true;
		    }
		    if(SelectedObjectChangedEvent.accepts(eventName))
		    {
		        if(this.SelectedObjectChangedEvents != null)
		            this.SelectedObjectChangedEvents(this, new SelectedObjectChangedEvent(eventName, eventValue));
		        return true;
		    }
		    if(LoginConfigurationChangedEvent.accepts(eventName))
		    {
		        if(this.LoginConfigurationChangedEvents != null)
		            this.LoginConfigurationChangedEvents(this, new LoginConfigurationChangedEvent(eventName, eventValue));
		        return true;
		    }
		    
		    return false;
		}
		
		/// <summary>
		/// Method names are compared with ordinal, case-sensitive Equals and must match the names
		/// sent from ActionScript exactly. Any other name is ignored without a message.
		/// </summary>
		private void DispatchFlashInvoke(String methodName, String returnType, XmlNode arguments)
		{
			// Channel logging via the console.log call to the .NET console
			if(methodName.Equals("console.log"))
			{
				String message = arguments.ChildNodes[0].InnerText;
				if(debug)
					Console.WriteLine("FLASHLOG: " + message);
			}
			
			// NOTE: Currently using the FV name in ActionScript
			if(methodName.Equals("WebClientReady_FV"))
			{
				// This is set before the container callback so that API calls made inside
				// ProcessOrbitReady pass check(). Nothing shown here sets it back to false.
				initialized = true;
				if(debug)
					Console.WriteLine("The flash viewer is ready");
				Console.WriteLine("The Orbit Web Client has finished initializing");
				if(container != null)
				{
					container.ProcessOrbitReady(this);
				}
			}
			
			// NOTE: Currently using the FV name in ActionScript
			if(methodName.Equals("WebClientEvent_FV"))
			{
				// The first child holds the event name and the optional second child holds the
				// value. An event without a value is dropped here, before any dispatch or
				// unknown-name warning.
				String eventName = arguments.ChildNodes[0].InnerText;
				if(debug)
					Console.WriteLine("Got flash viewer event '" + eventName + "'");

				// If "event" has no value...
				if(arguments.ChildNodes.Count < 2)
					return;

				Object eventValue = FlashTools.FromFlashResult(arguments.ChildNodes[1], debug);
				
				// Order matters. This control's own events are tried first, then map, panorama and
				// oblique, and the first handler that accepts the name ends the search.
				if(DispatchEvent(eventName, eventValue))
					return;
				if(this.map.DispatchEvent(eventName, eventValue))
					return;
				if(this.panorama.DispatchEvent(eventName, eventValue))
					return;
				if(this.oblique.DispatchEvent(eventName, eventValue))
					return;
				
				if(debug)
					Console.WriteLine("WARNING: unknown event name '" + eventName + "'");
			}
		}
		
		/// <summary>
		/// Handles every FlashCall request from the movie. Only a root element named "invoke" is
		/// processed; other roots are parsed and then ignored.
		/// </summary>
		private void flashViewer_Callback(Object sender, _IShockwaveFlashEvents_FlashCallEvent e)
		{
			if(this.debug)
				Console.WriteLine("Got generic flash player callback");
			if(this.debug)
				Console.WriteLine("The request is '" + e.request + "'");
			XmlDocument doc = new XmlDocument();
			// With no resolver, no external DTD or entity referenced by the request is fetched.
			doc.XmlResolver = null;
			// A malformed request makes LoadXml throw an XmlException, which propagates out of
			// this event handler.
			doc.LoadXml(e.request);
			XmlElement root = doc.DocumentElement;
			if(this.debug)
				Console.WriteLine("The event information is:");
			if(this.debug)
				doc.Save(Console.Out);
			if(this.debug)
				Console.Out.WriteLine();
			
			String rootType = root.Name;
			if(this.debug)
				Console.WriteLine("The callback type is '" + rootType + "'");
			if(rootType.Equals("invoke"))
			{
				// Both attributes must be present. A missing one gives null from Attributes, and
				// reading Value then throws.
				String methodName = root.Attributes["name"].Value;
				String returnType = root.Attributes["returntype"].Value;
				XmlNode arguments = root.ChildNodes[0];
				if(this.debug)
					Console.WriteLine("Invoking method '" + methodName + "'");
				DispatchFlashInvoke(methodName, returnType, arguments);
			}
		}

		// Throws an error to warn the developer if an API call is made
		// before the Orbit Web Client has finished initializing.
		internal void check()
		{
			// Writes the message to the console, then throws SystemException. The wrappers below
			// call this first; CallOrbitMethod and the GetMap, GetPanorama and GetOblique
			// accessors do not.
			if(!initialized)
				Console.WriteLine("Error: an API call has been made before the Orbit Web Client has finished initializing");
			if(!initialized)
				throw new System.SystemException("Error: an API call has been made before the Orbit Web Client has finished initializing");
		}
		
		// Returns a string such as "17.0 alpha 8"
		public String GetVersion()
		{
			check();
			return FlashTools.FlashCall_string(this.flashViewer, "getVersion", null, this.debug);
		}
		
		// Returns date of release in "mmmm dd, yyyy" format such as "September 29, 2010"
		public String GetVersionDate()
		{
			check();
			return FlashTools.FlashCall_string(this.flashViewer, "getVersionDate", null, this.debug);
		}
		
		// Note: this method is for compatibility with the web-only API, and is currently
		// unused by the web browser client. For mobile platforms, the correct server URL
		// is passed on compile time.
		public void SetServer(String url)
		{
			check();
			List<Object> argument = new List<Object>();
			argument.Add(url);
			FlashTools.FlashCall(this.flashViewer, "setServer", argument, this.debug);
		}

		public void SetCredentials(String username, String password)
		{
			check();
			List<Object> argument = new List<Object>();
			argument.Add(username);
			argument.Add(password);
			FlashTools.FlashCall(this.flashViewer, "setCredentials", argument, this.debug);
		}
		
		// Test whether the Orbit Server can be reached using current URL, username, and password.
		// Calls back to the event handler provided by C#.
		public void CheckConnection()
		{
			check();
			FlashTools.FlashCall(this.flashViewer, "checkConnection", null, this.debug);
		}
		
		// Loads a publication with given name and optional startup parameters.
		// If startup parameters are not present, defaults are set by Orbit.
		// startupParameters should be an Options object.
		// The publication may fail to load for a variety of reasons (not exist, access denied, license error, job queue full).
		// If load succeeds, an event handler provided by C# will be called.
		// If load fails, an event handler provided by C# will be called.
		// If the URL is wrong or the server is down, an event handler provided by C# will be called.
		public void LoadPublication(String publicationName, Options options = null)
		{
			check();
			List<Object> arguments = new List<Object>();
			arguments.Add(publicationName);
			// A null Options is sent as null, which leaves the startup parameters to Orbit's
			// defaults. Otherwise the inner options value is sent.
			arguments.Add(options == null ? null : options.options);
			FlashTools.FlashCall(this.flashViewer, "loadPublication", arguments, this.debug);
		}
		
		// Closes a publication if loaded
		public void ClosePublication()
		{
			check();
			FlashTools.FlashCall(this.flashViewer, "closePublication", null, this.debug);
		}
		
		// Applies the startup parameters of the currently loaded publication
		// (the startup parameters in effect at the end of load on a publication currently loaded)
		// Usually called just after a publication has been loaded to set up the view.
		public void ApplyPublicationStartupParameters()
		{
			check();
			FlashTools.FlashCall(this.flashViewer,  "applyPublicationStartupParameters", null, this.debug);
		}
		
		// Adds a layer containing one WKT object to the map, panorama, and schematic.
		// legendParameters should be a LegendParameters object.
		//
		// attributeDefinitions should be a list of AttributeDefinition objects.
		// attributeRows should be a list of lists of attribute values, in the order of the attribute definitions.
		//
		// Returns True if the layer name is available and false if the name was already used.
		public bool AddWKTLayer(String name, String wkt, String crs, LegendParameters legendParameters = null, List<AttributeDefinition> attributeDefinitions = null, List<List<Object>> attributeRows = null)
		{
			check();
			// This stays null when no definitions are given, so null is sent rather than an empty
			// list. An empty input list is sent as an empty list.
			List<Dictionary<String, Object>> attributeDefinitionsList = null;
			if(attributeDefinitions != null)
			{
				attributeDefinitionsList = new List<Dictionary<String, Object>>();
				foreach(AttributeDefinition attributeDefinition in attributeDefinitions)
				{
					attributeDefinitionsList.Add(attributeDefinition.ToDictionary());
				}
			}

			List<Object> arguments = new List<Object>();
			arguments.Add(name);
			arguments.Add(wkt);
			arguments.Add(crs);
			arguments.Add(legendParameters == null ? null : legendParameters.parameters);
			arguments.Add(attributeDefinitionsList);
			// Rows are sent as given. Each row's values must follow the order of
			// attributeDefinitions.
			arguments.Add(attributeRows);
			return FlashTools.FlashCall_bool(this.flashViewer, "addWKTLayer", arguments, this.debug);
		}
		
		// Add an object to a WKT layer that was created with addWKTLayer(...)
		// The object will use the same attributes and legend parameters as the other
		// objects on the layer.
		//
		// attributeRows should be a list of lists of attribute values, in the order of the attribute definitions.
		//
		// Returns True if the layer name exists and false if there is no layer with the given name.
		public bool AddWKTToWKTLayer(String layerName, String wkt, String crs, List<List<Object>> attributeRows = null)
		{
			check();
			List<Object> arguments = new List<Object>();
			arguments.Add(layerName);
			arguments.Add(wkt);
			arguments.Add(crs);
			arguments.Add(attributeRows);
			return FlashTools.FlashCall_bool(this.flashViewer, "addWKTToWKTLayer", arguments, this.debug);
		}
		
		// Removes a layer from the map, panorama, and schematic.
		//
		// Returns True if the layer was removed and false if there was no layer with the given name.
		public bool RemoveLayer(String name)
		{
			check();
			List<Object> arguments = new List<Object>();
			arguments.Add(name);
			return FlashTools.FlashCall_bool(this.flashViewer, "removeLayer", arguments, this.debug);
		}

		// Get whether map should be displayed.
		// Note: this includes the panorama!
		// For mobile, it is always true.
		public bool GetMapVisible()
		{
			check();
			return FlashTools.FlashCall_bool(this.flashViewer, "getMapVisible", null, this.debug);
		}
		
		// Sets whether map should be displayed.
		// Setting this to false happens if the mobile app displays the panorama
		// full screen because the user requested it when the device is shaken.
		public void SetMapVisible(bool visible)
		{
			check();
			List<Object> argument = new List<Object>();
			argument.Add(visible);
			FlashTools.FlashCall(this.flashViewer, "setMapVisible", argument, this.debug);
		}

		// Get whether panorama should be displayed.
		// For mobile, it is always false.
		public bool GetPanoramaVisible()
		{
			check();
			return FlashTools.FlashCall_bool(this.flashViewer, "getPanoramaVisible", null, this.debug);
		}
		
		// Set whether panorama should be displayed.
		public void SetPanoramaVisible(bool visible)
		{
			check();
			List<Object> argument = new List<Object>();
			argument.Add(visible);
			FlashTools.FlashCall(this.flashViewer, "setPanoramaVisible", argument, this.debug);
		}

		// Get whether the copy measurement to clipboard control should be displayed.
		// Desktop only.
		public bool GetCopyMeasurementToClipboardVisible()
		{
			check();
			return FlashTools.FlashCall_bool(this.flashViewer, "getCopyMeasurementToClipboardVisible", null, this.debug);
		}
		
		// Set whether the copy measurement to clipboard control should be displayed.
		// Desktop only.
		public void SetCopyMeasurementToClipboardVisible(bool visible)
		{
			check();
			List<Object> argument = new List<Object>();
			argument.Add(visible);
			FlashTools.FlashCall(this.flashViewer, "setCopyMeasurementToClipboardVisible", argument, this.debug);
		}
		
		// Returns an object which provides control over the map
		public Map GetMap()
		{
			// There is no check() here. The handler objects exist from construction and can be
			// fetched before the movie is ready.
			return this.map;
		}

		// Returns an object which provides control over the panorama
		public Panorama GetPanorama()
		{
			return this.panorama;
		}
		
		// Returns an object which provides control over the oblique (desktop only)
		public Oblique GetOblique()
		{
			return this.oblique;
		}
		
		// Returns the value of the app setting with the given name,
		// or null if no such setting.
		// For mobile, setting names understood are:
		//   phone-map-background-image
		//   phone-panorama-background-image
		// For desktop, setting names understood are:
		//   map-background-image
		//   panorama-background-image
		//   oblique-background-image
		public string GetSetting(String name)
		{
			check();
			List<Object> argument = new List<Object>();
			argument.Add(name);
			return FlashTools.FlashCall_string(this.flashViewer, "getSetting", argument, this.debug);
		}
		
		// Sets the value of the app setting with the given name
		// For mobile, setting names understood are:
		//   phone-map-background-image
		//   phone-panorama-background-image
		// For desktop, setting names understood are:
		//   map-background-image
		//   panorama-background-image
		//   oblique-background-image
		public void SetSetting(String name, String value)
		{
			check();
			List<Object> arguments = new List<Object>();
			arguments.Add(name);
			arguments.Add(value);
			FlashTools.FlashCall(this.flashViewer, "setSetting", arguments, this.debug);
		}
		
		// Sets the size of the component in pixels.
		public void SetSize(int width, int height)
		{
			// This only tells the viewer its size. The Size of this control and of the docked
			// viewer is not changed here.
			check();
			List<Object> arguments = new List<Object>();
			arguments.Add(width);
			arguments.Add(height);
			FlashTools.FlashCall(this.flashViewer, "setSize", arguments, this.debug);
		}
		
		// Gets the value of the CRS setting for the right side (the map or panorama, not the oblique)
		public String GetCRS()
		{
			check();
			return FlashTools.FlashCall_string(this.flashViewer, "getCRS", null, this.debug);
		}
		
		// Sets the value of the CRS setting for the right side (the map or panorama, not the oblique)
		// Note: The default is "default", which uses the CRS code from the user's account.
		public void SetCRS(String crs)
		{
			check();
			List<Object> argument = new List<Object>();
			argument.Add(crs);
			FlashTools.FlashCall(this.flashViewer, "setCRS", argument, this.debug);
		}
		
		// Gets the value of the CRS setting for the left side (the schematic, not the map or panorama)
		public String GetDisplayCRS()
		{
			check();
			return FlashTools.FlashCall_string(this.flashViewer, "getDisplayCRS", null, this.debug);
		}
		
		// Sets the value of the CRS setting for the left side (the schematic, not the map or panorama)
		// Note: The default is "default", which displays coordinates and measurements in meters.
		public void SetDisplayCRS(String crs)
		{
			check();
			List<Object> argument = new List<Object>();
			argument.Add(crs);
			FlashTools.FlashCall(this.flashViewer, "setDisplayCRS", argument, this.debug);
		}

		// Gets the CRS that the currently loaded publication uses.
		// If no publication is loaded, returns null.
		public String GetPublicationCRS()
		{
			check();
			return FlashTools.FlashCall_string(this.flashViewer, "getPublicationCRS", null, this.debug);
		}
		
		// Set the developer ID to the given value.
		// This will be used in future calls to the license server, such as
		// when checkLicense() is called.
		// Note: will have no effect for the web browser, but may be used in
		// the future by other Orbit apps.
		public void SetDeveloperId(String id)
		{
			check();
			List<Object> argument = new List<Object>();
			argument.Add(id);
			FlashTools.FlashCall(this.flashViewer, "setDeveloperId", argument, this.debug);
		}
		
		// Set the product ID to the given value.
		// This will be used in future calls to the license server, such as
		// when checkLicense() is called.
		// Note: will have no effect for the web browser, but may be used in
		// the future by other Orbit apps.
		public void SetProductId(String id)
		{
			check();
			List<Object> argument = new List<Object>();
			argument.Add(id);
			FlashTools.FlashCall(this.flashViewer, "setProductId", argument, this.debug);
		}

		// Set the channel license server URL to the given value.
		// This is the top level URL that Orbit will use with the
		// developer ID, product ID, and channel name to acquire a key to
		// Orbit connection info.
		public void SetLicenseServer(String url)
		{
			check();
			List<Object> argument = new List<Object>();
			argument.Add(url);
			FlashTools.FlashCall(this.flashViewer, "setLicenseServer", argument, this.debug);
		}
		
		// Acquires Orbit product configuration information from a license server via
		// the network. The result is reported through the registered C# event handlers.
		public void CheckLicense()
		{
			check();
			List<Object> argument = new List<Object>();
			FlashTools.FlashCall(this.flashViewer, "checkLicense", argument, this.debug);
		}
		
		// Get the login panel configuration object as a JSON string.
		public String GetLoginConfiguration()
		{
			check();
			List<Object> argument = new List<Object>();
			return FlashTools.FlashCall_string(this.flashViewer, "getLoginConfiguration", argument, this.debug);
		}
		
		// Set the login panel configuration object as a JSON string.
		public void SetLoginConfiguration(String configuration)
		{
			check();
			List<Object> argument = new List<Object>();
			argument.Add(configuration);
			FlashTools.FlashCall(this.flashViewer, "setLoginConfiguration", argument, this.debug);
		}

		// Gets the object, if any, that most recently changed selection status.
		// Might be null if most recent selected object was de-selected.
		// Returns an ObjectHolder object or null if there was no selected objected.
		public ObjectHolder GetSelectedObject()
		{
			check();
			List<Object> arguments = new List<Object>();
			// A null result from the movie means no selected object and is returned as null rather
			// than as an empty holder.
			Dictionary<String, Object> selectedObject = FlashTools.FlashCall_object(this.flashViewer, "getSelectedObject", arguments, this.debug);
			if(selectedObject == null)
				return null;
			return new ObjectHolder(selectedObject);
		}

		
		// Causes the login panel to be displayed to let the user add modules through an in-app purchase.
		public void ShowLoginPanel()
		{
			check();
			List<Object> arguments = new List<Object>();
			FlashTools.FlashCall(this.flashViewer, "showLoginPanel", arguments, this.debug);
		}
		
		/// <summary>
		/// The viewer is in Controls, so base.Dispose disposes it along with this control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// The OcxState resource must exist in this control's resources. The viewer fills the
		/// control and starts at 600 by 400, the same as the control.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OrbitWebClient));
			this.flashViewer = new AxShockwaveFlashObjects.AxShockwaveFlash();
			((System.ComponentModel.ISupportInitialize)(this.flashViewer)).BeginInit();
			this.SuspendLayout();
			// 
			// flashViewer
			// 
			this.flashViewer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.flashViewer.Enabled = true;
			this.flashViewer.Location = new System.Drawing.Point(0, 0);
			this.flashViewer.Name = "flashViewer";
			this.flashViewer.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("flashViewer.OcxState")));
			this.flashViewer.Size = new System.Drawing.Size(600, 400);
			this.flashViewer.TabIndex = 0;
			// 
			// OrbitWebClient
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.flashViewer);
			this.Name = "OrbitWebClient";
			this.Size = new System.Drawing.Size(600, 400);
			((System.ComponentModel.ISupportInitialize)(this.flashViewer)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
