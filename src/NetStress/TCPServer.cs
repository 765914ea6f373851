/*
 * Receives and counts the bytes of a TCP throughput test, one client per listening run. A
 * TCPServer singleton checks the local address, stores it and the port in static fields, and
 * starts a thread running StartListen. That thread binds the listening socket once, accepts a
 * single client and loops on receives of up to 2 MiB. Receives of exactly 19 or 21 bytes are taken
 * as markers and clear the byte total. Other receives are added to the shared Bookkeeper under a
 * lock and answered with m_iKBytesPerSec followed by '$'. When the client disconnects or resets,
 * the loop ends and the thread calls the form's RelaunchServerTimer.
 */
namespace NetStress
{
    using System;
    using System.Text;
    using System.Threading;
    using System.Net;
    using System.Net.NetworkInformation;
    using System.Net.Sockets;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;

    public sealed class TCPServer
    {
        /// <summary>
        /// StartListen reads these static settings on its own thread. m_oBookkeeper and m_frmServer
        /// must be assigned before a client connects: StartListen uses both without null checks,
        /// and a lock on a null reference throws ArgumentNullException.
        /// </summary>
        public static string m_strIpAddress_LocalHost = "";
        public static int m_iTcpPort = 0;
        public Thread m_tOurTcpServerThread;
        public static Bookkeeper m_oBookkeeper = null;
        public static frmServer m_frmServer = null;

        private static volatile TCPServer _Instance;
        private static object syncRoot = new object();
        /// <summary>
        /// Created and bound only on the first StartListen call, then kept. Later calls reuse it
        /// and only call Listen again, so an address or port changed after the first bind is not
        /// applied.
        /// </summary>
        private Socket m_soTcp;

        /// <summary>
        /// Sent to the client after each counted receive. StartListen only reads it, so the client
        /// sees whatever value was last stored here.
        /// </summary>
        public static int m_iKBytesPerSec = 0;

        public static TCPServer Instance
        {
            get
            {
                if (_Instance == null)
                {
                    lock (syncRoot)
                    {
                        // This "double-check" is necessary to ensure thread safety.
                        if (_Instance == null)
                        {
                            _Instance = new TCPServer();
                        }
                    }
                }
                return _Instance;
            }
        }

        // Private constructor to prevent instance creation elsewhere.
        private TCPServer() {}

        public static void Init(frmServer frm)
        {
            m_frmServer = frm;
        }

        /// <summary>
        /// Same dotted-IPv4 rule as the client's copy: first octet 1 to 255, the other three 0 to
        /// 255, no leading zeros.
        /// </summary>
        public bool IsValidIPAddress(string ipAddr)
        {
            string patternIP = @"^([1-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])(\.([0-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])){3}$";
            Regex reIP = new Regex(patternIP, RegexOptions.ExplicitCapture | RegexOptions.Singleline);
            return reIP.IsMatch(ipAddr);
        }

        /// <summary>
        /// True means the address passed and the thread was started. Bind and listen errors show up
        /// later as a message box from StartListen, not through this return value.
        /// </summary>
        public bool Start(string strIpAddress_LocalHost, int iTcpPort)
        {
            if (strIpAddress_LocalHost.Equals("0.0.0.0") || false == IsValidIPAddress(strIpAddress_LocalHost))
                return false;

            m_strIpAddress_LocalHost = strIpAddress_LocalHost;
            m_iTcpPort = iTcpPort;
            try
            {
                m_tOurTcpServerThread = new Thread(new ThreadStart(StartListen));
                m_tOurTcpServerThread.Start();
            }
            catch (Exception) 
            {
                m_tOurTcpServerThread.Abort();
            }
            return true;
        }

        public void StartListen()
        {
            System.Threading.Thread.CurrentThread.Name = "TCPServerProc";
            Socket soAccepted = null;
            try
            {
                IPAddress addr;
                IPEndPoint localIpEndPoint;
                try
                {
                    if (m_soTcp == null)
                    {
                        m_soTcp = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                        addr = IPAddress.Parse(m_strIpAddress_LocalHost);
                        localIpEndPoint = new IPEndPoint(addr, m_iTcpPort);
                        m_soTcp.Bind(localIpEndPoint);
                    }
                    // A backlog of five lets pending connections queue, but each call of this
                    // method accepts only one.
                    m_soTcp.Listen(5);
                }
                catch (Exception oException)
                {
                    MessageBox.Show("Local IP Endpoint not found: " + oException.ToString(), "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }

                // Blocks this thread until a client connects; from then on the thread serves only
                // that client until it leaves.
                soAccepted = m_soTcp.Accept();
                if (false == soAccepted.Connected)
                {
                    MessageBox.Show("Failed to connect to client...", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }

                // Clearing the total at connect keeps the previous client's bytes out of the new
                // client's count.
                m_frmServer.EnableUpdateServerGUITimer(true);
                lock (m_oBookkeeper)
                {
                    m_oBookkeeper.TotalBytesReceived = 0;
                }

                // A fresh buffer is allocated on every pass. One receive can return up to
                // 2,097,152 bytes, twice the client's block, so it may hold parts of two blocks.
                const int RX_BUFFER = 2097152;
                while (true)
                {
                    byte[] rxBuffer = new byte[RX_BUFFER];
                    int iReceivedByteCount = 0;                    
                    try
                    {
                        iReceivedByteCount = soAccepted.Receive(rxBuffer, rxBuffer.Length, SocketFlags.None);
                        // A receive of 0 bytes means the client closed the connection; that ends
                        // the loop as a reset does.
                        if (0 == iReceivedByteCount)
                        {
                            m_frmServer.RelaunchServerTimer(true);
                            return;
                        }
                    }
                    catch (SocketException oSocketException)
                    {
                        // Only a reset or closed connection ends the loop, and it asks the form to
                        // relaunch. Other socket errors leave the count at 0 and go on.
                        if (SocketError.ConnectionReset == oSocketException.SocketErrorCode)
                        {
                            m_frmServer.RelaunchServerTimer(true);
                            return;
                        }
                    }

                    // A marker is recognised by receive size alone, and the text comparison
                    // ignores case. Any receive of exactly 21 or 19 bytes skips counting and the
                    // reply, whether or not its text matches. A marker that arrives merged with
                    // data is counted as data. Both markers clear TotalBytesReceived but leave
                    // BytesReceivedSinceLastReset.
                    if (21 == iReceivedByteCount)
                    {
                        string strCommand = Encoding.ASCII.GetString(rxBuffer, 0, iReceivedByteCount);
                        if ("Start_Throughput_Test".Equals(strCommand, StringComparison.OrdinalIgnoreCase))
                        {
                            lock (m_oBookkeeper)
                            {
                                m_oBookkeeper.TotalBytesReceived = 0;
                            }
                        }
                        continue;
                    }
                    else if (19 == iReceivedByteCount)
                    {
                        string strCommand = Encoding.ASCII.GetString(rxBuffer, 0, iReceivedByteCount);
                        if ("End_Throughput_Test".Equals(strCommand, StringComparison.OrdinalIgnoreCase))
                        {
                            lock (m_oBookkeeper)
                            {
                                m_oBookkeeper.TotalBytesReceived = 0;
                            }
                        }
                        continue;
                    }
                    else
                    {
                        // Example: a receive of 65,536 bytes raises both counters by 65,536. A
                        // count of 0 left by a non-reset socket error adds nothing but still gets
                        // a reply.
                        lock (m_oBookkeeper)
                        {
                            m_oBookkeeper.TotalBytesReceived += iReceivedByteCount;
                            m_oBookkeeper.BytesReceivedSinceLastReset += iReceivedByteCount;
                        }
                    }

                    // The reply is the value as decimal ASCII followed by '$'; for example, 2048
                    // becomes the 5 bytes "2048$", which the client's loop splits at '$'.
                    string strBuff = m_iKBytesPerSec.ToString();
                    strBuff += "$";
                    byte[] txBuffer = System.Text.Encoding.ASCII.GetBytes(strBuff.ToCharArray());
                    soAccepted.Send(txBuffer, txBuffer.Length, SocketFlags.None);
                }
            }
            catch (SocketException)
            {
                // A failed accept or reply ends this client's run as a reset does.
                m_frmServer.RelaunchServerTimer(true);
            }
            finally
            {
                if (null != soAccepted)
                    soAccepted.Close();
            }
        }
    }

    /// <summary>
    /// Holds the server's byte counters and derives a rate from them. It has no locking of its own;
    /// StartListen changes the counters inside a lock on the instance.
    /// </summary>
    public class Bookkeeper
    {
        private Int64 m_iTotalBytesReceived;
        private double m_dBytesPerSec;
        private int m_iElapsedTimeMSec;
        private Int64 m_iBytesReceivedSinceLastReset;

        /// <summary>
        /// m_iBytesReceivedSinceLastReset is not set here and starts at the default 0.
        /// </summary>
        public Bookkeeper()
        {
            m_iTotalBytesReceived = 0;
            m_dBytesPerSec = 0;
            m_iElapsedTimeMSec = 0;
        }

        /// <summary>
        /// Clears the rate inputs and the cached rate but leaves TotalBytesReceived, so the running
        /// total survives the start of a new measuring window.
        /// </summary>
        public void Reset()
        {
            m_iBytesReceivedSinceLastReset = 0;
            m_iElapsedTimeMSec = 0;
            m_dBytesPerSec = 0;
        }

        public Int64 BytesReceivedSinceLastReset
        {
            get
            {
                return m_iBytesReceivedSinceLastReset;
            }
            set
            {
                m_iBytesReceivedSinceLastReset = value;
            }
        }

        public Int64 TotalBytesReceived
        {
            get
            {
                return m_iTotalBytesReceived;
            }
            set
            {
                m_iTotalBytesReceived = value;
            }
        }

        /// <summary>
        /// Set from outside. BytesPerSec treats it as the length, in milliseconds, of the window
        /// counted by BytesReceivedSinceLastReset.
        /// </summary>
        public int ElapsedTimeMSec
        {
            get
            {
                return m_iElapsedTimeMSec;
            }
            set
            {
                m_iElapsedTimeMSec = value;
            }
        }

        /// <summary>
        /// Returns 0 until at least 100 ms have been recorded, which also rules out dividing by
        /// zero. Otherwise it divides bytes since the last reset by elapsed seconds and truncates
        /// to int: 5,000,000 bytes over 2,500 ms gives 5,000,000 / 2.5 = 2,000,000. The getter also
        /// stores the result in m_dBytesPerSec.
        /// </summary>
        public int BytesPerSec
        {
            get
            {
                if (m_iElapsedTimeMSec < 100)
                    return 0;
                m_dBytesPerSec = (m_iBytesReceivedSinceLastReset / ((double)m_iElapsedTimeMSec / 1000d));
                return (int)m_dBytesPerSec;                
            }
        }
    }
}
