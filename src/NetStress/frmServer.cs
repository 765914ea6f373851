/*
 * Runs the server side of the throughput test in one window. Pressing Start hands the local
 * address and port to TCPServer.Instance. Its worker thread then switches two UI timers through
 * BeginInvoke. The first is a one-second timer that turns the Bookkeeper's counts into the
 * readings and a chart point. The second is a relaunch timer that restarts the server with the
 * address and port TCPServer kept. The Bookkeeper is shared with the worker, and this form reads
 * and resets it only under its lock. Closing the window stops both timers before ending the server
 * thread.
 */
namespace NetStress
{
    using System;
    using System.Diagnostics;
    using System.Windows.Forms;
    using Gigasoft.ProEssentials;

    /// <summary>
    /// Server window: starts TCPServer on the entered local address and port, then shows and plots
    /// what it receives.
    /// </summary>
    public class frmServer : Form
    {
        internal TextBox m_txtIpAddress_LocalHost = new TextBox();
        internal NumericUpDown m_nudTcpPort = new NumericUpDown();
        internal Button m_btnStart = new Button();
        internal Label m_lblTotalBytesReceived = new Label();
        internal Label m_lblKBytesPerSec = new Label();
        internal Pego m_pego = new Pego();
        private ChannelTimecourse m_oChannelTimecourse;
        /// <summary>
        /// Both are Windows Forms timers, so their ticks run on the UI thread, the same thread that
        /// runs the BeginInvoke bodies that switch them.
        /// </summary>
        private Timer m_tmrUpdateServerGUI = new Timer();
        private Timer m_tmrRelaunchServer = new Timer();
        /// <summary>
        /// Measures the time since the last reading, so the elapsed time added to the Bookkeeper is
        /// the measured interval. That interval can run past the nominal 1000 ms when ticks are
        /// late.
        /// </summary>
        private Stopwatch m_swSinceLastUpdate = new Stopwatch();

        public frmServer()
        {
            Text = "NetStress Server";
            m_nudTcpPort.Maximum = 65535;
            m_nudTcpPort.Value = 5001;
            m_btnStart.Text = "Start";
            m_btnStart.Click += new EventHandler(m_btnStart_Click);
            m_lblTotalBytesReceived.Text = "Total bytes received: 0";
            m_lblKBytesPerSec.Text = "KB/s: 0";
            Program.LayOut(this, m_pego,
                new Label { Text = "Local IP address:" }, m_txtIpAddress_LocalHost,
                new Label { Text = "TCP port:" }, m_nudTcpPort, m_btnStart,
                m_lblTotalBytesReceived, m_lblKBytesPerSec);

            m_tmrUpdateServerGUI.Interval = 1000;
            m_tmrUpdateServerGUI.Tick += new EventHandler(m_tmrUpdateServerGUI_Tick);
            m_tmrRelaunchServer.Interval = 1000;
            m_tmrRelaunchServer.Tick += new EventHandler(m_tmrRelaunchServer_Tick);

            // The server locks on the Bookkeeper, so it has to exist before Start.
            TCPServer.m_oBookkeeper = new Bookkeeper();
            TCPServer.Init(this);

            m_oChannelTimecourse = new ChannelTimecourse(m_pego, this);
            m_oChannelTimecourse.CreateSimpleGraph(m_pego, TypeOfTimecourse.Server);
        }

        private void m_btnStart_Click(object sender, EventArgs e)
        {
            if (false == TCPServer.Instance.Start(m_txtIpAddress_LocalHost.Text, (int)m_nudTcpPort.Value))
            {
                MessageBox.Show("Invalid local IP address: " + m_txtIpAddress_LocalHost.Text, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            m_btnStart.Enabled = false;
        }

        /// <summary>
        /// Starts or stops the timer that updates the readings and the chart; called from the
        /// server's worker thread.
        /// </summary>
        public void EnableUpdateServerGUITimer(bool bEnable)
        {
            BeginInvoke(new MethodInvoker(delegate
            {
                // Restarting here makes the first tick after enabling measure from the moment of
                // enabling, not from an older interval.
                m_swSinceLastUpdate.Restart();
                m_tmrUpdateServerGUI.Enabled = bEnable;
            }));
        }

        /// <summary>
        /// Starts or stops the timer that starts the server again after the client's connection
        /// was reset or closed, or an accept or reply failed; called from the server's worker thread.
        /// </summary>
        public void RelaunchServerTimer(bool bEnable)
        {
            BeginInvoke(new MethodInvoker(delegate
            {
                m_tmrRelaunchServer.Enabled = bEnable;
            }));
        }

        private void m_tmrUpdateServerGUI_Tick(object sender, EventArgs e)
        {
            Bookkeeper oBookkeeper = TCPServer.m_oBookkeeper;
            lock (oBookkeeper)
            {
                // The measured milliseconds are added before BytesPerSec is read, and the
                // stopwatch restarts at once, so no interval is counted twice.
                oBookkeeper.ElapsedTimeMSec += (int)m_swSinceLastUpdate.ElapsedMilliseconds;
                m_swSinceLastUpdate.Restart();
                // Integer division into KB: a BytesPerSec of 2,621,440 gives 2560, and anything
                // under 1024 gives 0.
                TCPServer.m_iKBytesPerSec = oBookkeeper.BytesPerSec / 1024;
                m_lblTotalBytesReceived.Text = "Total bytes received: " + oBookkeeper.TotalBytesReceived;
                // Resetting inside the same lock as the reads means counts added by a worker
                // holding that lock land wholly before or wholly after this reading.
                oBookkeeper.Reset();
            }
            // The label and the chart use the value written inside the lock, so the lock is not
            // held while the chart redraws.
            m_lblKBytesPerSec.Text = "KB/s: " + TCPServer.m_iKBytesPerSec;
            m_oChannelTimecourse.UpdateData(m_pego, TCPServer.m_iKBytesPerSec);
        }

        private void m_tmrRelaunchServer_Tick(object sender, EventArgs e)
        {
            // The timer is disabled first, so each enabling leads to exactly one relaunch attempt.
            m_tmrRelaunchServer.Enabled = false;
            TCPServer.Instance.Start(TCPServer.m_strIpAddress_LocalHost, TCPServer.m_iTcpPort);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // The timers stop before the server thread is ended, so no tick runs against a server
            // being taken down.
            m_tmrUpdateServerGUI.Enabled = false;
            m_tmrRelaunchServer.Enabled = false;
            if (null != TCPServer.Instance.m_tOurTcpServerThread)
                TCPServer.Instance.m_tOurTcpServerThread.Abort();
            base.OnFormClosed(e);
        }
    }
}
