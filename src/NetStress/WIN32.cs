namespace NetStress
{
    using System;
    using System.Reflection;
    using System.Windows.Forms;

    /// <summary>
    /// Window messages between the worker threads and the forms, delivered by Windows Forms itself
    /// so that they reach the form under Mono as under Windows.
    /// </summary>
    public class WIN32
    {
        public const int WM_USER = 0x0400;

        /// <summary>
        /// Tells the client form that the server has gone away. Mono's Windows Forms uses the first
        /// few ids past WM_USER for its own messages, so this one keeps clear of them.
        /// </summary>
        public const int WM_SERVER_CONNECTION_CLOSED = WM_USER + 100;

        private static readonly MethodInfo m_miWndProc
            = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>
        /// Runs the WndProc of the window hWnd with the message on that window's own thread and
        /// returns once it has run; returns 0, or at once when no window has that handle.
        /// </summary>
        public static int SendMessage(IntPtr hWnd, int iMsg, int wParam, int lParam)
        {
            Control oControl = Control.FromHandle(hWnd);
            if (null == oControl)
                return 0;

            Message oMessage = Message.Create(hWnd, iMsg, (IntPtr)wParam, (IntPtr)lParam);
            oControl.Invoke(new MethodInvoker(delegate
            {
                m_miWndProc.Invoke(oControl, new object[] { oMessage });
            }));
            return 0;
        }
    }
}
