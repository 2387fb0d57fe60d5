// Stand-in for the atcData library, which no registry here serves: only the members that
// clsSWMM and clsEFDC call. A dataset holds its attributes and its dates, not its values.
using System.Collections.Generic;

namespace atcData
{
    public class atcDataAttributes
    {
        private Dictionary<string, object> dictValues = new Dictionary<string, object>();

        public void SetValue(string name, object value)
        {
            dictValues[name] = value;
        }

        public object GetValue(string name)
        {
            return GetValue(name, null);
        }

        public object GetValue(string name, object defaultValue)
        {
            object value;
            return dictValues.TryGetValue(name, out value) ? value : defaultValue;
        }
    }

    public class atcTimeseries
    {
        public atcDataAttributes Attributes = new atcDataAttributes();

        /// <summary>
        /// For a dataset, the series of its dates; for that series, the dates as OLE Automation values.
        /// </summary>
        public atcTimeseries Dates;
        public double[] Values;

        public int numValues
        {
            get { return Dates == null ? 0 : Dates.Values.Length; }
        }

        /// <summary>
        /// frees the dates; the attributes stay
        /// </summary>
        public void Clear()
        {
            Dates = null;
        }
    }
}
