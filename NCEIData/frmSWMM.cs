using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;

using DotSpatial.Controls;
using NCEIData;

namespace WeaUtil
{
    /// <summary>
    /// Main window: reads the WDM file when it opens, then assigns met stations to the selected
    /// points for the period on the date pickers.
    /// </summary>
    public partial class frmSWMM : Form
    {
        public Dictionary<string, SortedDictionary<int, clsStation>> dictGages = new Dictionary<string, SortedDictionary<int, clsStation>>();
        public Dictionary<string, CPoint> dictPoints = new Dictionary<string, CPoint>();

        protected IMap appMap;
        protected string WDMFile;

        public frmSWMM(IMap _map, string _wdmFile)
        {
            InitializeComponent();
            appMap = _map;
            WDMFile = _wdmFile;
        }

        private void frmSWMM_Load(object sender, EventArgs e)
        {
            if (!ReadWDMFile())
                WriteStatus("Cannot read datasets of " + Path.GetFileName(WDMFile) + ", or they share less than a year!");
        }

        /// <summary>
        /// read the stations of the WDM file and set the date pickers to their period
        /// </summary>
        /// <returns></returns>
        public virtual bool ReadWDMFile()
        {
            clsSWMM cSWMM = new clsSWMM(this, appMap, WDMFile);
            return cSWMM.GetWDMAttributes();
        }

        private void btnAssign_Click(object sender, EventArgs e)
        {
            dgvMet.DataSource = AssignStations();
        }

        /// <summary>
        /// assign the nearest stations to the selected points and return the met table
        /// </summary>
        /// <returns></returns>
        public virtual DataTable AssignStations()
        {
            clsSWMM cSWMM = new clsSWMM(this, appMap, WDMFile);
            if (cSWMM.GetSubbasinCentroid())
                cSWMM.AssignMetVariableByBasin();
            return cSWMM.WeatherTable();
        }

        public void WriteStatus(string msg)
        {
            statuslbl.Text = msg;
            statusStrip.Refresh();
        }
    }
}
