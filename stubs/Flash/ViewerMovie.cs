// Stand-in for the viewer movie (WebClient_api.swf) and the panorama server behind it, which cannot
// be had here. It keeps plain state (settings, CRS, server, credentials, publication, WKT layers,
// open viewers with their pan/tilt/FOV, project label use) and computes its answers from the small
// data file movie.xml beside it. Calls arrive and answers leave as the control's external-interface
// XML; events are sent as WebClientEvent_<ComponentID> invokes. Its licence server always refuses.
// The public User* methods stand for what a person does inside the movie.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Xml;

namespace AxShockwaveFlashObjects
{
    public class ViewerMovie
    {
        private class Viewer
        {
            public string Id;
            public bool Oblique;
            public XmlElement Photo;
            public double Pan, Tilt, Fov, Zoom = 1;
        }

        private readonly AxShockwaveFlash control;
        private readonly XmlElement data;
        private readonly string componentId;
        private readonly Dictionary<string, object> state = new Dictionary<string, object>();
        private readonly Dictionary<string, string> settings = new Dictionary<string, string>();
        private readonly Dictionary<string, bool> labelUse = new Dictionary<string, bool>();
        private readonly Dictionary<string, List<Dictionary<string, object>>> layers = new Dictionary<string, List<Dictionary<string, object>>>();
        private readonly SortedDictionary<string, Viewer> viewers = new SortedDictionary<string, Viewer>();
        private string server, username, password, publication, publicationCRS;
        private readonly Dictionary<string, string> measuring = new Dictionary<string, string>();
        private Dictionary<string, object> obliqueFocus;
        private int requestId;

        internal ViewerMovie(AxShockwaveFlash control)
        {
            this.control = control;
            XmlDocument doc = new XmlDocument();
            using (Stream stream = typeof(ViewerMovie).Assembly.GetManifestResourceStream("AxShockwaveFlashObjects.movie.xml"))
                doc.Load(stream);
            data = doc.DocumentElement;
            foreach (XmlElement label in data.SelectNodes("label"))
                labelUse[label.GetAttribute("name")] = bool.Parse(label.GetAttribute("use"));
            string vars = control.FlashVars ?? "";
            componentId = vars.StartsWith("ComponentID=") ? vars.Substring("ComponentID=".Length) : "";
        }

        internal void Start()
        {
            Send("<invoke name=\"WebClientReady_" + componentId + "\" returntype=\"xml\"><arguments></arguments></invoke>");
        }

        public override string ToString()
        {
            return "Viewer movie stand-in: publication " + (publication ?? "none") + ", viewers " + string.Join(", ", viewers.Keys);
        }

        // ---- what a person does inside the movie ----

        /// <summary>A click on object <paramref name="index"/> of a WKT layer, or on nothing (null).</summary>
        public void UserSelect(string layerName, int index)
        {
            Dictionary<string, object> selected = null;
            if (layerName != null)
            {
                Dictionary<string, object> layer = layers[layerName][index];
                selected = new Dictionary<string, object> { { "layerName", layerName }, { "spatial", layer["wkt"] }, { "attributes", layer["attributes"] } };
            }
            state["SelectedObject"] = selected;
            Raise("selectedObjectChanged", new Dictionary<string, object> { { "object", selected } });
        }

        /// <summary>A measurement made with the mouse in the "map", "panorama" or "oblique" part.</summary>
        public void UserMeasure(string scope, string mode, params double[][] points)
        {
            if (!measuring.ContainsKey(scope))
                Raise(scope + "MeasureStart", new Dictionary<string, object> { { "mode", mode } });
            for (int count = Math.Min(2, points.Length); count <= points.Length; count++)
                Raise(scope + "MeasureUpdate", new Dictionary<string, object> { { "mode", mode }, { "properties", MeasureProperties(mode, points.Take(count).ToArray()) } });
            Raise(scope + "MeasureComplete", new Dictionary<string, object> { { "mode", mode }, { "properties", MeasureProperties(mode, points) } });
        }

        public void UserClearMeasure(string scope, string mode)
        {
            Raise(scope + "MeasureClear", new Dictionary<string, object> { { "mode", mode } });
        }

        /// <summary>The "add viewer" button of the panorama part.</summary>
        public void UserAddViewer()
        {
            Raise("panoramaAddViewerClicked", new Dictionary<string, object>());
        }

        // ---- calls from the container ----

        internal string Call(string request)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(request);
            string name = doc.DocumentElement.GetAttribute("name");
            List<object> args = doc.DocumentElement.FirstChild.ChildNodes.Cast<XmlNode>().Select(Decode).ToList();
            StringBuilder answer = new StringBuilder();
            Encode(answer, Invoke(name, args));
            return answer.ToString();
        }

        private object Invoke(string name, List<object> a)
        {
            Viewer viewer = a.Count > 0 && a[0] is string && viewers.ContainsKey((string)a[0]) ? viewers[(string)a[0]] : null;
            switch (name)
            {
                case "getVersion": return data.GetAttribute("version");
                case "getVersionDate": return data.GetAttribute("versionDate");
                case "setServer": server = (string)a[0]; return null;
                case "setCredentials": username = (string)a[0]; password = (string)a[1]; return null;
                case "checkConnection":
                    if (string.IsNullOrEmpty(server) || string.IsNullOrEmpty(username))
                        Raise("checkConnectionFailure", Failure("No server URL or username is set"));
                    else
                        Raise("checkConnectionSuccess", new Dictionary<string, object>());
                    return null;
                case "loadPublication": return LoadPublication((string)a[0]);
                case "closePublication":
                    string closed = publication;
                    publication = publicationCRS = null;
                    Raise("closePublicationSuccess", new Dictionary<string, object> { { "publicationName", closed } });
                    return null;
                case "applyPublicationStartupParameters":
                    if (publication != null)
                        OpenAlone(PhotoById(((XmlElement)data.SelectSingleNode("publication[@name=" + Literal(publication) + "]")).GetAttribute("startPhoto")), null);
                    return null;
                case "getPublicationCRS": return publicationCRS;
                case "getSetting": return settings.ContainsKey((string)a[0]) ? settings[(string)a[0]] : null;
                case "setSetting": settings[(string)a[0]] = (string)a[1]; return null;
                case "checkLicense":
                    Raise("licenseRevoked", new Dictionary<string, object> { { "statusCode", data.GetAttribute("licenseStatus") }, { "licenseType", null } });
                    return null;
                case "getLoginConfiguration":
                    return "<LoginConfiguration><URL>" + SecurityElement.Escape(server) + "</URL><Username>" + SecurityElement.Escape(username) + "</Username><Password>" + SecurityElement.Escape(password) + "</Password><PublicationName>" + SecurityElement.Escape(publication) + "</PublicationName></LoginConfiguration>";
                case "setLoginConfiguration":
                    XmlDocument login = new XmlDocument();
                    login.LoadXml((string)a[0]);
                    server = login.SelectSingleNode("//URL")?.InnerText ?? server;
                    username = login.SelectSingleNode("//Username")?.InnerText ?? username;
                    password = login.SelectSingleNode("//Password")?.InnerText ?? password;
                    Raise("loginConfigurationChanged", new Dictionary<string, object>());
                    return null;
                case "showLoginPanel": state["LoginPanelVisible"] = true; return null;
                case "addWKTLayer":
                    if (layers.ContainsKey((string)a[0]))
                        return false;
                    layers[(string)a[0]] = new List<Dictionary<string, object>>();
                    state["Legend." + a[0]] = a[3];
                    state["Attributes." + a[0]] = a[4];
                    return AddWkt((string)a[0], a[1], a[2], a[5]);
                case "addWKTToWKTLayer": return layers.ContainsKey((string)a[0]) && AddWkt((string)a[0], a[1], a[2], a[3]);
                case "removeLayer": return layers.Remove((string)a[0]);

                case "panoramaSearchPhotoPositions":
                case "panoramaSearchPhotoPositionsNearby":
                    requestId++;
                    Func<XmlElement, bool> inside = name.EndsWith("Nearby")
                        ? (Func<XmlElement, bool>)(p => Distance(p, (double)a[0], (double)a[1]) <= (double)a[3])
                        : p => InBox(X(p), Y(p), a);
                    Raise("panoramaSearchPhotoPositionsSuccess", new Dictionary<string, object> { { "requestId", (double)requestId }, { "list", Photos().Where(inside).Select(PhotoObject).ToList<object>() } });
                    return requestId;
                case "panoramaSearchCoverages":
                    requestId++;
                    List<object> coverages = new List<object>();
                    foreach (XmlElement coverage in data.SelectNodes("coverage"))
                    {
                        double[] path = Numbers(coverage.GetAttribute("path"));
                        bool hit = Enumerable.Range(0, path.Length / 3).Any(i => InBox(path[3 * i], path[3 * i + 1], a.Skip(1).ToList()));
                        if ((a[0] == null || ((IList)a[0]).Contains(coverage.GetAttribute("label"))) && hit)
                            coverages.Add(new Dictionary<string, object> { { "labelName", coverage.GetAttribute("label") }, { "path", new List<object> { coverage.GetAttribute("path") } } });
                    }
                    Raise("panoramaSearchCoveragesSuccess", new Dictionary<string, object> { { "requestId", (double)requestId }, { "list", coverages } });
                    return requestId;
                case "panoramaGetViewerIds": return Ids(false);
                case "panoramaOpenViewerAtXY": return OpenAlone(Nearest((double)a[0], (double)a[1], false), a[3]);
                case "panoramaOpenViewerAtLatLon": return OpenAlone(Nearest((double)a[0], (double)a[1], true), a[2]);
                case "panoramaOpenViewerById": return OpenAlone(PhotoById((string)a[0]), a[1]).FirstOrDefault();
                case "panoramaOpenViewer": return OpenAlone(PhotoById((string)((IDictionary)a[0])["photoId"]), a[1]).FirstOrDefault();
                case "panoramaOpenPhoto": return OpenPhoto(PhotoById((string)((IDictionary)a[0])["photoId"]), a[1], (string)a[2]);
                case "panoramaOpenPhotoById": return OpenPhoto(PhotoById((string)a[0]), a[1], (string)a[2]);
                case "panoramaOpenPhotoByLatLon": return OpenPhoto(Nearest((double)a[0], (double)a[1], true), a[2], (string)a[3]);
                case "panoramaOpenPhotoByXY": return OpenPhoto(Nearest((double)a[0], (double)a[1], false), a[3], (string)a[4]);
                case "panoramaCloseViewer": return Close(viewer);
                case "panoramaStartMeasuring":
                    measuring["panorama"] = (string)a[0];
                    Raise("panoramaMeasureStart", new Dictionary<string, object> { { "mode", a[0] } });
                    return null;
                case "panoramaStopMeasuring":
                    Raise("panoramaMeasureStop", new Dictionary<string, object> { { "mode", measuring.ContainsKey("panorama") ? measuring["panorama"] : null } });
                    measuring.Remove("panorama");
                    return null;
                case "panoramaGetProjectLabels": return labelUse.Keys.ToList<object>();
                case "panoramaGetProjectLabelUse": return labelUse.ContainsKey((string)a[0]) && labelUse[(string)a[0]];
                case "panoramaSetProjectLabelUse":
                    labelUse[(string)a[0]] = (bool)a[1];
                    Raise("panoramaProjectLabelUseChange", new Dictionary<string, object> { { "projectLabel", a[0] } });
                    return null;
                case "panoramaGetProjectLabelColor":
                    XmlElement label = (XmlElement)data.SelectSingleNode("label[@name=" + Literal((string)a[0]) + "]");
                    return label == null ? null : label.GetAttribute("color");
                case "panoramaFindProjectLabelForPhoto":
                    XmlElement photo = PhotoById((string)((IDictionary)a[0])["photoId"]);
                    return photo == null ? null : photo.GetAttribute("label");
                case "panoramaSetFocusCoordinate":
                    state["PanoramaFocus"] = a;
                    return Nearest((double)a[0], (double)a[1], false) != null;

                case "panoramaViewerLoadPhotoAtXY": return Load(viewer, Nearest((double)a[1], (double)a[2], false));
                case "panoramaViewerLoadPhotoAtLatLon": return Load(viewer, Nearest((double)a[1], (double)a[2], true));
                case "panoramaViewerLoadPhoto": return Load(viewer, PhotoById((string)((IDictionary)a[1])["photoId"]));
                case "panoramaViewerLoadPhotoById": return Load(viewer, PhotoById((string)a[1]));
                case "panoramaViewerGetPan": return viewer.Pan;
                case "panoramaViewerGetTilt": return viewer.Tilt;
                case "panoramaViewerGetFOV": return viewer.Fov;
                case "panoramaViewerSetPan": viewer.Pan = (double)a[1]; return StateChanged(viewer);
                case "panoramaViewerSetTilt": viewer.Tilt = (double)a[1]; return StateChanged(viewer);
                case "panoramaViewerSetFOV": viewer.Fov = (double)a[1]; return StateChanged(viewer);
                case "panoramaViewerGetPhoto": return viewer.Photo == null ? null : PhotoObject(viewer.Photo);
                case "panoramaViewerGetSnapshot": return Snapshot(viewer);
                case "panoramaViewerUpdateSnapshot":
                    Raise(viewer.Oblique ? "obliqueViewerSnapshotUpdated" : "panoramaViewerSnapshotUpdated", new Dictionary<string, object> { { "viewerId", viewer.Id } });
                    return null;
                case "panoramaViewerLookAtXY": return LookAt(viewer, (double)a[1], (double)a[2], null);
                case "panoramaViewerLookAtXYZ": return LookAt(viewer, (double)a[1], (double)a[2], (double)a[3]);

                case "obliqueStartMeasuring":
                case "obliqueStopMeasuring":
                    state["ObliqueMeasureMode"] = a.FirstOrDefault();
                    return null;
                case "obliqueGetFocusCoordinate": return obliqueFocus;
                case "obliqueSetFocusCoordinate":
                    obliqueFocus = new Dictionary<string, object> { { "x", a[0] }, { "y", a[1] }, { "z", 0.0 } };
                    Raise("obliqueFocusCoordinateChange", new Dictionary<string, object> { { "coordinate", obliqueFocus }, { "coordinateCRS", a[2] } });
                    XmlElement oblique = data.SelectNodes("oblique").Cast<XmlElement>().OrderBy(p => Distance(p, (double)a[0], (double)a[1])).FirstOrDefault();
                    if (!viewers.ContainsKey("o1"))
                        viewers["o1"] = new Viewer { Id = "o1", Oblique = true, Fov = double.Parse(data.GetAttribute("fov"), CultureInfo.InvariantCulture) };
                    viewers["o1"].Photo = oblique;
                    Raise("obliqueViewerPhotoChanged", new Dictionary<string, object> { { "viewerId", "o1" }, { "obliquePhoto", PhotoObject(oblique) } });
                    return null;
                case "obliqueGetViewerIds": return Ids(true);
                case "obliqueViewerGetPhoto": return viewer.Photo == null ? null : PhotoObject(viewer.Photo);
                case "obliqueViewerGetZoomFactor": return viewer.Zoom;
                case "obliqueViewerSetZoomFactor": viewer.Zoom = (double)a[1]; return null;
            }
            // Plain values: setX stores its arguments, getX gives the stored value back.
            int at = name.IndexOf("Set") >= 0 ? name.IndexOf("Set") : name.StartsWith("set") ? 0 : name.IndexOf("Get") >= 0 ? name.IndexOf("Get") : name.StartsWith("get") ? 0 : -1;
            if (at < 0)
                throw new COMException("Unknown method " + name);
            string key = name.Substring(0, at) + name.Substring(at + 3);
            if (char.ToLower(name[at]) == 's')
                state[key] = a.Count == 1 ? a[0] : a;
            return state.ContainsKey(key) ? state[key] : null;
        }

        private object LoadPublication(string name)
        {
            XmlElement found = (XmlElement)data.SelectSingleNode("publication[@name=" + Literal(name) + "]");
            if (found == null)
            {
                Raise("loadPublicationFailure", Failure("The publication '" + name + "' does not exist"));
                return null;
            }
            publication = name;
            publicationCRS = found.GetAttribute("crs");
            Raise("loadPublicationSuccess", new Dictionary<string, object> { { "publicationName", name } });
            return null;
        }

        private bool AddWkt(string layerName, object wkt, object crs, object rows)
        {
            Dictionary<string, object> attributes = new Dictionary<string, object>();
            IList definitions = (IList)state["Attributes." + layerName];
            if (definitions != null && rows != null && ((IList)rows).Count > 0)
                for (int i = 0; i < definitions.Count; i++)
                    attributes[(string)((IDictionary)definitions[i])["name"]] = ((IList)((IList)rows)[0])[i];
            layers[layerName].Add(new Dictionary<string, object> { { "wkt", wkt }, { "crs", crs }, { "attributes", attributes } });
            return true;
        }

        // ---- viewers ----

        private List<object> Ids(bool oblique)
        {
            return viewers.Values.Where(v => v.Oblique == oblique).Select(v => (object)v.Id).ToList();
        }

        private List<object> OpenAlone(XmlElement photo, object options)
        {
            if (photo == null)
                return new List<object>();
            foreach (Viewer open in viewers.Values.Where(v => !v.Oblique).ToList())
                Close(open);
            return new List<object> { Open(photo, options).Id };
        }

        private object OpenPhoto(XmlElement photo, object options, string openMode)
        {
            Viewer first = viewers.Values.FirstOrDefault(v => !v.Oblique);
            if (photo == null)
                return null;
            if (openMode == "add" || first == null)
                Open(photo, options);
            else
                Load(first, photo);
            return null;
        }

        private Viewer Open(XmlElement photo, object options)
        {
            int number = 1;
            while (viewers.ContainsKey(number.ToString()))
                number++;
            IDictionary given = options as IDictionary ?? new Hashtable();
            Viewer viewer = new Viewer { Id = number.ToString(), Fov = double.Parse(data.GetAttribute("fov"), CultureInfo.InvariantCulture) };
            viewer.Pan = given.Contains("pan") ? (double)given["pan"] : 0;
            viewer.Tilt = given.Contains("tilt") ? (double)given["tilt"] : 0;
            viewer.Fov = given.Contains("fov") ? (double)given["fov"] : viewer.Fov;
            viewers[viewer.Id] = viewer;
            Raise("panoramaOpenedViewer", new Dictionary<string, object> { { "viewerId", viewer.Id } });
            Load(viewer, photo);
            return viewer;
        }

        private object Load(Viewer viewer, XmlElement photo)
        {
            if (photo == null)
                return null;
            viewer.Photo = photo;
            Raise("panoramaViewerPhotoChanged", new Dictionary<string, object> { { "viewerId", viewer.Id }, { "panoramaPhoto", PhotoObject(photo) } });
            return null;
        }

        private bool Close(Viewer viewer)
        {
            if (viewer == null || !viewers.Remove(viewer.Id))
                return false;
            Raise("panoramaClosedViewer", new Dictionary<string, object> { { "viewerId", viewer.Id } });
            return true;
        }

        private object StateChanged(Viewer viewer)
        {
            Raise("panoramaViewerStateChanged", new Dictionary<string, object> { { "viewerId", viewer.Id }, { "pan", viewer.Pan }, { "tilt", viewer.Tilt }, { "fov", viewer.Fov } });
            return null;
        }

        // Turns the viewer toward the point, pan clockwise from north, tilt up from level.
        private object LookAt(Viewer viewer, double x, double y, double? z)
        {
            double dx = x - X(viewer.Photo), dy = y - Y(viewer.Photo);
            viewer.Pan = (450 - Math.Atan2(dy, dx) * 180 / Math.PI) % 360;
            if (z.HasValue)
                viewer.Tilt = Math.Atan2(z.Value - Number(viewer.Photo, "z"), Math.Sqrt(dx * dx + dy * dy)) * 180 / Math.PI;
            return StateChanged(viewer);
        }

        // A small picture of the view: the label colour, with the horizon moved by the tilt.
        private string Snapshot(Viewer viewer)
        {
            string label = viewer.Photo == null ? "" : viewer.Photo.GetAttribute("label");
            XmlElement colour = (XmlElement)data.SelectSingleNode("label[@name=" + Literal(label) + "]");
            double[] rgb = colour == null ? new double[] { 128, 128, 128 } : Numbers(colour.GetAttribute("color").Replace('.', ' '));
            using (Bitmap image = new Bitmap(64, 48))
            using (Graphics g = Graphics.FromImage(image))
            using (MemoryStream png = new MemoryStream())
            {
                g.Clear(Color.FromArgb((int)rgb[0], (int)rgb[1], (int)rgb[2]));
                int horizon = 24 + (int)Math.Max(-24, Math.Min(24, viewer.Tilt / 2));
                g.DrawLine(Pens.White, 0, horizon, 63, horizon);
                image.Save(png, ImageFormat.Png);
                return Convert.ToBase64String(png.ToArray());
            }
        }

        // ---- data ----

        private IEnumerable<XmlElement> Photos()
        {
            return data.SelectNodes("photo").Cast<XmlElement>().Where(p => labelUse[p.GetAttribute("label")]);
        }

        private XmlElement PhotoById(string id)
        {
            return Photos().FirstOrDefault(p => p.GetAttribute("id") == id);
        }

        // The nearest photo in use within the search distance (metres, or degrees / 100000 by lat/lon).
        private XmlElement Nearest(double first, double second, bool latLon)
        {
            Func<XmlElement, double> distance = latLon
                ? (Func<XmlElement, double>)(p => 100000 * Math.Sqrt(Math.Pow(Number(p, "lat") - first, 2) + Math.Pow(Number(p, "lon") - second, 2)))
                : p => Distance(p, first, second);
            XmlElement nearest = Photos().OrderBy(distance).FirstOrDefault();
            return nearest != null && distance(nearest) <= Number(data, "searchDistance") ? nearest : null;
        }

        private static Dictionary<string, object> PhotoObject(XmlElement photo)
        {
            Dictionary<string, object> result = new Dictionary<string, object>
            {
                { "photoId", photo.GetAttribute("id") },
                { "location", new Dictionary<string, object> { { "x", X(photo) }, { "y", Y(photo) }, { "z", Number(photo, "z") } } },
                { "locationCRS", photo.GetAttribute("crs") },
            };
            if (photo.HasAttribute("cameraHeight"))
            {
                result["cameraHeight"] = Number(photo, "cameraHeight");
                result["timestamp"] = photo.GetAttribute("timestamp");
            }
            return result;
        }

        private Dictionary<string, object> MeasureProperties(string mode, double[][] points)
        {
            double lengthXY = 0, lengthXYZ = 0;
            for (int i = 1; i < points.Length; i++)
            {
                double dx = points[i][0] - points[i - 1][0], dy = points[i][1] - points[i - 1][1], dz = points[i][2] - points[i - 1][2];
                lengthXY += Math.Sqrt(dx * dx + dy * dy);
                lengthXYZ += Math.Sqrt(dx * dx + dy * dy + dz * dz);
            }
            List<object> coordinates = points.Select(p => (object)new Dictionary<string, object> { { "x", p[0] }, { "y", p[1] }, { "z", p[2] } }).ToList();
            Dictionary<string, object> properties = new Dictionary<string, object>
            {
                { "coordinates", coordinates },
                { "lengthXY", lengthXY }, { "lengthXYZ", lengthXYZ }, { "length", lengthXYZ },
                { "height", points.Last()[2] - points[0][2] },
            };
            if (mode.Contains("Point"))
                properties["coordinate"] = coordinates.Last();
            if (mode == "measureDistanceTri")
                properties["width"] = lengthXY;
            if (mode == "measureAreaCircle")
            {
                // The first point is the centre, the last one lies on the edge.
                double rx = points.Last()[0] - points[0][0], ry = points.Last()[1] - points[0][1];
                properties["area"] = Math.PI * (rx * rx + ry * ry);
            }
            if (mode.Contains("Area") && points.Length > 2)
            {
                // Half the length of the summed cross products: the plain and the true area.
                double ax = 0, ay = 0, az = 0;
                for (int i = 0; i < points.Length; i++)
                {
                    double[] p = points[i], q = points[(i + 1) % points.Length];
                    ax += p[1] * q[2] - p[2] * q[1];
                    ay += p[2] * q[0] - p[0] * q[2];
                    az += p[0] * q[1] - p[1] * q[0];
                }
                properties["areaXY"] = properties["area"] = Math.Abs(az) / 2;
                properties["areaXYZ"] = Math.Sqrt(ax * ax + ay * ay + az * az) / 2;
            }
            return properties;
        }

        private static Dictionary<string, object> Failure(string faultString)
        {
            return new Dictionary<string, object> { { "fault", new Dictionary<string, object> { { "faultString", faultString } } } };
        }

        private static bool InBox(double x, double y, IList box)
        {
            return x >= (double)box[0] && y >= (double)box[1] && x <= (double)box[2] && y <= (double)box[3];
        }

        private static double Distance(XmlElement photo, double x, double y)
        {
            return Math.Sqrt(Math.Pow(X(photo) - x, 2) + Math.Pow(Y(photo) - y, 2));
        }

        private static double X(XmlElement element) { return Number(element, "x"); }

        private static double Y(XmlElement element) { return Number(element, "y"); }

        private static double Number(XmlElement element, string attribute)
        {
            return double.Parse(element.GetAttribute(attribute), CultureInfo.InvariantCulture);
        }

        private static double[] Numbers(string text)
        {
            return text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(n => double.Parse(n, CultureInfo.InvariantCulture)).ToArray();
        }

        private static string Literal(string text)
        {
            return "'" + (text ?? "").Replace("'", "") + "'";
        }

        // ---- the external-interface XML ----

        private void Raise(string eventName, Dictionary<string, object> eventObject)
        {
            StringBuilder request = new StringBuilder("<invoke name=\"WebClientEvent_" + componentId + "\" returntype=\"xml\"><arguments>");
            Encode(request, eventName);
            Encode(request, new List<object> { eventObject });
            Send(request.Append("</arguments></invoke>").ToString());
        }

        private void Send(string request)
        {
            control.RaiseFlashCall(request);
        }

        private static object Decode(XmlNode node)
        {
            switch (node.Name)
            {
                case "string": return node.InnerText;
                case "number": return double.Parse(node.InnerText, CultureInfo.InvariantCulture);
                case "true": return true;
                case "false": return false;
                case "array": return node.ChildNodes.Cast<XmlNode>().Select(p => Decode(p.FirstChild)).ToList();
                case "object": return node.ChildNodes.Cast<XmlNode>().ToDictionary(p => p.Attributes["id"].Value, p => Decode(p.FirstChild));
                default: return null;
            }
        }

        private static void Encode(StringBuilder xml, object value)
        {
            if (value == null)
                xml.Append("<null/>");
            else if (value is string)
                xml.Append("<string>").Append(SecurityElement.Escape((string)value)).Append("</string>");
            else if (value is bool)
                xml.Append((bool)value ? "<true/>" : "<false/>");
            else if (value is IDictionary)
            {
                xml.Append("<object>");
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    xml.Append("<property id=\"").Append(SecurityElement.Escape((string)entry.Key)).Append("\">");
                    Encode(xml, entry.Value);
                    xml.Append("</property>");
                }
                xml.Append("</object>");
            }
            else if (value is IList)
            {
                xml.Append("<array>");
                for (int i = 0; i < ((IList)value).Count; i++)
                {
                    xml.Append("<property id=\"" + i + "\">");
                    Encode(xml, ((IList)value)[i]);
                    xml.Append("</property>");
                }
                xml.Append("</array>");
            }
            else
                xml.Append("<number>").Append(Convert.ToDouble(value).ToString("R", CultureInfo.InvariantCulture)).Append("</number>");
        }
    }
}
