/*
 * Builds a table that pairs each selected map point with its nearest hourly precipitation (PREC)
 * and evaporation (PEVT) stations read from a WDM file. GetWDMAttributes opens the file, stores
 * every hourly PREC and PEVT dataset in the gage dictionary shared with the form, and narrows the
 * form's date pickers to the period common to all datasets. GetSubbasinCentroid copies the form's
 * points into numbered locations. AssignMetVariableByBasin then picks, for each location and
 * variable, the closest station whose record spans the simulation period, and adds one row per
 * location to the table returned by WeatherTable. Stations are reprojected from WGS84 to Web
 * Mercator before their distances are measured.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using atcData;
using atcWDM;
using WeaUtil;

using DotSpatial.Controls;
using DotSpatial.Projections;

namespace NCEIData
{
    public class clsSWMM
    {
        #region "Variable Declaration"
        /// <summary>
        /// WDMFile is the full path that is opened; WDMFileName keeps only the file name.
        /// </summary>
        private string WDMFile, WDMFileName;
        
        private IMap appMap;
        private ProjectionInfo mapProjection;

        /// <summary>
        /// Keyed by constituent ("PREC" or "PEVT"), then by dataset number. It is the same
        /// dictionary object the form holds, so datasets added here are also seen by the form.
        /// </summary>
        private Dictionary<string, SortedDictionary<int, clsStation>> dictGages;
        private Dictionary<string, CPoint> dictPoints = new Dictionary<string, CPoint>();

        /// <summary>
        /// Locations numbered from 1, filled by GetSubbasinCentroid and read by
        /// AssignMetVariableByBasin.
        /// </summary>
        private SortedDictionary<int, CPoint> BasinCentroid;
        /// <summary>
        /// One row per location, with columns set up by InitializeMetTable and rows added by
        /// AssignMetVariableByBasin.
        /// </summary>
        private DataTable MetTable;
        
        /// <summary>
        /// Constituents that are kept from the WDM file; they also serve as the column names of the
        /// met table.
        /// </summary>
        private List<string> lstVars = new List<string>() { "PREC", "PEVT" };
        private string errmsg = string.Empty;
        private string crlf = Environment.NewLine;

        private frmSWMM fSWMM;
        /// <summary>
        /// MinDate and MaxDate start at DateTime.MinValue and are set while datasets are read;
        /// SimBegDate and SimEndDate are the simulation period used to filter stations.
        /// </summary>
        private DateTime MinDate, MaxDate, SimBegDate, SimEndDate;
        #endregion

        /// <summary>
        /// constructor to create clsSWMM object
        /// </summary>
        /// <param name="_fSWMM"></param>
        /// <param name="_map"></param>
        /// <param name="_wdmFile"></param>
        public clsSWMM(frmSWMM _fSWMM, IMap _map, string _wdmFile)
        {
            // set variables
            WDMFile = _wdmFile;
            appMap = _map;
            fSWMM = _fSWMM;

            // Both dictionaries are taken by reference from the form rather than created here, so
            // the form and this object share their contents.
            dictGages = fSWMM.dictGages;
            dictPoints = fSWMM.dictPoints;
            BasinCentroid = new SortedDictionary<int, CPoint>();

            // get map projection as default from map
            mapProjection = appMap.Projection;
            WDMFileName = Path.GetFileName(WDMFile);

            // set dates directly from mainform controls
            SimBegDate = fSWMM.dtBegDate.Value;
            SimEndDate = fSWMM.dtEndDate.Value;
            
            // initialize met table to prepare timeseries met data for contructing SWMM management input file
            InitializeMetTable();
        }

        /// <summary>
        /// initialize a new met table
        /// </summary>
        private void InitializeMetTable()
        {
            MetTable = new DataTable();
            // Every column is a string, so coordinates are stored as text and the PREC and PEVT
            // cells hold "station:dsn" labels.
            MetTable.Columns.Add("Location", typeof(string));
            MetTable.Columns.Add("Latitude", typeof(string));
            MetTable.Columns.Add("Longitude", typeof(string));
            MetTable.Columns.Add("PREC", typeof(string));
            MetTable.Columns.Add("PEVT", typeof(string));
        }

        /// <summary>
        /// set selected points as locations for selecting met stations
        /// </summary>
        /// <returns></returns>
        public bool GetSubbasinCentroid()
        {
            Debug.WriteLine("Entering GetSubbasinCentroid");
            Cursor.Current = Cursors.WaitCursor;

            try
            {
                // Locations are numbered 1..n in the dictionary's enumeration order. A second call
                // finds key 1 already present, so Add throws, an error is shown and false is
                // returned.
                for (int i = 0; i < dictPoints.Count; i++)
                {
                    CPoint cpt = dictPoints.Values.ElementAt(i);
                    BasinCentroid.Add(i + 1, cpt);
                    cpt = null;
                }
            }
            catch (Exception exp)
            {
                errmsg = "Error in setting selected point!" + crlf + exp.Message + crlf + exp.StackTrace;
                WriteMessage("Error!", errmsg);
                return false;
            }
            Cursor.Current = Cursors.Default;
            return true;
        }

        /// <summary>
        /// get datasets of PREC and PEVT
        /// </summary>
        /// <returns></returns>
        public bool GetWDMAttributes()
        {
            Debug.WriteLine("Entering GetWDMAttributes");
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                // if wdm file cannot be open, just exit
                if (!GetDictionaryOfDatasets())
                {
                    Cursor.Current = Cursors.Default;
                    return false;
                }

                foreach (KeyValuePair<string, SortedDictionary<int, clsStation>> kv in dictGages)
                {
                    Debug.WriteLine("kv.key in dict=" + kv.Key);
                }

                // set date controls from DSN date range
                fSWMM.dtBegDate.Value = MinDate;
                fSWMM.dtEndDate.Value = MaxDate;
                fSWMM.dtBegDate.MinDate = MinDate;
                fSWMM.dtBegDate.MaxDate = MaxDate.AddYears(-1);
                fSWMM.dtEndDate.MinDate = MinDate.AddYears(1);
                fSWMM.dtEndDate.MaxDate = MaxDate;
                fSWMM.dictGages = dictGages;
            }
            catch (Exception)
            {
                Cursor.Current = Cursors.Default;
                return false;
            }

            Cursor.Current = Cursors.Default;
            return true;
        }

        /// <summary>
        /// create a dictionary object (key=concept,  value=(key=dsn, value=stationInfo)) from wdm file
        /// </summary>
        /// <returns></returns>
        private bool GetDictionaryOfDatasets()
        {
            Debug.WriteLine("Entering GetDictionaryOfDataSets");
            
            DateTime begdt, enddt;
            int dsnumber;
            string stationname, constituent;
            string scenario;
            string strlatitude, strlongitude, timeunit;

            atcDataSourceWDM wdmds;
            
            // set defaut and target projector
            ProjectionInfo srcproj = KnownCoordinateSystems.Geographic.World.WGS1984; //map projection
            // Station coordinates are stored as WGS84 latitude and longitude, and distances are
            // measured after converting them to Web Mercator.
            ProjectionInfo targetproj = KnownCoordinateSystems.Projected.World.WebMercator;

            // The period is captured before GetWDMAttributes resets the pickers, so station
            // filtering in GetListOfVarsDSN uses the dates that were on the form when reading
            // began.
            SimBegDate = fSWMM.dtBegDate.Value;
            SimEndDate = fSWMM.dtEndDate.Value;

            SortedDictionary<int, clsStation> dictStation;
            
            // loop through DSN in WDM file
            try
            {
                wdmds = new atcDataSourceWDM();
                if (!wdmds.Open(WDMFile, null))
                    return false;

                // numRow and totalRow serve only the progress text shown in the status bar.
                int numRow = 0, totalRow = wdmds.DataSets.Count;
                foreach (atcData.atcTimeseries dsin in wdmds.DataSets)
                {
                    // parse attribute
                    numRow += 1;
                    stationname = dsin.Attributes.GetValue("Location").ToString().Trim();
                    dsnumber = (int)dsin.Attributes.GetValue("ID");
                    constituent = dsin.Attributes.GetValue("Constituent").ToString().Trim();
                    scenario = dsin.Attributes.GetValue("Scenario").ToString().Trim();
                    strlatitude = dsin.Attributes.GetValue("Latitude").ToString().Trim();
                    strlongitude = dsin.Attributes.GetValue("Longitude").ToString().Trim();
                    timeunit = dsin.Attributes.GetValue("Time Unit").ToString().Trim();

                    int totalNumValue = dsin.numValues;
                    // A dataset with no values has no period: it is skipped.
                    if (totalNumValue == 0)
                        continue;

                    // Dates are stored as OLE Automation values; the first and last values give
                    // the period covered by the record.
                    begdt = DateTime.FromOADate(dsin.Dates.Values[0]);
                    enddt = DateTime.FromOADate(dsin.Dates.Values[totalNumValue - 1]);

                    // MinDate keeps the latest begin date and MaxDate the earliest end date over
                    // all datasets, including those that are later dropped by the constituent
                    // filter. Example: records for 1990–2010 and 1995–2005 give MinDate 1995 and
                    // MaxDate 2005.
                    if (DateTime.Compare(begdt, MinDate) >= 0)
                        MinDate = begdt;

                    // The MinValue check lets the first dataset set MaxDate, because no end date
                    // can be earlier than the starting value.
                    if (MaxDate == DateTime.MinValue || DateTime.Compare(enddt, MaxDate) <= 0)
                        MaxDate = enddt;

                    // free memory
                    dsin.Clear();

                    // Longitude comes first because ReprojectPoints expects x,y pairs. The array
                    // is overwritten in place with Web Mercator x and y.
                    double[] dxy = { Convert.ToDouble(strlongitude), Convert.ToDouble(strlatitude) };
                    double[] z = new double[dxy.Length / 2];
                    Reproject.ReprojectPoints(dxy, z, srcproj, targetproj, 0, dxy.Length / 2);
                    
                    fSWMM.WriteStatus("Reading attributes of " + stationname + ":" + constituent + "(" + numRow.ToString() + " of " + totalRow.ToString() + ")");

                    // Only PREC and PEVT datasets whose time unit contains "Hour" are kept, though
                    // every dataset still counts toward the date range above.
                    if (lstVars.Contains(constituent) && timeunit.Contains("Hour"))
                    {
                        clsStation cgage = new clsStation();
                        cgage.Station = stationname;
                        cgage.DSN = dsnumber;
                        cgage.BegDate = begdt;
                        cgage.EndDate = enddt;
                        cgage.Latitude = strlatitude;
                        cgage.Longitude = strlongitude;
                        cgage.Scenario = scenario;
                        cgage.LonPrj = dxy[0];
                        cgage.LatPrj = dxy[1];

                        // Creates the inner dictionary the first time a constituent appears, and
                        // adds to the existing one after that.
                        if (!dictGages.ContainsKey(constituent))  // add new concept AND dict
                        {
                            dictStation = new SortedDictionary<int, clsStation>();
                            dictStation.Add(dsnumber, cgage);
                            dictGages.Add(constituent, dictStation);
                        }
                        else // add dict                       
                        {
                            dictGages.TryGetValue(constituent, out dictStation);
                            dictStation.Add(dsnumber, cgage);
                        }
                        cgage = null;
                    }
                }
                wdmds.Clear();
                fSWMM.WriteStatus("Ready ...");
            }
            catch (Exception exp)
            {
                errmsg = "Error in reading wdmfile!" + crlf + exp.Message + crlf + exp.StackTrace;
                WriteMessage("Error!", errmsg);
                return false;
            }

            dictStation = null;
            return true;
        }

        /// <summary>
        /// create a station list with DSN for a specific variable Concept from a given WDM-DSN-unit Dictionary object
        /// </summary>
        /// <param name="svar"></param>
        /// <returns></returns>
        private List<string> GetListOfVarsDSN(string svar)
        {
            string sta;
            int dsn;
            DateTime begdt;
            DateTime enddt;

            List<string> lstSDSN = new List<string>();
            SortedDictionary<int, clsStation> dictStation;

            // Returns an empty list when the constituent was never read, which AssignMetStationVar
            // reports as having no stations.
            if (!dictGages.ContainsKey(svar))
                return lstSDSN;

            dictGages.TryGetValue(svar, out dictStation);
            foreach (KeyValuePair<int, clsStation> kv in dictStation)
            {
                dsn = kv.Key;
                sta = kv.Value.Station;
                begdt = kv.Value.BegDate;
                enddt = kv.Value.EndDate;
                // A station qualifies only if its record starts on or before the simulation begin
                // date and ends on or after the end date. Each qualifying station is returned as
                // "station:dsn".
                if (DateTime.Compare(begdt, SimBegDate) <= 0 && DateTime.Compare(enddt, SimEndDate) >= 0)
                    lstSDSN.Add(sta + ":" + dsn.ToString());
            }
            dictStation = null;
            return lstSDSN;
        }
        #region "SWMM specific codes"
       
 
        
        /// <summary>
        /// assign met varialbes for each watershed
        /// </summary>
        /// <returns></returns>
        public bool AssignMetVariableByBasin()
        {
            Debug.WriteLine("Entering AssignMetVariableByBasin");
            try
            {
                Dictionary<string, string> dictStations;
                int basinCount = BasinCentroid.Count;
                int counter = 0;
                
                Debug.WriteLine("Basin Count = " + basinCount.ToString());

                // loop through retrieved watershed
                foreach (KeyValuePair<int, CPoint> kv in BasinCentroid)
                {
                    counter += 1;
                    int dsn = 0;
                    int basin = kv.Key;
                    string station;

                    CPoint cpt = kv.Value;
                    // A new dictionary is made for each location, so one location's stations never
                    // carry over to the next.
                    dictStations = new Dictionary<string, string>();

                    fSWMM.WriteStatus("Assigning met stations to selected location " + basin.ToString() + "(" + counter.ToString() + " of " + basinCount.ToString() + ")");
                    Debug.WriteLine("Assigning met stations to selected location " + basin.ToString() + "(" + counter.ToString() + " of " + basinCount.ToString() + ")");
                    // loop through variables
                    foreach (string itmvar in lstVars)
                    {

                        // A result of 0 means no station was found for this variable, and the
                        // variable is left out of this location's row.
                        if ((dsn = AssignMetStationVar(itmvar, cpt)) > 0)
                        {

                            clsStation clstation = GetStationInfo(itmvar, dsn);
                            station = clstation.Station;
                            dictStations.Add(itmvar, station + ":" + dsn.ToString());
                            clstation = null;
                        }
                    }
                    // A row is written when at least one variable has a station. A location with
                    // none is skipped, and if no location gets a station the method returns false.
                    if (dictStations.Count > 0)
                    {
                        DataRow dr = MetTable.NewRow();
                        foreach (string itmvar in lstVars)
                        {
                            // The loop runs over lstVars, so each row has an entry for PREC and
                            // for PEVT, even when only one of them was found.
                            dictStations.TryGetValue(itmvar, out station);
                            dr[itmvar] = station;
                        }
                        dr["Location"] = basin.ToString();
                        // Coordinates are written exactly as stored on the point, formatted with
                        // four decimals.
                        dr["Latitude"] = cpt.Y.ToString("0.0000");
                        dr["Longitude"] = cpt.X.ToString("0.0000");
                        MetTable.Rows.Add(dr);
                        dr = null;

                        dictStations = null;
                        cpt = null;
                    }
                }

                fSWMM.WriteStatus("Ready ...");

                if (MetTable.Rows.Count > 0)
                    return true;
                else
                    return false;
            }
            catch (Exception exp)
            {
                errmsg = "Error in assigning met varible!" + crlf + exp.Message + crlf + exp.StackTrace;
                WriteMessage("Error!", errmsg);
                return false;
            }
        }

        /// <summary>
        /// return dsnumber for selected variable by euclidian distance
        /// </summary>
        /// <param name="svar"></param>
        /// <param name="cpt"></param>
        /// <returns></returns>
        private int AssignMetStationVar(string svar, CPoint cpt)
        {
            Debug.WriteLine("Entering AssignMetStationVar");
            
            List<string> lstSDSN;

            // dmin starts very large so that the first station's distance always replaces it, and
            // selDSN stays 0 if no station is measured.
            double dmin = 9999999999999;
            int selDSN = 0;

            double dist = 0;
            string sta = string.Empty;

            double staX = 0;
            double staY = 0;

            try
            {
                // Only stations whose records cover the simulation period are candidates.
                lstSDSN = GetListOfVarsDSN(svar);
                if (lstSDSN.Count > 0)
                {
                    foreach (string itmSDSN in lstSDSN)
                    {
                        // Splits the "station:dsn" label built in GetListOfVarsDSN back into its
                        // two parts.
                        string[] itmVals = itmSDSN.Split(':');

                        // get met station info
                        int dsnum = Convert.ToInt32(itmVals[1]);
                        sta = itmVals[0];

                        Debug.WriteLine("svar=" + svar + ", sta=" + sta + ", dsn=" + dsnum.ToString());
                        
                        clsStation clstation = GetStationInfo(svar, dsnum);

                        // reproject coordinate to targetprojection (SWMM MAP projection)
                        ProjectionInfo srcproj = KnownCoordinateSystems.Geographic.World.WGS1984; //map projection
                        ProjectionInfo targetproj = KnownCoordinateSystems.Projected.World.WebMercator;

                        double[] dxy = { Convert.ToDouble(clstation.Longitude), Convert.ToDouble(clstation.Latitude) };
                        double[] z = new double[dxy.Length / 2];
                        Reproject.ReprojectPoints(dxy, z, srcproj, targetproj, 0, dxy.Length / 2);
                        staX = dxy[0];
                        staY = dxy[1];

                        // The station's Web Mercator x,y is compared with the point's X and Y as
                        // stored. On a tie the first station in dataset-number order is kept,
                        // because the test is strictly less than.
                        dist = GetDistanceToBasin(staX, staY, cpt);

                        if (dist < dmin)
                        {
                            dmin = dist;
                            selDSN = dsnum;
                        }
                        clstation = null;
                    }
                    // The logged station, coordinates and dist refer to the last candidate, while
                    // maxd is the smallest distance found.
                    Debug.WriteLine("svar=" + svar + ", sta=" + sta + ", x=" + staX.ToString("0.0000") + ", y=" + staY.ToString("0.0000") + ", ptx=" + cpt.X.ToString("0.0000") + ", pty=" + cpt.Y.ToString("0.0000") +
                        ", dist=" + dist.ToString("0.0000") + ", maxd=" + dmin.ToString("0.0000"));
                }
                else
                {
                    // When no station qualifies, an error box is shown and 0 is returned for this
                    // variable.
                    string wdmfile = Path.GetFileName(WDMFile);
                    errmsg = "There are no stations for " + svar + " in " + wdmfile + "!";
                    WriteMessage("Error!", errmsg);
                    selDSN = 0;
                }
            }
            catch (Exception)
            {
                selDSN = 0;
            }

            return selDSN;
        }

        /// <summary>
        /// return station info for a variable and dsn
        /// </summary>
        /// <param name="svar"></param>
        /// <param name="dsnum"></param>
        /// <returns></returns>
        private clsStation GetStationInfo(string svar, int dsnum)
        {
            SortedDictionary<int, clsStation> dictStation;
            clsStation selClsStation;
            try
            {
                // If the constituent is not a key, dictStation stays null and the next line
                // throws. The catch then shows an error and returns null.
                dictGages.TryGetValue(svar, out dictStation);
                if (!dictStation.TryGetValue(dsnum, out selClsStation))
                    return null;
                dictStation = null;

                return selClsStation;
            }
            catch (Exception)
            {
                errmsg = "Cannnot find station with dsn " + dsnum.ToString() + " in WDMFile";
                WriteMessage("Error!", errmsg);
                return null;
            }
        }

        /// <summary>
        /// return minimum distance between two points (watershed centroid and met station
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="cpt"></param>
        /// <returns></returns>
        private double GetDistanceToBasin(double x, double y, CPoint cpt)
        {
            double dist = 0;

            // Plain Euclidean distance in the units of the coordinates, e.g. a station at (3,4)
            // and a point at (0,0) give sqrt(9+16) = 5.
            dist = (x - cpt.X) * (x - cpt.X) + (y - cpt.Y) * (y - cpt.Y);
            dist = Math.Sqrt(dist);

            return dist;
        }
       #endregion

        #region "Print Message"
        /// <summary>
        /// Sets the form's status label and repaints the strip so the text shows during long loops.
        /// </summary>
        private void WriteStatus(string msg)
        {
            fSWMM.statuslbl.Text = msg;
            fSWMM.statusStrip.Refresh();
        }

        private void WriteMessage(string msgtype, string msg)
        {
            // Message types other than the three listed here show nothing.
            switch (msgtype)
            {
                case "Error!":
                    MessageBox.Show(msg, "Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;
                case "Warning!":
                    MessageBox.Show(msg, "Warning!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    break;
                case "Info!":
                    MessageBox.Show(msg, "Warning!", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    break;
            }
        }
        #endregion
        
        #region "Public Methods"
        /// <summary>
        /// Returns the table itself, not a copy, so changes made by the caller affect this object's
        /// table.
        /// </summary>
        public DataTable WeatherTable()
        {
            return MetTable;
        }

        /// <summary>
        /// Both dates stay DateTime.MinValue until GetWDMAttributes has read a dataset that has
        /// values.
        /// </summary>
        public DateTime WDMMinDate()
        {
            return MinDate;
        }

        public DateTime WDMMaxDate()
        {
            return MaxDate;
        }
        #endregion
    }
}
