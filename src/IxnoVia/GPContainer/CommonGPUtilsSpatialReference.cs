using System;
using ESRI.ArcGIS.Geometry;

namespace IxnoVia.GPContainer
{
    internal static partial class CommonGPUtils
    {
        /// <summary>
        /// The WGS 1984 UTM zone (1 to 60) that holds the point: 32600 + zone north of the equator,
        /// 32700 + zone south of it.
        /// </summary>
        public static ISpatialReference CreateSpatialReference(double lon, double lat)
        {
            int zone = Math.Min((int)Math.Floor((lon + 180) / 6) + 1, 60);
            return spatRefFact.CreateProjectedCoordinateSystem((lat >= 0 ? 32600 : 32700) + zone);
        }
    }
}
