using System;
using System.IO;
using System.Linq;

using DotSpatial.Controls;
using DotSpatial.Projections;
using NCEIData;
using WeaUtil;
using Xunit;

// Windows Forms under Mono: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Writes WDM stand-in files and makes what the start makes: the map and the points.
    /// </summary>
    static class WDMTestFile
    {
        // Station places, and points beside them in Web Mercator metres.
        public static readonly string[] Atlanta = { "ATLANTA", "33.63", "-84.44" }, Macon = { "MACON", "32.69", "-83.65" };
        public static readonly CPoint NearAtlanta = new CPoint() { X = -9394251.8, Y = 3995282.3 };
        public static readonly CPoint NearMacon = new CPoint() { X = -9309649.0, Y = 3874085.8 };

        // Shows the form as the start does, with its points: it reads the WDM file when it opens.
        public static T Open<T>(T form, params CPoint[] points) where T : frmSWMM
        {
            for (int i = 0; i < points.Length; i++)
                form.dictPoints.Add((i + 1).ToString(), points[i]);
            form.Show();
            return form;
        }

        public static IMap Map()
        {
            return new Map() { Projection = KnownCoordinateSystems.Projected.World.WebMercator };
        }

        public static string Dataset(int dsn, string[] place, string constituent, string timeUnit, string begin, string end)
        {
            return string.Join("\t", dsn, "OBSERVED", place[0], constituent, place[1], place[2], timeUnit, begin, end);
        }

        public static string Write(params string[] datasets)
        {
            string path = Path.GetTempFileName();
            File.WriteAllLines(path, new[] { "ID\tScenario\tLocation\tConstituent\tLatitude\tLongitude\tTime Unit" }.Concat(datasets));
            return path;
        }
    }
}
