/*
 * Runs the client side of a network throughput test in one window. Pressing Start hands the
 * entered addresses and port to TCPClient.Instance. After that, the client's worker thread reports
 * totals through UpdateClientGUI, which marshals them onto the UI thread for the labels and the
 * chart. The worker can also end the window by sending WM_SERVER_CONNECTION_CLOSED to the handle
 * published in ClientFormWindowHandle. Closing the window stops a worker that is still running.
 */
namespace NetStress
{
    using System;
    using System.Windows.Forms;
    using Gigasoft.ProEssentials;

    /// <summary>
    /// Client window: starts TCPClient towards the entered server, then shows and plots what the
    /// server reports.
    /// </summary>
    public class frmClient : Form
    {
        /// <summary>
        /// The client window's handle, where TCPClient's worker sends WM_SERVER_CONNECTION_CLOSED.
        /// </summary>
        public static IntPtr ClientFormWindowHandle = IntPtr.Zero;

        internal TextBox m_txtIpAddress_LocalHost = new TextBox();
        internal TextBox m_txtIpAddress_Server = new TextBox();
        internal NumericUpDown m_nudTcpPort = new NumericUpDown();
        internal Button m_btnStart = new Button();
        internal Button m_btnStop = new Button();
        internal Label m_lblTotalBytesSent = new Label();
        internal Label m_lblKBytesPerSec = new Label();
        internal Pego m_pego = new Pego();
        private ChannelTimecourse m_oChannelTimecourse;

        public frmClient()
        {
            Text = "NetStress Client";
            m_nudTcpPort.Maximum = 65535;
            m_nudTcpPort.Value = 5001;
            m_btnStart.Text = "Start";
            m_btnStart.Click += new EventHandler(m_btnStart_Click);
            m_btnStop.Text = "Stop";
            m_btnStop.Enabled = false;
            m_btnStop.Click += new EventHandler(m_btnStop_Click);
            m_lblTotalBytesSent.Text = "Total bytes sent: 0";
            m_lblKBytesPerSec.Text = "KB/s: 0";
            Program.LayOut(this, m_pego,
                new Label { Text = "Local IP address:" }, m_txtIpAddress_LocalHost,
                new Label { Text = "Server IP address:" }, m_txtIpAddress_Server,
                new Label { Text = "TCP port:" }, m_nudTcpPort, m_btnStart, m_btnStop,
                m_lblTotalBytesSent, m_lblKBytesPerSec);

            TCPClient.Init(this);
            // Reading Handle creates the window handle now, before the form is shown, so the
            // published handle is valid for WIN32.SendMessage. That method finds the form through
            // Control.FromHandle and does nothing for a handle it cannot find.
            ClientFormWindowHandle = Handle;

            m_oChannelTimecourse = new ChannelTimecourse(m_pego, this);
            m_oChannelTimecourse.CreateSimpleGraph(m_pego, TypeOfTimecourse.Client);
        }

        private void m_btnStart_Click(object sender, EventArgs e)
        {
            // On false the buttons stay as they were, so the user can correct the addresses and
            // press Start again.
            if (false == TCPClient.Instance.Start(m_txtIpAddress_LocalHost.Text, m_txtIpAddress_Server.Text, (int)m_nudTcpPort.Value))
            {
                MessageBox.Show("Invalid local or server IP address", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            // Start stays disabled for the rest of the window's life, because Stop re-enables
            // nothing.
            m_btnStart.Enabled = false;
            m_btnStop.Enabled = true;
        }

        private void m_btnStop_Click(object sender, EventArgs e)
        {
            Stop();
        }

        /// <summary>
        /// Ends the running test. The server keeps serving this connection, so the window starts
        /// no second test.
        /// </summary>
        public void Stop()
        {
            TCPClient.Instance.Stop();
            m_btnStop.Enabled = false;
        }

        /// <summary>
        /// Shows the totals and plots the server's KB/s; called from the client's worker thread.
        /// </summary>
        public void UpdateClientGUI(long nTotalBytesSent, int iKBytesPerSec)
        {
            // BeginInvoke queues the update on the UI thread and returns at once, so the worker
            // never waits on the GUI. The values are captured per call, so each queued update
            // shows its own reading.
            BeginInvoke(new MethodInvoker(delegate
            {
                m_lblTotalBytesSent.Text = "Total bytes sent: " + nTotalBytesSent;
                m_lblKBytesPerSec.Text = "KB/s: " + iKBytesPerSec;
                m_oChannelTimecourse.UpdateData(m_pego, iKBytesPerSec);
            }));
        }

        protected override void WndProc(ref Message m)
        {
            if (WIN32.WM_SERVER_CONNECTION_CLOSED == m.Msg)
            {
                // WIN32.SendMessage runs this on the UI thread while the sending worker waits.
                // Close then goes through OnFormClosing below.
                Close();
                return;
            }
            base.WndProc(ref m);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Stop runs only while the worker thread exists and is alive. Closing before any
            // Start, or after the worker has ended, skips it.
            if (null != TCPClient.m_tOurTcpWorkerThread && TCPClient.m_tOurTcpWorkerThread.IsAlive)
                Stop();
            base.OnFormClosing(e);
        }
    }
}
