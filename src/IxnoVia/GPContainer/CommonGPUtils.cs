/*
 * Shared static helpers for geoprocessing tools that find environments and parameters by name,
 * build parameter definitions and read typed values out of a parameter array. It also holds
 * spatial reference helpers that work out a distance between two points after projecting both into
 * one reference derived from the first point. A GPUtilities object, a spatial reference factory
 * and a WGS 1984 geographic system are created once in the static constructor and shared by every
 * call.
 */
using System;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.Geometry;

namespace IxnoVia.GPContainer
{
    internal static partial class CommonGPUtils
    {
        /// <summary>
        /// Built once in the static constructor and used by every lookup, unpack and dataset open
        /// in this class.
        /// </summary>
        private static readonly IGPUtilities2 m_GPUtilities;
        private static readonly ISpatialReferenceFactory3 spatRefFact;
        /// <summary>
        /// Target for points that are not already geographic when CreateSpatialReference needs a
        /// latitude and longitude.
        /// </summary>
        private static readonly IGeographicCoordinateSystem wgs84;

        static CommonGPUtils()
        {
            //commonly used objects
            m_GPUtilities = new GPUtilitiesClass();
            spatRefFact = System.Activator.CreateInstance<SpatialReferenceEnvironmentClass>();
            wgs84 = spatRefFact.CreateGeographicCoordinateSystem((int)esriSRGeoCSType.esriSRGeoCS_WGS1984);

        }

        /// <summary>
        /// Looks up an environment setting by name, preferring the tool's local environments and
        /// falling back to the full set when no local one matches; returns null if neither set has
        /// it.
        /// </summary>
        public static IGPEnvironment GetEnvironment(IGPEnvironmentManager environmentManager, string name)
        {
            IGPEnvironment environment = null;

            // The local set is searched only when it has entries, so an empty local set goes
            // straight to the full set.
            if (environmentManager.GetLocalEnvironments().Count > 0)
                environment = m_GPUtilities.GetEnvironment(environmentManager.GetLocalEnvironments(), name);

            if (environment == null)
                environment = m_GPUtilities.GetEnvironment(environmentManager.GetEnvironments(), name);

            return environment;
        }

        #region "parameter utilities"
        /// <summary>
        /// Obtains a gp parameter value given a parameter name.
        /// 
        /// Returns null if not present.
        /// </summary>
        /// <param name="paramvalues">The paramvalues.</param>
        /// <param name="name">The name.</param>
        /// <returns>the gp parameter's Value, or null if not found</returns>
        /// <exception cref="System.ArgumentNullException">If a null parameter is passed.</exception>
        /// <exception cref="System.Exception"/>
        public static IGPValue GetParameterValueByName(IArray paramvalues, string name)
        {
            // Scans the parameters in order and unpacks the first whose name matches, so duplicate
            // names resolve to the earliest one.
            for (int i = 0; i < paramvalues.Count; i++)
            {
                IGPParameter3 gpparam = paramvalues.Element[i] as IGPParameter3;
                // Both sides are upper-cased, so Seconds and SECONDS match the same parameter.
                if (gpparam.Name.ToUpper() == name.ToUpper())
                    return m_GPUtilities.UnpackGPValue(gpparam);
            }
            return null;
        }

        /// <summary>
        /// Obtains a gp parameter value given a parameter name.
        /// 
        /// Returns null if not present.
        /// </summary>
        /// <param name="paramvalues">The paramvalues.</param>
        /// <param name="name">The name.</param>
        /// <returns>the gp parameter's Value, or null if not found</returns>
        /// <exception cref="System.ArgumentNullException">If a null parameter is passed.</exception>
        /// <exception cref="System.Exception"/>
        public static IGPParameter3 GetParameterByName(IArray paramvalues, string name)
        {
            // Returns the parameter object itself rather than its value, which lets a caller write
            // a result back into it, as SleeperTool does for its output.
            for (int i = 0; i < paramvalues.Count; i++)
            {
                IGPParameter3 gpparam = paramvalues.Element[i] as IGPParameter3;
                if (gpparam.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
                    return gpparam;
            }
            return null;
        }

        public static IGPParameterEdit3 CreateParameterEdit(string name, string displayName, esriGPParameterDirection paramDirection, esriGPParameterType paramType, IGPDataType gpDataType, bool enabled)
        {
            IGPParameterEdit3 newParam = new GPParameterClass();
            newParam.DataType = gpDataType;
            // The initial value is made by the data type from empty text, so the parameter starts
            // with a value of its own type.
            newParam.Value = gpDataType.CreateValue("");
            newParam.ParameterType = paramType;
            newParam.Direction = paramDirection;
            newParam.DisplayName = displayName;
            newParam.Name = name;
            newParam.Enabled = enabled;
            return newParam;
        }

        public static IGPParameterEdit3 CreateParameterEdit(string name, string displayName, esriGPParameterDirection paramDirection, esriGPParameterType paramType, IGPDataType gpDataType, bool enabled, IGPValue gpValue)
        {
            IGPParameterEdit3 newParam = new GPParameterClass();
            newParam.DataType = gpDataType;
            // The caller's value is assigned as given, so the parameter starts with that default
            // instead of an empty value.
            newParam.Value = gpValue;
            newParam.ParameterType = paramType;
            newParam.Direction = paramDirection;
            newParam.DisplayName = displayName;
            newParam.Name = name;
            newParam.Enabled = enabled;
            return newParam;
        }

        //fancy a lil' generic?
        public static T GetEnum<T>(IArray paramvalues, string Input_ENUM)
        {
            // Converts the parameter's text to a member of T; Enum.Parse here is case-sensitive
            // and throws ArgumentException when the text names no member.
            return (T)Enum.Parse(typeof(T), GetParameterValueByName(paramvalues, Input_ENUM).GetAsText());
        }

        public static ITable GetITable(IArray paramvalues, string Input_TABLE)
        {
            IGPValue gpval = CommonGPUtils.GetParameterValueByName(paramvalues, Input_TABLE);
            // OpenDataset opens whatever dataset the value points to, and the cast throws
            // InvalidCastException if that dataset is not a table.
            return (ITable)m_GPUtilities.OpenDataset(gpval);
        }

        public static IFeatureClass GetIFeatureClass(IArray paramvalues, string Input_FC)
        {
            IGPValue gpval = CommonGPUtils.GetParameterValueByName(paramvalues, Input_FC);
            return (IFeatureClass)m_GPUtilities.OpenDataset(gpval);
        }

        public static int GetInt32(IArray paramvalues, string Input_INT)
        {
            IGPValue gpval = CommonGPUtils.GetParameterValueByName(paramvalues, Input_INT);
            // Goes through the value's text, so text such as 12 gives 12, while non-numeric or
            // empty text makes Convert.ToInt32 throw FormatException.
            return Convert.ToInt32(gpval.GetAsText());
        }
        #endregion

        public static ISpatialReference CreateSpatialReference(IPoint point)
        {
            // A point in any non-geographic system is projected in place to WGS 1984, so the
            // caller's point is changed; a point already in some geographic system keeps its
            // coordinates.
            if (!(point.SpatialReference is IGeographicCoordinateSystem))
            {
                point.Project(wgs84);
            }

            // In a geographic system Y holds latitude and X holds longitude, which is why they are
            // read crosswise into the lon, lat order of the overload call.
            double lat = point.Y;
            double lon = point.X;

            return CreateSpatialReference(lon, lat);
        }

        // aka,: solution 3
        /// <summary>
        /// Calculates the distance between 2 points having different spatial references
        /// </summary>
        /// <param name="point1">1st point</param>
        /// <param name="point2">2nd point</param>
        /// <returns>the planar distance in the coordinate system used by the first point</returns>
        public static double CalcDistance(IPoint point1, IPoint point2)
        {
            //http://www.arcgis.com/home/item.html?id=4d2899d424b34a41a9d25b80ae9ac9ab achilles heel
            ISpatialReference spatRef = CommonGPUtils.CreateSpatialReference(point1);
            // Both points are projected in place into the reference built from the first point, so
            // after the call each caller's point holds coordinates in that reference.
            point1.Project(spatRef);
            point2.Project(spatRef);
            double dX = point1.X - point2.X;
            double dY = point1.Y - point2.Y;
            // Plain Euclidean distance in the units of that reference; for example, a difference
            // of 3 in X and 4 in Y gives 5.
            return Math.Sqrt(dX * dX + dY * dY);
        }
    }
}
