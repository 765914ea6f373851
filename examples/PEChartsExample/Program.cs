/*
 * Builds one window with an access-point list and three charts, and wires each chart to its data.
 * Each AddBssid call puts a row in the list and a BssidInfo in m_aoBssidInfos at the same index,
 * so the live chart's one-second timer and the scatter chart's labels both read rows and infos by
 * position. The history chart is set up first and then filled after LogReader has loaded the log
 * named by the first argument. Its tracking follows left-button drags over it.
 */
namespace PEChartsExample
{
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Windows.Forms;
    using Gigasoft.ProEssentials;
    using GridCtrl;
    using KNOCKS.WinControls.Misc;
    using PECharts.NetSurveyor;
    using VellaTra.BrineTec.BssidInfo;

    /// <summary>
    /// Hosts the three charts: the live channel time course fed by a timer from the checked rows,
    /// the history of the scan log named on the command line with its tracker line, and the
    /// date-time scatter chart labelled from the rows.
    /// </summary>
    public class frmExample : Form
    {
        private GlacialList m_glBssids = new GlacialList();
        private ArrayList m_aoBssidInfos = new ArrayList();
        private Pego m_pegoLive = new Pego();
        private Pego m_pegoHistory = new Pego();
        private Pesgo m_pesgo = new Pesgo();
        private Line m_lineHistoryTracker = new Line();
        private Timer m_tmrScan = new Timer();
        private Timecourse_017 m_oLive;
        private Timecourse_017 m_oHistory;

        [STAThread]
        static void Main(string[] args)
        {
            // The log file name is required: with no argument, args[0] throws
            // IndexOutOfRangeException before any window opens.
            Application.Run(new frmExample(args[0]));
        }

        public frmExample(string strLogFileName)
        {
            Text = "PECharts example";
            ClientSize = new Size(900, 760);
            m_glBssids.Bounds = new Rectangle(10, 10, 250, 740);
            m_glBssids.Columns.Add("SSID", 100);
            m_glBssids.Columns.Add("Channel", 60);
            m_glBssids.Columns.Add("Quality", 60);
            // Rows and infos are added in pairs, so row i of m_glBssids matches m_aoBssidInfos[i].
            // Cafe starts unchecked, so three of the four rows start checked.
            AddBssid("HomeNet", 1, 70, true);
            AddBssid("Office", 6, 55, true);
            AddBssid("Cafe", 6, 40, false);
            AddBssid("Guest", 11, 80, true);
            m_pegoLive.Bounds = new Rectangle(270, 10, 620, 240);
            m_pegoHistory.Bounds = new Rectangle(270, 260, 620, 240);
            m_pesgo.Bounds = new Rectangle(270, 510, 620, 240);
            Controls.AddRange(new Control[] { m_glBssids, m_pegoLive, m_pegoHistory, m_pesgo });

            m_oLive = new Timecourse_017(m_pegoLive, this, "Live channels", "");
            m_oLive.InitExample1();
            m_tmrScan.Interval = 1000;
            // m_tmrScan is a Windows Forms timer, so UpdateChart runs on the UI thread once a
            // second. It gets the list and its infos as they stand at that tick, including check
            // boxes changed since the last one.
            m_tmrScan.Tick += delegate { m_oLive.UpdateChart(m_glBssids, m_aoBssidInfos); };
            m_tmrScan.Start();

            m_lineHistoryTracker.BackColor = Color.Red;
            // As a child of the history chart, the tracker line is positioned in that chart's
            // client pixels and drawn over it.
            m_pegoHistory.Controls.Add(m_lineHistoryTracker);
            m_oHistory = new Timecourse_017(m_pegoHistory, this, "Recorded scans: " + strLogFileName, "");
            m_oHistory.InitExample2(m_lineHistoryTracker);
            // Loading replaces PEChartGlobals.ListOfCurrentScans and the time stamps, and it comes
            // before the blit, so by the time BlitEntireTimecourse runs the globals hold this
            // log's scans.
            LogReader.ReadLog(strLogFileName);
            m_oHistory.BlitEntireTimecourse();
            m_oHistory.ShowLineHistoryTracker = true;
            m_oHistory.IsVisible = true;
            m_oHistory.UpdateHistoryTracking(false, 1);
            m_pegoHistory.MouseMove += delegate(object sender, MouseEventArgs e)
            {
                // Tracking is updated only while the left button is held during the move.
                if (MouseButtons.Left == e.Button)
                    m_oHistory.UpdateHistoryTracking(true, -1);
            };

            BasicTimecourse118 oScatter = new BasicTimecourse118(m_pesgo, this, "Access point quality", "");
            // One subset per access point, which is four with the rows added above.
            oScatter.NSubsets = m_aoBssidInfos.Count;
            oScatter.NDataPoints = 100;
            oScatter.CreateChart(DateTime.Now.ToOADate());
            ArrayList astrSsids = new ArrayList();
            ArrayList aboolIsChecked = new ArrayList();
            ArrayList aboolIsSelected = new ArrayList();
            // The three lists are filled in row order, so index i in each of them describes row i.
            foreach (ListViewItem oItem in m_glBssids.Items)
            {
                astrSsids.Add(oItem.Text);
                aboolIsChecked.Add(oItem.Checked);
                aboolIsSelected.Add(oItem.Selected);
            }
            oScatter.UpdateLabels(m_pesgo, astrSsids, aboolIsChecked, aboolIsSelected);
        }

        private void AddBssid(string strSsid, int iChannel, int iRssi, bool bChecked)
        {
            ListViewItem oItem = new ListViewItem(new string[] { strSsid, iChannel.ToString(), iRssi.ToString() });
            oItem.Checked = bChecked;
            m_glBssids.Items.Add(oItem);
            m_aoBssidInfos.Add(new BssidInfo { Channel = iChannel, Rssi = iRssi });
        }
    }
}
