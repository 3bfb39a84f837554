/*
 * Lets the user pick a geographic transformation between the panorama control's coordinate system
 * and the ArcMap data frame's, then registers it on the map. SelectGeoTrans gathers both spatial
 * references and calls ChooseGeotrans. ChooseGeotrans asks GetTransformations for the predefined
 * transformations whose geographic systems match in either order, shows them sorted by name in a
 * dialog, and works out the chosen one's direction through GetDir. GetGCSFactoryCode reduces
 * projected systems to the code of their underlying geographic system, so every comparison happens
 * at that level. Exceptions raised anywhere in this chain surface as a message box in
 * SelectGeoTrans.
 */
using System;
using System.Windows.Forms;
using ESRI.ArcGIS.Geometry;
using Quaderex;
using ESRI.ArcGIS.Carto;
using System.Collections.Generic;
using System.Linq;

namespace BririTix
{
    class GeoTransformChooser
    {

        /// <summary>
        /// Returns without doing anything when the panorama control or its coordinate system is
        /// absent, or when ArcMap gives no spatial reference. A cancelled dialog or an empty
        /// candidate list leaves the map's transformations unchanged.
        /// </summary>
        internal static void SelectGeoTrans()
        {
            if (ArcGISCommon.QuaderexPanoControl == null)
                return;
            if (ArcGISCommon.QuaderexPanoControl.OrbitCRS == null)
                return;
            try
            {
                var fromSR = ArcGISCommon.QuaderexPanoControl.OrbitCRS;
                var toSR = ArcGISCommon.GetArcMapSpatialReference(true);
                if (toSR == null)
                    return;

                IGeoTransformation geoTrans = null;
                esriTransformDirection dir;
                ChooseGeotrans(fromSR, toSR, ArcMap.Application.hWnd, out geoTrans, out dir);

                if (geoTrans != null)
                {
                    IMapGeographicTransformations mapGeoTrans = ArcGISCommon.GetMapFromArcMap(ArcMap.Application) as IMapGeographicTransformations;
                    var transSet = mapGeoTrans.GeographicTransformations;
                    // The same transformation is stored for both the forward and reverse
                    // directions, whatever direction ChooseGeotrans reports.
                    transSet.Set(esriTransformDirection.esriTransformForward, geoTrans);
                    transSet.Set(esriTransformDirection.esriTransformReverse, geoTrans);    
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// The outputs keep their initial values of null and forward when there are no candidates
        /// or the dialog is not closed with OK.
        /// </summary>
        public static void ChooseGeotrans(ISpatialReference fromSR, ISpatialReference toSR, int hWnd, out IGeoTransformation geoTrans, out esriTransformDirection direction)
        {
            geoTrans = null;
            direction = esriTransformDirection.esriTransformForward;

            List<IGeoTransformation> geoTransList = GetTransformations(fromSR, toSR).OrderBy(o => o.Name).ToList();
            if (geoTransList.Count == 0)
            {
                return;
            }

            var geoTransChooserForm = new GeoTransformChooserForm();
            geoTransChooserForm.lbDataFrameCRS.Text = toSR.Name;

            // Fill the combo box with the geotransformation list
            geoTransChooserForm.LoadList(geoTransList);

            if (geoTransChooserForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {

                geoTrans = geoTransChooserForm.cbTransformations.SelectedValue as IGeoTransformation;
                direction = GetDir(geoTrans, fromSR, toSR);
            }
        }

        /// <summary>
        /// Matching works both ways: a predefined transformation qualifies if its source and target
        /// geographic codes equal the two inputs in either order. The method throws when the
        /// target's code is zero or when either reference is neither projected nor geographic. If
        /// any matching transformation is already registered forward on the current map, the list
        /// is cleared and returned at once, so callers show no dialog.
        /// </summary>
        public static List<IGeoTransformation> GetTransformations(ISpatialReference fromSR, ISpatialReference toSR)
        {

            var fromSrGCSFactoryCode = GetGCSFactoryCode(fromSR);
            var toSrGCSFactoryCode = GetGCSFactoryCode(toSR);
            if (toSrGCSFactoryCode == 0)
            {
                throw new Exception("Non standard Spatial References are not supported, data visualization could be incorrect!");
            }

            var result = new List<IGeoTransformation>();

            Type factoryType = Type.GetTypeFromProgID("esriGeometry.SpatialReferenceEnvironment");
            ISpatialReferenceFactory2 spatialReferenceFactory = Activator.CreateInstance(factoryType) as ISpatialReferenceFactory2;

            var transformationSet = spatialReferenceFactory.CreatePredefinedGeographicTransformations();
            transformationSet.Reset();
            // After Reset, the loop runs Count times and takes each transformation with Next, so
            // every predefined transformation is visited once.
            for (int i = 0; i < transformationSet.Count; i++)
            {
                ISpatialReference srFrom, srTo;
                var geoTrans = (IGeoTransformation)transformationSet.Next();
                geoTrans.GetSpatialReferences(out srFrom, out srTo);
                if ((srFrom.FactoryCode == fromSrGCSFactoryCode && srTo.FactoryCode == toSrGCSFactoryCode) ||
                    (srFrom.FactoryCode == toSrGCSFactoryCode && srTo.FactoryCode == fromSrGCSFactoryCode))
                {
                    if (IsTransformInMap(geoTrans))
                    {
                        result.Clear();
                        return result;
                    }
                    result.Add(geoTrans);
                }
            }
            return result;
        }
        static bool IsTransformInMap(IGeoTransformation geoTrans)
        {
            IMapGeographicTransformations mapGeoTrans = ArcGISCommon.GetMapFromArcMap(ArcMap.Application) as IMapGeographicTransformations;
            var transSet = mapGeoTrans.GeographicTransformations;
            return transSet.Find(esriTransformDirection.esriTransformForward, geoTrans);
        }
        /// <summary>
        /// Example: if sr1 has code A and sr2 has code B, a transformation defined from A to B
        /// gives forward, one defined from B to A gives reverse, and any other pair throws.
        /// </summary>
        static esriTransformDirection GetDir(IGeoTransformation geoTrans, ISpatialReference sr1, ISpatialReference sr2)
        {
            var sr1Code = GetGCSFactoryCode(sr1);
            var sr2Code = GetGCSFactoryCode(sr2);

            ISpatialReference geoTransSR1, geoTransSR2;
            geoTrans.GetSpatialReferences(out geoTransSR1, out geoTransSR2);
            if (geoTransSR1.FactoryCode == sr1Code && geoTransSR2.FactoryCode == sr2Code)
                return esriTransformDirection.esriTransformForward;
            if (geoTransSR1.FactoryCode == sr2Code && geoTransSR2.FactoryCode == sr1Code)
                return esriTransformDirection.esriTransformReverse;
            throw new Exception(string.Format("{0} does not support going between {1} and {2}", geoTrans.Name, sr1.Name, sr2.Name));
        }

        /// <summary>
        /// A projected system yields the factory code of its geographic system, so two projections
        /// on the same datum compare as equal.
        /// </summary>
        private static int GetGCSFactoryCode(ISpatialReference sr)
        {
            if (sr is IProjectedCoordinateSystem)
                return (sr as IProjectedCoordinateSystem).GeographicCoordinateSystem.FactoryCode;
            if (sr is IGeographicCoordinateSystem)
                return (sr as IGeographicCoordinateSystem).FactoryCode;
            throw new Exception("Non standard Spatial References are not supported, data visualization could be incorrect!");
        }
    }
}
