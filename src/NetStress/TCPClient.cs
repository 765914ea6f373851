/*
 * Drives the sending side of a TCP throughput test. A TCPClient singleton checks the local and
 * server addresses, keeps them in static fields and starts a worker thread. That thread runs
 * ThreadProcWrapper_TCPClientProc, which binds to the local address, connects, sends an end marker
 * and then a start marker, and then streams 1 MiB blocks of zeros. After each block it reads the
 * server's reply, takes the text before '$' as iKBytesPerSec, and after every second block hands
 * the totals to the form through TCPClient.UpdateGUI. Stop sets the wrapper's abort flag, waits
 * one second and aborts the worker; on leaving the loop the worker sends the end marker again
 * before closing.
 */
namespace NetStress
{
    using System;
    using System.Text;
    using System.Threading;
    using System.Net;
    using System.Net.NetworkInformation;
    using System.Net.Sockets;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.Text.RegularExpressions;
    
    public sealed class TCPClient
    {
        private static volatile TCPClient _Instance;
        private static object syncRoot = new object();

        /// <summary>
        /// This static state is shared by the singleton and the worker. ThreadProc reads the local
        /// address from here and the wrapper's Abort reads m_tOurTcpWorkerThread, so a second Start
        /// overwrites what a running worker and Stop rely on.
        /// </summary>
        public static string m_strIpAddress_LocalHost = "";
        public static string m_strIpAddress_Server = "";
        public static int m_iTcpPort = 0;
        public static Thread m_tOurTcpWorkerThread = null;
        public static ThreadProcWrapper_TCPClientProc m_thdStart = null;
        private static frmClient m_frmClient = null;

        public static TCPClient Instance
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
                            _Instance = new TCPClient();
                        }
                    }
                }
                return _Instance;
            }
        }

        // Private constructor to prevent instance creation elsewhere.
        private TCPClient() { }

        /// <summary>
        /// Must run before a worker starts, because UpdateGUI dereferences m_frmClient with no null
        /// check.
        /// </summary>
        public static void Init(frmClient frm)
        {
            m_frmClient = frm;
        }
        
        public bool IsValidIPAddress(string ipAddr)
        {
            string patternIP = @"^([1-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])(\.([0-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])){3}$";
            Regex reIP = new Regex(patternIP, RegexOptions.ExplicitCapture | RegexOptions.Singleline);
            return reIP.IsMatch(ipAddr);
        }

        /// <summary>
        /// Start must have returned true first; otherwise m_thdStart is null. The call blocks the
        /// calling thread for about one second inside the wrapper's Abort.
        /// </summary>
        public void Stop()
        {
            m_thdStart.Abort();
        }

        /// <summary>
        /// Returns false, leaving the stored values unchanged, when either address fails the
        /// checks; a null address throws at Equals before any check. The port is not checked here
        /// and reaches the worker as text. True means only that the thread was started, not that
        /// the connection worked.
        /// </summary>
        public bool Start(string strIpAddress_LocalHost, string strIpAddress_Server, int iTcpPort)
        {
            if (strIpAddress_LocalHost.Equals("0.0.0.0") || false == IsValidIPAddress(strIpAddress_LocalHost))
                return false;

            if (strIpAddress_Server.Equals("0.0.0.0") || false == IsValidIPAddress(strIpAddress_Server))
                return false;

            m_strIpAddress_Server = strIpAddress_Server;
            m_strIpAddress_LocalHost = strIpAddress_LocalHost;
            m_iTcpPort = iTcpPort;
            string strCommand = "Continuous";

            // The array order must match the wrapper constructor's unpacking: client, server
            // address, command, then port text.
            m_thdStart = new ThreadProcWrapper_TCPClientProc(new object[] { this, m_strIpAddress_Server, strCommand, m_iTcpPort.ToString() });
            m_tOurTcpWorkerThread = new Thread(m_thdStart.ThreadProc);
            m_tOurTcpWorkerThread.Start();
            return true;
        }

        /// <summary>
        /// Runs on the worker thread and forwards straight to the form, so Init must have been
        /// called.
        /// </summary>
        public static void UpdateGUI(long nTotalBytesSent, int iKBytesPerSec)
        {
            m_frmClient.UpdateClientGUI(nTotalBytesSent, iKBytesPerSec);
        }
    }

    public class ThreadProcWrapper_TCPClientProc
    {
        private const int ANYPORT = 0;
        private bool m_bAbort;
        private TCPClient m_TcpClient;
        private string m_strServerIpAddress;
        private string m_strCmd;
        private int m_iTcpPort;

        /// <summary>
        /// Unpacks the array built by Start by position. Index 3 is parsed with Convert.ToInt32,
        /// which throws on non-numeric text.
        /// </summary>
        public ThreadProcWrapper_TCPClientProc(object lParams)
        {
            object[] objParams = (object[])lParams;
            m_TcpClient = (TCPClient)objParams[0];
            m_strServerIpAddress = objParams[1].ToString();
            m_strCmd = objParams[2].ToString();
            m_iTcpPort = Convert.ToInt32(objParams[3].ToString());
            m_bAbort = false;
        }

        /// <summary>
        /// Sets the flag the send loop tests and gives the loop one second to see it. It then
        /// aborts the thread stored in TCPClient.m_tOurTcpWorkerThread, which raises
        /// ThreadAbortException in the worker; its finally blocks still send the end marker and
        /// close the socket.
        /// </summary>
        public void Abort()
        {
            m_bAbort = true;
            System.Threading.Thread.Sleep(1000);
            TCPClient.m_tOurTcpWorkerThread.Abort();
        }
        
        public void ThreadProc()
        {
            System.Threading.Thread.CurrentThread.Name = "TCPClientProc";
            Socket soTcp = null;
            try
            {
                soTcp = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                IPAddress addr;
                IPEndPoint localIpEndPoint;
                try
                {
                    // ANYPORT (0) lets the system choose the local port, so only the local address
                    // is fixed. A bind failure shows a box and returns, and the outer finally
                    // still closes the socket.
                    addr = IPAddress.Parse(TCPClient.m_strIpAddress_LocalHost);
                    localIpEndPoint = new IPEndPoint(addr, ANYPORT);
                    soTcp.Bind(localIpEndPoint);
                }
                catch (Exception oException)
                {
                    MessageBox.Show("Local IP Endpoint not found: " + oException.ToString(), "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }

                IPAddress remoteAddress = IPAddress.Parse(m_strServerIpAddress);
                IPEndPoint remoteEndPoint = new IPEndPoint(remoteAddress, m_iTcpPort);
                soTcp.Connect(remoteEndPoint);
                
                Int64 nTotalBytesSent = 0;
                int iSentByteCount = 0;
                int iKBytesPerSec = 0;

                try
                {
                    // The server recognises a marker only when one receive returns exactly 19 or
                    // 21 bytes. That is why the counts passed to Send equal the string lengths,
                    // and why a one-second pause follows each marker to keep it apart from the
                    // next send. Both markers clear the server's total.
                    byte[] txBufferEnd = System.Text.Encoding.ASCII.GetBytes("End_Throughput_Test".ToCharArray());
                    iSentByteCount = soTcp.Send(txBufferEnd, 19, SocketFlags.None);             
                    System.Threading.Thread.Sleep(1000);
                    
                    byte[] txBufferBegin = System.Text.Encoding.ASCII.GetBytes("Start_Throughput_Test".ToCharArray());
                    iSentByteCount = soTcp.Send(txBufferBegin, 21, SocketFlags.None);             
                    System.Threading.Thread.Sleep(1000);

                    long iCounter = 0;
                    while (false == m_bAbort)
                    {
                        // Each block is a fresh array of 1,048,576 zero bytes; only the byte count
                        // matters to the server, which adds what it receives to its totals.
                        byte[] txBuffer = new byte[1048576];
                        iSentByteCount = soTcp.Send(txBuffer, 1048576, SocketFlags.None);
                        nTotalBytesSent += iSentByteCount;

                        // The reply is ASCII digits ended by '$', for example "2048$". The rest of
                        // the 512-byte buffer stays zero, IndexOfAny finds '$' at index 4, and
                        // Remove(4) leaves "2048". If this receive holds no '$', the previous rate
                        // is kept.
                        byte[] bytes = new byte[512];
                        soTcp.Receive(bytes, SocketFlags.None);                        
                        string strReceivedAsciiString = Encoding.ASCII.GetString(bytes);
                        char[] buffdelimiters = { '$' };
                        int iDelimiterIndex = strReceivedAsciiString.IndexOfAny(buffdelimiters, 0);
                        if (-1 != iDelimiterIndex)
                        {
                            string strKBytesPerSec = strReceivedAsciiString.Remove(iDelimiterIndex);
                            // A receive that starts inside a reply is not a number; the last rate stays.
                            int iParsed;
                            if (int.TryParse(strKBytesPerSec, out iParsed))
                                iKBytesPerSec = iParsed;
                        }
                        // Counter values 2, 4, 6 and so on pass this test, so the form is updated
                        // after every second block, first after the third send; 0 is skipped.
                        if (0 != iCounter && 0 == iCounter % 2)
                            TCPClient.UpdateGUI(nTotalBytesSent, iKBytesPerSec);

                        System.Threading.Thread.Sleep(10);
                        ++iCounter;
                    }               
                }
                catch (Exception)
                {
                    // Any send or receive failure ends the run without a message. A
                    // ThreadAbortException caught here is raised again by the runtime at the end
                    // of the catch, so it still reaches the outer handler after the finally runs.
                    return;
                }
                finally
                {                    
                    // Runs on every exit from the loop, including abort and failure. If the server
                    // has gone, this SendTo throws and the outer catch shows the warning and
                    // notifies the form.
                    byte[] txBuffer2 = System.Text.Encoding.ASCII.GetBytes("End_Throughput_Test".ToCharArray());
                    iSentByteCount = soTcp.SendTo(txBuffer2, 19, SocketFlags.None, remoteEndPoint);
                    System.Threading.Thread.Sleep(1000);
                }                
            }
            catch (ThreadAbortException)
            {
                // Stop aborts the thread once the finally block has run; the server is still there.
            }
            catch (Exception)
            {
                // Reached when Connect fails or when the end marker above cannot be sent; loop
                // errors alone are absorbed by the inner catch.
                MessageBox.Show("The remote TCP server process is no longer running. " + "This TCP Client application will now exit...", "WARNING", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                WIN32.SendMessage(frmClient.ClientFormWindowHandle, (int)WIN32.WM_SERVER_CONNECTION_CLOSED, 0, 0);
            }
            finally
            {
                // Closes the socket on every path, including the early return after a failed bind.
                if (null != soTcp)
                    soTcp.Close();
            }
        }
    }

}
