/*
 * xUnit tests drive frmSWMM against small WDM files built by Write and Dataset. Opening the form
 * keeps only hourly PREC and PEVT datasets in dictGages, keyed by constituent and then DSN, and
 * sets the date pickers to the period all datasets share. AssignStations then turns dictPoints and
 * dictGages into a table naming the nearest station per constituent. The last test fills that
 * state by hand instead of calling Open.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using NCEIData;
using WeaUtil;
using Xunit;
using static Tests.WDMTestFile;

namespace Tests
{
    public class SWMMTests
    {
        [Fact]
        public void OpenKeepsHourlyPrecAndPevtAndSetsSharedPeriod()
        {
            // Dataset 3 is left out as daily and dataset 4 as ATEM, so each kept constituent ends
            // up with a single DSN.
            string wdmFile = Write(
                Dataset(1, Atlanta, "PREC", "Hour", "2015-01-01 00:00", "2020-12-31 23:00"),
                Dataset(2, Atlanta, "PEVT", "Hour", "2016-03-01 00:00", "2021-12-31 23:00"),
                Dataset(3, Macon, "PREC", "Day", "2014-01-01 00:00", "2020-06-30 23:00"),
                Dataset(4, Macon, "ATEM", "Hour", "2015-01-01 00:00", "2022-12-31 23:00"));

            using (frmSWMM fSWMM = Open(new frmSWMM(Map(), wdmFile)))
            {
                Assert.Equal(new[] { "PEVT", "PREC" }, fSWMM.dictGages.Keys.OrderBy(k => k));
                Assert.Equal(new[] { 1 }, fSWMM.dictGages["PREC"].Keys);
                Assert.Equal(new[] { 2 }, fSWMM.dictGages["PEVT"].Keys);
                // latest begin and earliest end of all datasets, the kept ones or not
                Assert.Equal(new DateTime(2016, 3, 1), fSWMM.dtBegDate.Value);
                // Latest begin is 2016-03-01 from DSN 2, earliest end is 2020-06-30 23:00 from the
                // daily DSN 3.
                Assert.Equal(new DateTime(2020, 6, 30, 23, 0, 0), fSWMM.dtEndDate.Value);
            }
        }

        [Fact]
        public void OpenFailsOnSharedPeriodUnderOneYearOrUnreadableFile()
        {
            // The shared period runs from 2020-03-01 to 2020-12-31 23:00, about ten months, so
            // opening must fail the same way as for an unreadable file.
            string shortPeriod = Write(
                Dataset(1, Atlanta, "PREC", "Hour", "2015-01-01 00:00", "2020-12-31 23:00"),
                Dataset(2, Atlanta, "PEVT", "Hour", "2020-03-01 00:00", "2021-12-31 23:00"));
            // Tab-separated text, not a WDM file.
            string notWDM = Write("1\tOBSERVED\tATLANTA\tPREC\t33.63\t-84.44\tHour\t01/01/2015");

            // The third path names a file that is never written.
            foreach (string wdmFile in new[] { shortPeriod, notWDM, shortPeriod + ".missing" })
            {
                // the status line says when ReadWDMFile returns false
                using (frmSWMM fSWMM = Open(new frmSWMM(Map(), wdmFile)))
                    Assert.StartsWith("Cannot read datasets of ", fSWMM.statuslbl.Text);
            }
        }

        [Fact]
        public void AssignGivesEachPointItsNearestStations()
        {
            string wdmFile = Write(
                Dataset(7, Atlanta, "PREC", "Hour", "2015-01-01 00:00", "2020-12-31 23:00"),
                Dataset(3, Atlanta, "PREC", "Hour", "2015-01-01 00:00", "2020-12-31 23:00"),
                Dataset(5, Macon, "PREC", "Hour", "2015-01-01 00:00", "2020-12-31 23:00"),
                Dataset(4, Atlanta, "PEVT", "Hour", "2015-01-01 00:00", "2020-12-31 23:00"),
                Dataset(6, Macon, "PEVT", "Hour", "2015-01-01 00:00", "2020-12-31 23:00"));

            // The two points passed to Open come out in the table with IDs "1" and "2", in the
            // order given.
            using (frmSWMM fSWMM = Open(new frmSWMM(Map(), wdmFile), NearAtlanta, NearMacon))
            {
                DataTable MetTable = fSWMM.AssignStations();

                // One row per point: ID, two coordinates with four decimals, then the PREC and
                // PEVT stations as STATION:DSN.
                Assert.Equal(2, MetTable.Rows.Count);
                // Stations 3 and 7 stand at one place: the lower DSN wins.
                Assert.Equal(new object[] { "1", "3995282.3000", "-9394251.8000", "ATLANTA:3", "ATLANTA:4" }, MetTable.Rows[0].ItemArray);
                Assert.Equal(new object[] { "2", "3874085.8000", "-9309649.0000", "MACON:5", "MACON:6" }, MetTable.Rows[1].ItemArray);
            }
        }

        [Fact]
        public void AssignSkipsStationNotCoveringSimulationPeriod()
        {
            // Without Open, Load does not run, so the lines below set the points, period and gages
            // directly.
            using (frmSWMM fSWMM = new frmSWMM(Map(), "met.wdm"))
            {
                fSWMM.dictPoints.Add("1", NearAtlanta);
                fSWMM.dtBegDate.Value = new DateTime(2016, 1, 1);
                fSWMM.dtEndDate.Value = new DateTime(2019, 12, 31);
                // Atlanta is nearer, but its PREC begins 2016-01-02, after the 2016-01-01 start,
                // and its PEVT ends 2019-12-30, before the 2019-12-31 end. Both are passed over
                // for Macon.
                fSWMM.dictGages.Add("PREC", new SortedDictionary<int, clsStation>() {
                    { 1, Station(Atlanta, new DateTime(2016, 1, 2), new DateTime(2020, 1, 1)) },
                    { 2, Station(Macon, new DateTime(2015, 1, 1), new DateTime(2020, 1, 1)) } });
                fSWMM.dictGages.Add("PEVT", new SortedDictionary<int, clsStation>() {
                    { 3, Station(Atlanta, new DateTime(2015, 1, 1), new DateTime(2019, 12, 30)) },
                    { 4, Station(Macon, new DateTime(2015, 1, 1), new DateTime(2020, 1, 1)) } });

                DataRow dr = fSWMM.AssignStations().Rows[0];

                Assert.Equal("MACON:2", dr["PREC"]);
                Assert.Equal("MACON:4", dr["PEVT"]);
            }
        }

        /// <summary>
        /// The place array is read as station name, latitude and longitude, in that order.
        /// </summary>
        static clsStation Station(string[] place, DateTime begDate, DateTime endDate)
        {
            return new clsStation() { Station = place[0], Latitude = place[1], Longitude = place[2], BegDate = begDate, EndDate = endDate };
        }
    }
}
