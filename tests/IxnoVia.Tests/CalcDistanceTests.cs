using ESRI.ArcGIS.Geometry;
using IxnoVia.GPContainer;
using Xunit;

namespace IxnoVia.Tests
{
    public class CalcDistanceTests
    {
        static readonly ISpatialReferenceFactory3 factory = new SpatialReferenceEnvironmentClass();

        static IPoint Wgs84(double lon, double lat)
        {
            return new PointClass { X = lon, Y = lat, SpatialReference = factory.CreateGeographicCoordinateSystem(4326) };
        }

        // Longitude 9.01, latitude 48 in WGS 1984 UTM zone 32N.
        static IPoint Utm32N()
        {
            return new PointClass { X = 500745.955, Y = 5316300.273, SpatialReference = factory.CreateProjectedCoordinateSystem(32632) };
        }

        [Fact]
        public void PointsInDifferentSystemsAreMeasuredInMetresInTheFirstPointsUtmZone()
        {
            Assert.InRange(CommonGPUtils.CalcDistance(Wgs84(9, 48), Utm32N()), 745.5, 746.5);
            // A projected first point is taken back to WGS 1984 to find its zone.
            Assert.InRange(CommonGPUtils.CalcDistance(Utm32N(), Wgs84(9, 48)), 745.5, 746.5);
        }
    }
}
