using System.Collections.Generic;
using System.Data;

using DotSpatial.Controls;
using WeaEFDC;
using WeaUtil;

namespace EFDCWriteWea
{
    /// <summary>
    /// Main window for EFDC: frmSWMM's window and flow, for the variables in EFDCVars.
    /// </summary>
    public class frmEFDC : frmSWMM
    {
        /// <summary>
        /// Hourly constituents of EFDC's weather input, as the WDM file names them: air pressure,
        /// air temperature, dew point, rainfall, evaporation, solar radiation, cloud cover, wind
        /// speed and wind direction.
        /// </summary>
        public List<string> EFDCVars = new List<string>() { "ATMP", "ATEM", "DEWP", "PREC", "PEVT", "SOLR", "CLOU", "WIND", "WNDD" };

        public frmEFDC(IMap _map, string _wdmFile) : base(_map, _wdmFile)
        {
            Text = "WeaEFDC - EFDC met stations";
        }

        /// <summary>
        /// read the stations of the WDM file and set the date pickers to the period they share
        /// </summary>
        /// <returns></returns>
        public override bool ReadWDMFile()
        {
            clsEFDC cEFDC = new clsEFDC(this, appMap, WDMFile);
            if (!cEFDC.GetDictionaryOfDatasets())
                return false;
            dtBegDate.Value = cEFDC.WDMMinDate();
            dtEndDate.Value = cEFDC.WDMMaxDate();
            return true;
        }

        public override DataTable AssignStations()
        {
            clsEFDC cEFDC = new clsEFDC(this, appMap, WDMFile);
            if (cEFDC.GetSubbasinCentroid())
                cEFDC.AssignMetVariableByBasin();
            return cEFDC.WeatherTable();
        }
    }
}
