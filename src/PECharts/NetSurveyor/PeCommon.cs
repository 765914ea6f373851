namespace PECharts.NetSurveyor
{
    using System.Drawing;
    using Gigasoft.ProEssentials;
    using Gigasoft.ProEssentials.Enums;

    /// <summary>
    /// Settings shared by the charts, applied to one Pego or Pesgo, and the conversion between
    /// the chart's pixels and its graph coordinates.
    /// </summary>
    public class PeCommon
    {
        public enum BackgroundStyle { Chart112 }

        /// <summary>
        /// Each value is the chart's own zooming setting.
        /// </summary>
        public enum ZoomMode { AllowNone = AllowZooming.None }

        private Pego m_pego;

        /// <summary>
        /// A Pesgo is a Pego, so this serves both kinds of chart.
        /// </summary>
        public PeCommon(Pego pego)
        {
            m_pego = pego;
        }

        public void SetQuickStyle(BackgroundStyle eBackgroundStyle)
        {
            if (BackgroundStyle.Chart112 == eBackgroundStyle)
            {
                m_pego.PeColor.BitmapGradientMode = false;
                m_pego.PeColor.QuickStyle = QuickStyle.DarkNoBorder;
            }
        }

        public void PlotOptions(bool bAllowStackedDataAndHistogram)
        {
            m_pego.PePlot.Allow.StackedData = bAllowStackedDataAndHistogram;
            m_pego.PePlot.Allow.Histogram = bAllowStackedDataAndHistogram;
        }

        public void SetFonts()
        {
            m_pego.PeFont.MainTitle.Font = "Arial";
            m_pego.PeFont.SubTitle.Font = "Arial";
            m_pego.PeFont.FontSize = FontSize.Medium;
            m_pego.PeFont.Fixed = true;
        }

        public void SetLegendStyle(LegendStyle eLegendStyle)
        {
            m_pego.PeLegend.Style = eLegendStyle;
        }

        public void SetCursorPrompting(bool bPromptTracking, CursorPromptLocation ePromptLocation)
        {
            m_pego.PeUserInterface.Cursor.PromptTracking = bPromptTracking;
            m_pego.PeUserInterface.Cursor.PromptLocation = ePromptLocation;
        }

        public void SetUserInterfaceAllow(ZoomMode eZoomMode)
        {
            m_pego.PeUserInterface.Allow.Zooming = (AllowZooming)eZoomMode;
        }

        /// <summary>
        /// Gives the client pixel of the graph point (fX, fY); fX is the 1-based point number.
        /// </summary>
        public static void ConvertCoordinates_GraphToPixel(Pego pego, ref Point pt, double fX, double fY)
        {
            int nX = 0;
            int nY = 0;
            pego.PeFunction.ConvPixelToGraph(ref nX, ref nY, ref fX, ref fY, true);
            pt = new Point(nX, nY);
        }

        public static void ConvertCoordinates_PixelToGraph(Pego pego, Point pt, ref double fX, ref double fY)
        {
            int nX = pt.X;
            int nY = pt.Y;
            pego.PeFunction.ConvPixelToGraph(ref nX, ref nY, ref fX, ref fY, false);
        }
    }
}
