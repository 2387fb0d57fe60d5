using System;
using System.Windows.Forms;

using DotSpatial.Controls;
using DotSpatial.Projections;
using WeaUtil;

namespace NCEIData
{
    public static class Program
    {
        /// <summary>
        /// Does the host map's part: arguments are the WDM file, then one or more points as x,y
        /// in the map's units (Web Mercator metres).
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            IMap appMap = new Map() { Projection = KnownCoordinateSystems.Projected.World.WebMercator };
            frmSWMM fSWMM = new frmSWMM(appMap, args[0]);
            AddPoints(fSWMM, args);
            Application.Run(fSWMM);
        }

        /// <summary>
        /// put the points x,y that follow the WDM file in args into the form's dictPoints
        /// </summary>
        public static void AddPoints(frmSWMM fSWMM, string[] args)
        {
            for (int i = 1; i < args.Length; i++)
            {
                string[] xy = args[i].Split(',');
                fSWMM.dictPoints.Add(i.ToString(), new CPoint() { X = Convert.ToDouble(xy[0]), Y = Convert.ToDouble(xy[1]) });
            }
        }
    }
}
