using System;
using System.Windows.Forms;

using DotSpatial.Controls;
using DotSpatial.Projections;
using EFDCWriteWea;

namespace WeaEFDC
{
    static class Program
    {
        /// <summary>
        /// Does the host map's part, as NCEIData's: arguments are the WDM file, then one or more
        /// points as x,y in the map's units (Web Mercator metres).
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            IMap appMap = new Map() { Projection = KnownCoordinateSystems.Projected.World.WebMercator };
            frmEFDC fEFDC = new frmEFDC(appMap, args[0]);
            NCEIData.Program.AddPoints(fEFDC, args);
            Application.Run(fEFDC);
        }
    }
}
