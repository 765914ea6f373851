namespace PECharts.NetSurveyor
{
    using Gigasoft.ProEssentials;

    /// <summary>
    /// Writes into the one-row annotation table that Timecourse_017.CreateChart_Ex2 builds.
    /// </summary>
    public class Annotations
    {
        private Pego m_pego;

        public Annotations(Pego pego)
        {
            m_pego = pego;
        }

        /// <summary>
        /// Column 1 carries the text; column 0 is the hidden icon.
        /// </summary>
        public void UpdateGridCoordinates(string strGridCoordinates)
        {
            m_pego.PeAnnotation.Table.Text[0, 1] = strGridCoordinates;
            m_pego.PeFunction.ReinitializeResetImage();
            m_pego.Refresh();
        }
    }
}
