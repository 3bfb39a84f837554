using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Editor;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.ArcMapUI;

namespace EditorEvents
{
    public class EnumUtils
    {
        /// <summary>
        /// Returns every value of enum T, ordered by underlying value. A non-enum T throws
        /// ArgumentException.
        /// </summary>
        public static List<T> EnumToList<T>()
        {
            Type enumType = typeof(T);

            // Can't use constraints on value types, so have to do check like this
            if (enumType.BaseType != typeof(System.Enum))
                throw new ArgumentException("T must be of type System.Enum");

            // GetValues returns an array of the enum's own type, so the cast to T[] holds.
            return new List<T>((T[])Enum.GetValues(enumType));
        }
    }
}
