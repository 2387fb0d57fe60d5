// Stand-in for the atcWDM library, whose WDM access needs a Windows DLL: it reads a plain text
// file that stands for a WDM file. The first line holds the tab-separated attribute names (ID,
// Scenario, Location, Constituent, Latitude, Longitude, Time Unit); each further line is one
// dataset: those values, then its dates as yyyy-MM-dd HH:mm, one a field. ID is a whole number.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using atcData;

namespace atcWDM
{
    public class atcDataSourceWDM
    {
        public List<atcTimeseries> DataSets = new List<atcTimeseries>();

        /// <summary>
        /// reads the datasets of a file; false for a file that cannot be read
        /// </summary>
        public bool Open(string fileName, atcDataAttributes attributes)
        {
            try
            {
                string[] lines = File.ReadAllLines(fileName);
                string[] names = lines[0].Split('\t');
                for (int i = 1; i < lines.Length; i++)
                {
                    if (lines[i].Trim().Length == 0)
                        continue;
                    string[] fields = lines[i].Split('\t');
                    atcTimeseries ts = new atcTimeseries();
                    for (int j = 0; j < names.Length; j++)
                    {
                        if (names[j] == "ID")
                            ts.Attributes.SetValue(names[j], int.Parse(fields[j], CultureInfo.InvariantCulture));
                        else
                            ts.Attributes.SetValue(names[j], fields[j]);
                    }
                    ts.Dates = new atcTimeseries();
                    ts.Dates.Values = new double[fields.Length - names.Length];
                    for (int j = names.Length; j < fields.Length; j++)
                        ts.Dates.Values[j - names.Length] = DateTime.ParseExact(fields[j], "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture).ToOADate();
                    DataSets.Add(ts);
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        public void Clear()
        {
            DataSets.Clear();
        }
    }
}
