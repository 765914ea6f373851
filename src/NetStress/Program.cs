namespace NetStress
{
    using System;
    using System.Windows.Forms;
    using Gigasoft.ProEssentials;

    static class Program
    {
        /// <summary>
        /// "NetStress client" opens the client window; any other start opens the server window.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            if (args.Length > 0 && args[0].Equals("client", StringComparison.OrdinalIgnoreCase))
                Application.Run(new frmClient());
            else
                Application.Run(new frmServer());
        }

        /// <summary>
        /// Lays out a window: the settings and readings in a row at the top, the chart below them.
        /// </summary>
        internal static void LayOut(Form frm, Pego pego, params Control[] aoControls)
        {
            FlowLayoutPanel pnlTop = new FlowLayoutPanel();
            pnlTop.Dock = DockStyle.Top;
            pnlTop.AutoSize = true;
            pnlTop.Controls.AddRange(aoControls);
            foreach (Control oControl in aoControls)
            {
                if (oControl is Label)
                {
                    oControl.AutoSize = true;
                    oControl.Margin = new Padding(3, 8, 3, 3);
                }
            }
            pego.Dock = DockStyle.Fill;
            frm.ClientSize = new System.Drawing.Size(760, 460);
            frm.Controls.Add(pego);
            frm.Controls.Add(pnlTop);
        }
    }
}
