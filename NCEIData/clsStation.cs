using System;

namespace NCEIData
{
    /// <summary>
    /// A met station dataset of the WDM file: its attributes, its period of record, and its
    /// location in degrees and in Web Mercator metres.
    /// </summary>
    public class clsStation
    {
        public string Station { get; set; }
        public int DSN { get; set; }
        public DateTime BegDate { get; set; }
        public DateTime EndDate { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public string Scenario { get; set; }
        public double LonPrj { get; set; }
        public double LatPrj { get; set; }
    }
}
