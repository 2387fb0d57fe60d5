/*
 * Reads a WDM file's datasets, picks for each selected map point the nearest station for each EFDC
 * weather variable, and collects the picks in a table. GetDictionaryOfDatasets fills dictGages
 * with the hourly datasets, keyed by constituent and DSN. GetSubbasinCentroid numbers the form's
 * points into BasinCentroid. AssignMetVariableByBasin then needs both and writes one row per point
 * into MetTable, which WeatherTable returns. The gage dictionary, point dictionary and variable
 * list are the same objects the form holds, so entries added here are visible to the form.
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
using DotSpatial.Controls;
using DotSpatial.Projections;
using EFDCWriteWea;
using NCEIData;

namespace WeaEFDC
{
    class clsEFDC
    {
        string WDMFile;
        string WDMFileName;
        IMap appMap;
        string errmsg = string.Empty;
        string crlf = Environment.NewLine;
        ProjectionInfo mapProjection;

        /// <summary>
        /// Constituent name mapped to that constituent's stations, keyed by DSN; a
        /// SortedDictionary, so each constituent's stations are visited in ascending DSN order.
        /// </summary>
        Dictionary<string, SortedDictionary<int, clsStation>> dictGages;
        /// <summary>
        /// Selected points keyed 1..n in the order dictPoints enumerates them; the key becomes the
        /// Location column of MetTable.
        /// </summary>
        SortedDictionary<int, CPoint> BasinCentroid;
        DataTable MetTable;
        List<string> EFDCVars;

        Dictionary<string, CPoint> dictPoints = new Dictionary<string, CPoint>();

        frmEFDC fEFDC;

        /// <summary>
        /// After GetDictionaryOfDatasets, MinDate holds the latest begin date and MaxDate the
        /// earliest end date over all datasets with values, whether kept or not; both stay
        /// DateTime.MinValue until then.
        /// </summary>
        DateTime MinDate;
        DateTime MaxDate;
        DateTime SimBegDate;
        DateTime SimEndDate;

        public clsEFDC(frmEFDC _fEFDC, IMap _map, string _wdmFile)
        {
            this.WDMFile = _wdmFile;
            this.appMap = _map;
            this.fEFDC = _fEFDC;

            // EFDCVars must already be filled on the form, because InitializeMetTable below builds
            // one column per variable from it.
            this.dictGages = fEFDC.dictGages;
            this.dictPoints = fEFDC.dictPoints;
            this.EFDCVars = fEFDC.EFDCVars;

            this.BasinCentroid = new SortedDictionary<int, CPoint>();
            this.mapProjection = appMap.Projection;

            this.WDMFileName = Path.GetFileName(WDMFile);
            InitializeMetTable();

            // The simulation period is read here and again in GetDictionaryOfDatasets, so date
            // changes made on the form before that call are used for station filtering.
            SimBegDate = fEFDC.dtBegDate.Value;
            SimEndDate = fEFDC.dtEndDate.Value;
        }



        /// <summary>
        /// Every column is a string: the variable columns hold "Station:DSN" text and the
        /// coordinates hold numbers already formatted to four decimals.
        /// </summary>
        private void InitializeMetTable()
        {
            MetTable = new DataTable();
            MetTable.Columns.Add("Location", typeof(string));
            MetTable.Columns.Add("Latitude", typeof(string));
            MetTable.Columns.Add("Longitude", typeof(string));
            foreach (var Var in EFDCVars)
            {
                MetTable.Columns.Add(Var, typeof(string));
            }
        }


        public bool GetSubbasinCentroid()
        {
            Debug.WriteLine("Entering GetSubbasinCentroid");

            Cursor.Current = Cursors.WaitCursor;

            try
            {
                // Keys start at 1, so k = 0 gets key 1. A second call would add keys already
                // present; Add then throws, and the method reports an error and returns false.
                for (int k = 0; k < dictPoints.Count; k++)
                {
                    CPoint thisPoint = dictPoints.Values.ElementAt(k);
                    BasinCentroid.Add(k + 1, thisPoint);
                    thisPoint = null;
                }
            }
            catch (Exception ex)
            {
                errmsg = "Error in setting selected point!" + crlf + ex.Message + crlf + ex.StackTrace;
                WriteMessage("Error!", errmsg);
                return false;
            }
            Cursor.Current = Cursors.Default;
            return true;
        }


        public bool GetDictionaryOfDatasets()
        {
            Debug.WriteLine("Entering GetDictionaryOfDatasets");

            DateTime BegDate, EndDate;
            int DSN;
            string Station, Constituent, Scenario, Lat, Lon, TimeUnit;

            atcDataSourceWDM wdmSource;

            ProjectionInfo projFrom = KnownCoordinateSystems.Geographic.World.WGS1984;
            ProjectionInfo projTo = KnownCoordinateSystems.Projected.World.WebMercator;

            SimBegDate = fEFDC.dtBegDate.Value;
            SimEndDate = fEFDC.dtEndDate.Value;

            SortedDictionary<int, clsStation> dictDSN;

            try
            {
                wdmSource = new atcDataSourceWDM();
                if (!wdmSource.Open(WDMFile, null)) return false;

                int j = 0;
                int allNum = wdmSource.DataSets.Count;

                foreach (atcTimeseries ts in wdmSource.DataSets)
                {
                    j++;
                    // ToString on each attribute throws if the dataset lacks it; the catch below
                    // then ends the whole read with false.
                    Station = (ts.Attributes.GetValue("Location", null)).ToString().Trim();
                    DSN = (int)ts.Attributes.GetValue("ID", null);
                    Constituent = (ts.Attributes.GetValue("Constituent", null)).ToString().Trim();
                    Scenario = (ts.Attributes.GetValue("Scenario", null)).ToString().Trim();
                    Lat = (ts.Attributes.GetValue("Latitude", null)).ToString().Trim();
                    Lon = (ts.Attributes.GetValue("Longitude", null)).ToString().Trim();
                    TimeUnit = (ts.Attributes.GetValue("Time Unit", null)).ToString().Trim();

                    int numValues = ts.numValues;
                    // A dataset with no values has no period: it is skipped.
                    if (numValues == 0) continue;
                    BegDate = DateTime.FromOADate(ts.Dates.Values[0]);
                    EndDate = DateTime.FromOADate(ts.Dates.Values[numValues - 1]);


                    // Dates are taken before the values are cleared; only the attributes and the
                    // period are kept.
                    ts.Clear();

                    // With MinDate starting at DateTime.MinValue, the first begin date always
                    // replaces it, and later ones replace it only when they are later, e.g. begins
                    // 2001 and 2003 leave 2003.
                    if ((DateTime.Compare(BegDate, MinDate)) >= 0) MinDate = BegDate;
                    // The first dataset sets MaxDate, which then keeps the earliest end date seen.
                    if (MaxDate == DateTime.MinValue || (DateTime.Compare(EndDate, MaxDate)) <= 0) MaxDate = EndDate;

                    double[] points = { Convert.ToDouble(Lon), Convert.ToDouble(Lat) };
                    double[] z = new double[points.Length / 2];

                    Reproject.ReprojectPoints(points, z, projFrom, projTo, 0, points.Length / 2);

                    fEFDC.WriteStatus("Reading attributes of " + Station + ":" + Constituent + "(" + j.ToString() + " of " + allNum.ToString() + ")");

                    // Only datasets whose constituent is one of the EFDC variables and whose time
                    // unit contains "Hour" are kept.
                    if (EFDCVars.Contains(Constituent) && TimeUnit.Contains("Hour"))
                    {
                        clsStation thisStation = new clsStation();
                        thisStation.Station = Station;
                        thisStation.DSN = DSN;
                        thisStation.BegDate = BegDate;
                        thisStation.EndDate = EndDate;
                        thisStation.Latitude = Lat;
                        thisStation.Longitude = Lon;
                        thisStation.Scenario = Scenario;
                        thisStation.LonPrj = points[0];
                        thisStation.LatPrj = points[1];

                        if (!dictGages.ContainsKey(Constituent))
                        {
                            dictDSN = new SortedDictionary<int, clsStation>();
                            dictDSN.Add(DSN, thisStation);

                            dictGages.Add(Constituent, dictDSN);
                        }
                        else
                        {
                            dictGages.TryGetValue(Constituent, out dictDSN);
                            dictDSN.Add(DSN, thisStation);
                        }
                        thisStation = null;
                    }

                }
                wdmSource.Clear();

                fEFDC.WriteStatus("Ready ...");

            }
            catch (Exception ex)
            {
                errmsg = "Error in reading wdmfile!" + crlf + ex.Message + crlf + ex.StackTrace;
                WriteMessage("Error!", errmsg);
                return false;
            }
            dictDSN = null;

            return true;
        }

        /// <summary>
        /// Returns "Station:DSN" entries for stations of svar whose record covers the whole
        /// simulation period, or an empty list if svar has no stations. For example, a record from
        /// 2000-01-01 to 2010-12-31 is kept for a simulation from 2005-01-01 to 2006-12-31. A
        /// record ending 2006-06-30 is dropped.
        /// </summary>
        List<string> GetListOfVarsDSN(string svar)
        {
            Debug.WriteLine("Entering GetListOfVars");

            string Station;
            int DSN;
            DateTime BegDate, EndDate;

            List<string> lKeyVals = new List<string>();

            SortedDictionary<int, clsStation> dictDSN;

            if (!dictGages.ContainsKey(svar)) return lKeyVals;

            dictGages.TryGetValue(svar, out dictDSN);

            foreach (KeyValuePair<int, clsStation> kv in dictDSN)
            {
                DSN = kv.Key;
                Station = kv.Value.Station;
                BegDate = kv.Value.BegDate;
                EndDate = kv.Value.EndDate;

                if (((DateTime.Compare(BegDate, SimBegDate)) <= 0) && ((DateTime.Compare(EndDate, SimEndDate)) >= 0))
                    lKeyVals.Add(Station + ":" + DSN.ToString());
            }

            dictDSN = null;
            return lKeyVals;
        }

        /// <summary>
        /// For each numbered point, looks up the nearest qualifying station for every variable and
        /// adds a row only if at least one variable found a station. Returns true only if MetTable
        /// ends with at least one row. It also returns false when no point got a station or an
        /// exception occurred.
        /// </summary>
        public bool AssignMetVariableByBasin()
        {
            Debug.WriteLine("Entering AssignMetVariablesByBasin");

            Dictionary<string, string> dictStation;

            int nAll, j;
            int dsn;
            string Station;
            CPoint thisPoint;


            try
            {
                nAll = BasinCentroid.Count;
                j = 0;

                foreach (KeyValuePair<int, CPoint> kv in BasinCentroid)
                {
                    j++;
                    dsn = 0;
                    int subid = kv.Key;
                    thisPoint = kv.Value;
                    dictStation = new Dictionary<string, string>();

                    fEFDC.WriteStatus("Assigning met stations to selected location " + subid.ToString() + "(" + j.ToString() + " of " + nAll.ToString() + ")");

                    foreach (string varName in EFDCVars)
                    {
                        // A result of 0 means no station qualified for this variable, and the
                        // variable is left out of dictStation for this point.
                        dsn = AssignMetStationVar(varName, thisPoint);

                        if (dsn > 0)
                        {
                            clsStation thisStation = GetStationInfo(varName, dsn);
                            Station = thisStation.Station;

                            dictStation.Add(varName, Station + ":" + dsn.ToString());

                            thisStation = null;
                        }
                    }

                    if (dictStation.Count > 0)
                    {
                        DataRow newRow = MetTable.NewRow();
                        foreach (string varName in EFDCVars)
                        {
                            // Variables with no station leave Station at the value TryGetValue
                            // sets on a miss, which is null.
                            dictStation.TryGetValue(varName, out Station);
                            newRow[varName] = Station;
                        }
                        newRow["Location"] = subid.ToString();
                        // Latitude takes the point's Y and Longitude its X, each as text with four
                        // decimals.
                        newRow["Latitude"] = thisPoint.Y.ToString("0.0000");
                        newRow["Longitude"] = thisPoint.X.ToString("0.0000");

                        MetTable.Rows.Add(newRow);

                        newRow = null;
                        dictStation = null;
                        thisPoint = null;
                    }
                }

                fEFDC.WriteStatus("Ready ...");

                if (MetTable.Rows.Count > 0) return true;
            }
            catch (Exception ex)
            {
                errmsg = "Error in assigning met varible!" + crlf + ex.Message + crlf + ex.StackTrace;
                WriteMessage("Error!", errmsg);
                return false;
            }

            return false;
        }


        /// <summary>
        /// Returns the DSN of the station for svar closest to cpt, or 0 when no station covers the
        /// simulation period or an exception occurs. An exception returns 0 with no message. Only
        /// the no-station case shows an error box, once for each variable at each point.
        /// </summary>
        int AssignMetStationVar(string svar, CPoint cpt)
        {
            Debug.WriteLine("AssignMetStationVar");

            // Starting distance for the search; only stations closer than this value can be
            // chosen.
            double minDist = 9999999999999;
            int selDSN = 0;
            double thisDist = 0.0;
            string thisSta = string.Empty;
            double cx, cy;
            cx = 0.0;
            cy = 0.0;

            try
            {
                List<string> keyVals = GetListOfVarsDSN(svar);

                if (keyVals.Count > 0)
                {
                    foreach (string key in keyVals)
                    {
                        // The DSN is read from the text after the first colon, so this relies on
                        // the "Station:DSN" form built in GetListOfVarsDSN.
                        string[] words = key.Split(':');
                        int DSN = Convert.ToInt32(words[1]);
                        thisSta = words[0];

                        Debug.WriteLine("svar=" + svar + ", sta=" + thisSta + ", dsn=" + DSN.ToString());

                        clsStation thisStation = GetStationInfo(svar, DSN);

                        ProjectionInfo projFrom = KnownCoordinateSystems.Geographic.World.WGS1984;
                        ProjectionInfo projTo = KnownCoordinateSystems.Projected.World.WebMercator;

                        double[] points = { Convert.ToDouble(thisStation.Longitude), Convert.ToDouble(thisStation.Latitude) };
                        double[] z = new double[points.Length / 2];

                        // The station is projected to Web Mercator here, so cpt's X and Y must be
                        // in the same coordinates for the distance to be meaningful.
                        Reproject.ReprojectPoints(points, z, projFrom, projTo, 0, points.Length / 2);

                        cx = points[0];
                        cy = points[1];

                        thisDist = GetDistanceToBasin(cx, cy, cpt);

                        // The comparison is strict, so on a tie the first station met is kept,
                        // which is the lowest DSN.
                        if (thisDist < minDist)
                        {
                            minDist = thisDist;
                            selDSN = DSN;
                        }
                        thisStation = null;
                    }
                }
                else
                {
                    string wdmfilename = Path.GetFileName(WDMFile);

                    errmsg = "There are no stations for " + svar + " in " + wdmfilename + ".";
                    errmsg = errmsg + crlf + "Or period of record is not within simulation period!";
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
        /// Returns the station stored under svar and dsnum, or null if the DSN is absent. If svar
        /// has no entry, dictDSN stays null and the lookup throws. That case is caught, reported in
        /// a message box, and also returns null.
        /// </summary>
        private clsStation GetStationInfo(string svar, int dsnum)
        {
            SortedDictionary<int, clsStation> dictDSN;
            clsStation thisStation;

            try
            {
                dictGages.TryGetValue(svar, out dictDSN);

                if (!dictDSN.TryGetValue(dsnum, out thisStation))
                    return null;

                dictDSN = null;
                return thisStation;
            }
            catch
            {
                errmsg = "Cannnot find station with dsn " + dsnum.ToString() + " in WDMFile";
                WriteMessage("Error!", errmsg);
                return null;
            }

        }

        /// <summary>
        /// Straight-line distance in the plane of the given coordinates. For example, a station at
        /// (3, 4) and a point at (0, 0) give sqrt(9 + 16) = 5.
        /// </summary>
        private double GetDistanceToBasin(double x, double y, CPoint cpt)
        {
            double tdist = 0;

            tdist = (x - cpt.X) * (x - cpt.X) + (y - cpt.Y) * (y - cpt.Y);

            tdist = Math.Sqrt(tdist);

            return tdist;
        }


        /// <summary>
        /// The status strip is refreshed at once, so the text shows while a long loop is still
        /// running.
        /// </summary>
        void WriteStatus(string msg)
        {
            fEFDC.statuslbl.Text = msg;
            fEFDC.statusStrip.Refresh();
        }

        /// <summary>
        /// Shows msg in a modal box whose icon matches msgtype; a msgtype other than the three
        /// listed shows nothing.
        /// </summary>
        void WriteMessage(string msgtype, string msg)
        {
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

        /// <summary>
        /// Returns the table built by AssignMetVariableByBasin. It has columns only, with no rows,
        /// if that method has not run.
        /// </summary>
        public DataTable WeatherTable()
        {
            return MetTable;
        }
        public DateTime WDMMinDate()
        {
            return MinDate;
        }

        public DateTime WDMMaxDate()
        {
            return MaxDate;
        }

    }
}
