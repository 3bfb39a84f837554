/*
 * Holds process-wide state in static fields that every caller in the add-in shares for as long as
 * it runs. Each get/set pair reads or writes its public field directly, so code using the field
 * and code using the accessor always see the same value.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Desktop.AddIns;
using BririTix;
using log4net;

using System.Windows.Forms;


namespace BririTix
{
    internal class sessionVariable
    {
        public static bool Reboot = false;
        public static ClientHost host = null;
        public static bool measureToLayer = false;
        public static string measureType = "";
        public static bool addLayer2Pano = false;
        public static bool isItZAware = false; 

        /// <summary>
        /// These three geometry fields have no accessor pair. Callers read and assign them
        /// directly, and they start as null.
        /// </summary>
        public static IPoint punt = null;
        public static IPolyline lijn = null;
        public static IPolygon polygoon = null;

        public static bool getReboot() { return Reboot; }
        public static void setReboot(bool boot) { Reboot = boot; }

        public static ClientHost getHost() { return host; }
        public static void setHost(ClientHost hosta) { host = hosta; }

        public static bool getMeasureToLayer() { return measureToLayer; }
        public static void setmeasureToLayer(bool measureToLayera) { measureToLayer = measureToLayera; }

        public static string getMeasureType() { return measureType; }
        public static void setMeasureType(string measureTypea) { measureType = measureTypea; }

        public static bool getAddLayer2Pano() { return addLayer2Pano; }
        public static void setAddLayer2Pano(bool addLayer2Panoa) { addLayer2Pano = addLayer2Panoa; }

        public static bool getisItZAware() { return isItZAware; }
        public static void setisItZAware(bool isItZAwarea) { isItZAware = isItZAwarea; }
    }
}
