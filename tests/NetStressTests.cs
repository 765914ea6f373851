/*
 * Tests for the NetStress client and server windows, run over loopback TCP, plus unit tests of
 * address checks, the Bookkeeper rate, socket-error names and chart scaling. The window tests
 * press Start and then pump this thread's message loop with PumpUntil until labels or the chart
 * show the expected values. TCPServer.Instance, TCPClient's worker thread and the client window
 * handle are static, so each window test waits for its worker thread to end before it returns.
 */
namespace Tests
{
    using System;
    using System.Diagnostics;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;
    using Gigasoft.ProEssentials;
    using NetStress;
    using Xunit;

    public class NetStressTests
    {
        /// <summary>
        /// One mebibyte. It is the size of each block the server test sends, and the unit per reply
        /// that the fake server in the client test counts.
        /// </summary>
        private const int BlockSize = 1048576;

        /// <summary>
        /// Runs the test thread's window messages and timers until bCondition holds, for at most
        /// 20 seconds; returns whether it holds.
        /// </summary>
        private static bool PumpUntil(Func<bool> bCondition)
        {
            Stopwatch sw = Stopwatch.StartNew();
            // The condition is checked before each pass, so a condition that already holds returns
            // at once. Some callers' conditions connect or send on each call, so every pass
            // repeats that work.
            while (false == bCondition() && sw.ElapsedMilliseconds < 20000)
            {
                // DoEvents handles queued window messages and WinForms timer ticks on this thread,
                // so the forms can update while the test waits.
                Application.DoEvents();
                Thread.Sleep(10);
            }
            // The condition is checked once more after the loop, so a timeout still reports the
            // latest state rather than a stale one.
            return bCondition();
        }

        private static double LastPoint(Pego pego)
        {
            // Y is indexed by [subset, point], and Points - 1 is the newest point, so this reads
            // subset 0's latest value.
            return pego.PeData.Y[0, pego.PeData.Points - 1];
        }

        private static TcpListener ListenOnAFreePort()
        {
            // Port 0 lets the operating system pick a free port, and Start binds it so the port
            // can be read back.
            TcpListener oListener = new TcpListener(IPAddress.Loopback, 0);
            oListener.Start();
            return oListener;
        }

        private static int PortOf(TcpListener oListener)
        {
            return ((IPEndPoint)oListener.LocalEndpoint).Port;
        }

        private static Socket ConnectAndExpectAReply(int iPort)
        {
            Socket soClient = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            soClient.Connect(IPAddress.Loopback, iPort);
            // Sends 1000 bytes and then waits until any reply byte is readable. The reply is never
            // read, so a connection handed back by this helper still has data pending.
            soClient.Send(new byte[1000]);
            Assert.True(PumpUntil(() => soClient.Available > 0));
            return soClient;
        }

        [Fact]
        public void ServerCountsWhatAClientSendsAndListensAgainAfterTheClientLeaves()
        {
            // Binds and releases a free port so the form's server can listen on a number known to
            // be free a moment ago.
            TcpListener oFree = ListenOnAFreePort();
            int iPort = PortOf(oFree);
            oFree.Stop();
            frmServer frm = new frmServer();
            frm.Show();
            frm.m_txtIpAddress_LocalHost.Text = "127.0.0.1";
            frm.m_nudTcpPort.Value = iPort;
            frm.m_btnStart.PerformClick();

            Socket soClient = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            // The form may not be listening yet, so refused connects are swallowed and retried
            // until one succeeds or 20 seconds pass.
            Assert.True(PumpUntil(() => { try { soClient.Connect(IPAddress.Loopback, iPort); } catch (SocketException) { } return soClient.Connected; }));
            byte[] abReply = new byte[512];
            string strReply = "";
            Assert.True(PumpUntil(() =>
            {
                // Each pass sends a full block and then blocks on Receive until the server
                // answers. The loop ends once the reply no longer starts with "0$" and the chart's
                // newest point is above zero.
                soClient.Send(new byte[BlockSize]);
                strReply = Encoding.ASCII.GetString(abReply, 0, soClient.Receive(abReply));
                return false == strReply.StartsWith("0$") && 0 < LastPoint(frm.m_pego);
            }));
            Assert.NotEqual("Total bytes received: 0", frm.m_lblTotalBytesReceived.Text);
            Assert.NotEqual("KB/s: 0", frm.m_lblKBytesPerSec.Text);

            // A client that closes its connection, and one whose connection is reset, each leave
            // the server listening for the next one.
            soClient.Shutdown(SocketShutdown.Send);
            // Shutting down the send side ends soClient's stream, so the server reads zero bytes
            // from it.
            Socket soNext = ConnectAndExpectAReply(iPort);
            // Lingering with a zero timeout makes Close reset the connection instead of closing it
            // normally.
            soNext.LingerState = new LingerOption(true, 0);
            soNext.Close();
            Socket soLast = ConnectAndExpectAReply(iPort);

            // So does one reset before the server reads its data, whose reply then fails.
            Socket soReset = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            soReset.Connect(IPAddress.Loopback, iPort);
            soReset.Send(new byte[1000]);
            soReset.LingerState = new LingerOption(true, 0);
            soReset.Close();
            // Ending soLast lets the server finish with it, so the next connect shows that it is
            // still accepting connections.
            soLast.Shutdown(SocketShutdown.Send);
            ConnectAndExpectAReply(iPort);

            frm.Close();
            // Closing the form must stop the server thread. Waiting for that keeps the static
            // server from running into the next test.
            Assert.True(PumpUntil(() => false == TCPServer.Instance.m_tOurTcpServerThread.IsAlive));
        }

        [Fact]
        public void ClientSendsBlocksShowsTheServersRateAndStops()
        {
            TcpListener oServer = ListenOnAFreePort();
            Thread thdServer = new Thread(delegate ()
            {
                // Answers each 1 MiB block, after the two commands of 19 and 21 bytes, with 777 KB/s.
                Socket soAccepted = oServer.AcceptSocket();
                byte[] abBuffer = new byte[BlockSize];
                long nReceived = 0;
                long nAnswered = 0;
                int iCount;
                // Receive returns 0 once the client closes, and that ends the thread.
                while (0 < (iCount = soAccepted.Receive(abBuffer)))
                {
                    nReceived += iCount;
                    // The 40 command bytes are subtracted before counting whole blocks, so exactly
                    // one reply is sent per completed block. For example, nReceived = 40 +
                    // 2*1048576 + 5 gives 2, so two "777$" replies are sent in total. Below 40
                    // bytes the negative quotient truncates to 0, so nothing is sent.
                    for (; nAnswered < (nReceived - 40) / BlockSize; ++nAnswered)
                        soAccepted.Send(Encoding.ASCII.GetBytes("777$"));
                }
            });
            // As a background thread it cannot keep the test process alive if the client never
            // closes.
            thdServer.IsBackground = true;
            thdServer.Start();

            frmClient frm = new frmClient();
            frm.Show();
            frm.m_txtIpAddress_LocalHost.Text = "127.0.0.1";
            frm.m_txtIpAddress_Server.Text = "127.0.0.1";
            frm.m_nudTcpPort.Value = PortOf(oServer);
            frm.m_btnStart.PerformClick();

            // The rate label shows the server's reported rate, not a rate the client measured
            // itself.
            Assert.True(PumpUntil(() => "KB/s: 777" == frm.m_lblKBytesPerSec.Text));
            Assert.StartsWith("Total bytes sent: ", frm.m_lblTotalBytesSent.Text);
            Assert.NotEqual("Total bytes sent: 0", frm.m_lblTotalBytesSent.Text);
            Assert.Equal(777, LastPoint(frm.m_pego));

            // A stopped client ends without the warning that the server has gone away.
            frm.Stop();
            // TCPClient's worker thread is static. The test waits for it to end so the next test
            // starts without it.
            Assert.True(PumpUntil(() => false == TCPClient.m_tOurTcpWorkerThread.IsAlive));
            // The window still exists after Stop, unlike the next test, where the
            // connection-closed message disposes it.
            Assert.False(frm.IsDisposed);
            frm.Close();
            oServer.Stop();
        }

        [Fact]
        public void ClientWindowClosesOnServerConnectionClosedSentFromAnotherThread()
        {
            frmClient frm = new frmClient();
            frm.Show();
            Thread thdWorker = new Thread(delegate ()
            {
                // SendMessage from another thread waits until the window's own thread handles the
                // message. Here that happens inside PumpUntil's DoEvents, so the worker stays
                // blocked until then.
                WIN32.SendMessage(frmClient.ClientFormWindowHandle, WIN32.WM_SERVER_CONNECTION_CLOSED, 0, 0);
            });
            thdWorker.Start();

            Assert.True(PumpUntil(() => frm.IsDisposed));
        }

        [Fact]
        public void InvalidIpAddressesAreRefused()
        {
            Assert.False(TCPServer.Instance.Start("0.0.0.0", 5001));
            Assert.False(TCPServer.Instance.Start("256.1.1.1", 5001));
            Assert.False(TCPClient.Instance.Start("127.0.0.1", "0.1.2.3", 5001));
            Assert.False(TCPClient.Instance.Start("1.2.3", "127.0.0.1", 5001));
            // A trailing letter is rejected, while octets of 255 and 254 are accepted.
            Assert.False(TCPClient.Instance.IsValidIPAddress("10.0.0.01x"));
            Assert.True(TCPClient.Instance.IsValidIPAddress("255.0.0.254"));
        }

        [Fact]
        public void BookkeeperGivesBytesPerSecondFromTheLastInterval()
        {
            Bookkeeper oBookkeeper = new Bookkeeper();
            oBookkeeper.TotalBytesReceived = 9000000;
            oBookkeeper.BytesReceivedSinceLastReset = 5000000;
            oBookkeeper.ElapsedTimeMSec = 99;
            // After 99 ms the rate is still 0.
            Assert.Equal(0, oBookkeeper.BytesPerSec);

            oBookkeeper.ElapsedTimeMSec = 2500;
            // The rate comes from the bytes since the last reset, not the total: 5000000 bytes
            // over 2.5 s is 2000000 per second, where the total would give 3600000.
            Assert.Equal(2000000, oBookkeeper.BytesPerSec);

            // Reset clears only the interval count and keeps the running total.
            oBookkeeper.Reset();
            Assert.Equal(0, oBookkeeper.BytesReceivedSinceLastReset);
            Assert.Equal(9000000, oBookkeeper.TotalBytesReceived);
        }

        [Fact]
        public void SocketErrorsAreNamedAndUnknownCodesGetTheFallbackText()
        {
            string strErrMessage = "";
            // A known code returns 0 and sets the message to the enum member's name.
            Assert.Equal(0, NetStress.Helper.HandleSocketError(SocketError.ConnectionRefused, ref strErrMessage));
            Assert.Equal("ConnectionRefused", strErrMessage);

            // A code that is not a defined SocketError gets the fixed fallback text.
            NetStress.Helper.HandleSocketError((SocketError)12345, ref strErrMessage);
            Assert.Equal("Unknown socket error", strErrMessage);
        }

        [Fact]
        public void ThroughputChartScalesToOneAndAHalfTimesThePeakWithA180FloorAndRefusesADisposedChart()
        {
            Pego pego = new Pego();
            ChannelTimecourse oChart = new ChannelTimecourse(pego, null);
            oChart.CreateSimpleGraph(pego, TypeOfTimecourse.Server);

            // With a peak of 0 the 180 floor applies, giving a maximum of 1.5 × 180 = 270. A peak
            // of 100 is still below the floor and keeps 270, while 400 gives 600.
            Assert.True(oChart.UpdateData(pego, 0));
            Assert.Equal(270, pego.PeGrid.Configure.ManualMaxY, 3);
            oChart.UpdateData(pego, 100);
            Assert.Equal(270, pego.PeGrid.Configure.ManualMaxY, 3);
            oChart.UpdateData(pego, 400);
            Assert.Equal(600, pego.PeGrid.Configure.ManualMaxY, 3);
            // Each update shifts the series one point left, so the earlier 100 now sits just
            // before the newest point.
            Assert.Equal(100, pego.PeData.Y[0, 198]);
            Assert.Equal(400, LastPoint(pego));

            pego.Dispose();
            // Once the chart control is disposed, UpdateData reports failure instead of drawing.
            Assert.False(oChart.UpdateData(pego, 500));
        }
    }
}
