using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using EFDCWriteWea;
using Xunit;
using static Tests.WDMTestFile;

namespace Tests
{
    public class EFDCTests
    {
        // Opens the form for the variables that the file holds, so that no variable lacks a station.
        static frmEFDC OpenForm(string wdmFile, params NCEIData.CPoint[] points)
        {
            frmEFDC fEFDC = new frmEFDC(Map(), wdmFile);
            fEFDC.EFDCVars = new List<string>() { "ATEM", "PREC" };
            return Open(fEFDC, points);
        }

        [Fact]
        public void OpenKeepsHourlyEFDCVarsAndSetsPickersToSharedPeriod()
        {
            string wdmFile = Write(
                Dataset(1, Atlanta, "PREC", "Hour", "2015-01-01 00:00", "2021-12-31 23:00"),
                Dataset(2, Atlanta, "ATEM", "Hour", "2016-03-01 00:00", "2020-06-30 23:00"),
                Dataset(3, Macon, "ATEM", "Day", "2014-01-01 00:00", "2022-12-31 23:00"),
                Dataset(4, Macon, "WIND", "Hour", "2015-01-01 00:00", "2021-06-30 23:00"));

            using (frmEFDC fEFDC = OpenForm(wdmFile))
            {
                Assert.Equal(new[] { "ATEM", "PREC" }, fEFDC.dictGages.Keys.OrderBy(k => k));
                Assert.Equal(new[] { 1 }, fEFDC.dictGages["PREC"].Keys);
                Assert.Equal(new[] { 2 }, fEFDC.dictGages["ATEM"].Keys);
                // WDMMinDate() and WDMMaxDate(): the latest begin and the earliest end read,
                // which here is neither the first nor the last
                Assert.Equal(new DateTime(2016, 3, 1), fEFDC.dtBegDate.Value);
                Assert.Equal(new DateTime(2020, 6, 30, 23, 0, 0), fEFDC.dtEndDate.Value);
            }
        }

        [Fact]
        public void AssignGivesEachPointTheNearestCoveringStationOfEachVariable()
        {
            string wdmFile = Write(
                Dataset(1, Atlanta, "PREC", "Hour", "2016-01-01 00:00", "2020-12-31 23:00"),
                Dataset(2, Macon, "PREC", "Hour", "2015-01-01 00:00", "2020-12-31 23:00"),
                Dataset(5, Atlanta, "ATEM", "Hour", "2015-01-01 00:00", "2020-12-31 23:00"),
                Dataset(3, Atlanta, "ATEM", "Hour", "2015-01-01 00:00", "2020-12-31 23:00"),
                Dataset(4, Macon, "ATEM", "Hour", "2015-01-01 00:00", "2020-12-31 23:00"));

            using (frmEFDC fEFDC = OpenForm(wdmFile, NearAtlanta, NearMacon))
            {
                // The user picks a simulation period that starts before station 1 begins.
                fEFDC.dtBegDate.Value = new DateTime(2015, 6, 1);
                fEFDC.dtEndDate.Value = new DateTime(2020, 6, 1);
                DataTable MetTable = fEFDC.AssignStations();

                Assert.Equal(2, MetTable.Rows.Count);
                // Stations 3 and 5 stand at one place: the lower DSN wins.
                Assert.Equal(new object[] { "1", "3995282.3000", "-9394251.8000", "ATLANTA:3", "MACON:2" }, MetTable.Rows[0].ItemArray);
                Assert.Equal(new object[] { "2", "3874085.8000", "-9309649.0000", "MACON:4", "MACON:2" }, MetTable.Rows[1].ItemArray);
            }
        }
    }
}
