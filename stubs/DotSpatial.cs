// Stand-in for DotSpatial.Controls and DotSpatial.Projections, which no registry here serves:
// only the members that the program calls. The map is a plain holder of its projection, and
// the reprojection is handed to ProjNET.
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;

namespace DotSpatial.Projections
{
    public class ProjectionInfo
    {
        public CoordinateSystem CoordinateSystem;

        public ProjectionInfo(CoordinateSystem coordinateSystem)
        {
            CoordinateSystem = coordinateSystem;
        }
    }

    public static class KnownCoordinateSystems
    {
        public static class Geographic
        {
            public static class World
            {
                public static readonly ProjectionInfo WGS1984 = new ProjectionInfo(GeographicCoordinateSystem.WGS84);
            }
        }

        public static class Projected
        {
            public static class World
            {
                public static readonly ProjectionInfo WebMercator = new ProjectionInfo(ProjectedCoordinateSystem.WebMercator);
            }
        }
    }

    public static class Reproject
    {
        /// <summary>
        /// reprojects the x,y pairs of xy in place; z is left as it is
        /// </summary>
        public static void ReprojectPoints(double[] xy, double[] z, ProjectionInfo source, ProjectionInfo dest, int startIndex, int numPoints)
        {
            MathTransform transform = new CoordinateTransformationFactory().CreateFromCoordinateSystems(source.CoordinateSystem, dest.CoordinateSystem).MathTransform;
            for (int i = startIndex; i < startIndex + numPoints; i++)
            {
                double[] pt = transform.Transform(new double[] { xy[2 * i], xy[2 * i + 1] });
                xy[2 * i] = pt[0];
                xy[2 * i + 1] = pt[1];
            }
        }
    }
}

namespace DotSpatial.Controls
{
    using DotSpatial.Projections;

    public interface IMap
    {
        ProjectionInfo Projection { get; set; }
    }

    public class Map : IMap
    {
        public ProjectionInfo Projection { get; set; }
    }
}
