/*
 * Configures a ProEssentials Pego chart as a scrolling points-plus-line time course with one
 * subset per channel, and keeps title and axis text in fields so CreateChart can reapply it.
 * Callers set NSubsets and NDataPoints first, because CreateChart reads them back from the control
 * and uses them to size the label loop and the zeroing pass. CreateChart resets the static
 * m_fMaxValChannelTimecourse, which derived classes raise while filling data and use for the Y
 * maximum. It then applies the shared PeCommon styling but does not redraw; the subclass
 * reinitializes the image and refreshes afterwards.
 */
namespace PECharts.NetSurveyor
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Gigasoft.ProEssentials;
    using Gigasoft.ProEssentials.Enums;

    public class BasicTimecourse017
    {
        protected System.Random Rand_Num = new Random((int)DateTime.Now.Ticks);

        /// <summary>
        /// Set to this instance by the constructor; the ThisChart property lets callers read or
        /// replace it.
        /// </summary>
        protected BasicTimecourse017 m_ThisChart;
        protected Pego m_pego;
        protected Form m_ThisForm;
        /// <summary>
        /// Helper bound to the same control; CreateChart routes style, font, legend, cursor prompt
        /// and zoom settings through it.
        /// </summary>
        protected PeCommon pecommon;

        /// <summary>
        /// Static, so one running maximum is shared by every instance of this class and its
        /// subclasses. CreateChart resets it to 0, and the subclass data methods raise it and set
        /// ManualMaxY to 1.1 times its value.
        /// </summary>
        public static float m_fMaxValChannelTimecourse = 0;

        /// <summary>
        /// Cached text that CreateChart writes to the control. The property setters update both the
        /// cache and the control, so values set before CreateChart survive it.
        /// </summary>
        protected string m_strTitle = "";
        protected string m_strSubTitle = "";
        protected string m_strXAxisLabel = "";
        protected string m_strYAxisLabel = "";

        public BasicTimecourse017(Pego pego, Form frm, string strTitle, string strSubTitle)
        {
            m_pego = pego;
            m_ThisForm = frm;
            m_ThisChart = this;

            m_strTitle = strTitle;
            m_strSubTitle = strSubTitle;

            pecommon = new PeCommon(m_pego);
        }

        public BasicTimecourse017 ThisChart
        {
            get { return m_ThisChart; }
            set { m_ThisChart = value; }
        }

        /// <summary>
        /// Passes straight through to the control with no cached copy, so setting it before
        /// CreateChart sizes the arrays that CreateChart and ClearoutDefaultData loop over.
        /// </summary>
        public int NSubsets
        {
            get { return m_pego.PeData.Subsets; }
            set { m_pego.PeData.Subsets = value; }
        }

        public int NDataPoints
        {
            get { return m_pego.PeData.Points; }
            set { m_pego.PeData.Points = value; }
        }

        public string Title
        {
            // The getter reads the control, so it reports whatever the control currently holds.
            // The setter also stores the value in m_strTitle for CreateChart to reapply.
            get { return m_pego.PeString.MainTitle; }
            set { m_pego.PeString.MainTitle = m_strTitle = value; }
        }

        public string SubTitle
        {
            get { return m_pego.PeString.SubTitle; }
            set
            {
                m_pego.PeString.SubTitle = m_strSubTitle = value;
            }
        }

        public string XAxisLabel
        {
            get { return m_pego.PeString.XAxisLabel; }
            set { m_pego.PeString.XAxisLabel = m_strXAxisLabel = value; }
        }
        public string YAxisLabel
        {
            get { return m_pego.PeString.YAxisLabel; }
            set { m_pego.PeString.YAxisLabel = m_strYAxisLabel = value; }
        }


        /// <summary>
        /// Zeroes every Y value subset by subset and point by point; with 15 subsets and 200 points
        /// that is 3000 writes. X values and point labels are left as they are.
        /// </summary>
        public void ClearoutDefaultData()
        {
            // Clear our default data
            for (int i = 0; i < m_pego.PeData.Subsets; ++i)
            {
                for (int j = 0; j < m_pego.PeData.Points; ++j)
                {
                    m_pego.PeData.Y[i, j] = 0;
                }
            }
        }


        /// <summary>
        /// Virtual so a subclass can add a redraw; this version only sets properties and leaves
        /// reinitializing the image to the caller.
        /// </summary>
        public virtual void CreateChart()
        {
            // Restarting the shared maximum means the next data pass rescales the Y axis from
            // scratch instead of keeping an older peak.
            m_fMaxValChannelTimecourse = 0;

            // Data Options
            m_pego.PeData.Subsets = NSubsets;
            m_pego.PeData.Points = NDataPoints;

            // Now Setup for Scrolling
            // we'll always show 60 points
            m_pego.PeUserInterface.Scrollbar.PointsToGraph = 60;
            // start with the last points
            m_pego.PeUserInterface.Scrollbar.PointsToGraphInit = Gigasoft.ProEssentials.Enums.PointsToGraphInit.Last;
            // Set our Graph Type
            m_pego.PePlot.Method = Gigasoft.ProEssentials.Enums.GraphPlottingMethod.PointsPlusLine;
            // data manually scaled, starting at 0
            m_pego.PeGrid.Configure.ManualMinY = 0;
            // MinMax scale control makes both ends manual. The minimum is 0 here; the maximum is
            // assigned later by the subclass from the shared peak.
            m_pego.PeGrid.Configure.ManualScaleControlY = Gigasoft.ProEssentials.Enums.ManualScaleControl.MinMax;
            // set the horizontal axis to use nice round numbers
            m_pego.PeGrid.Configure.ManualMaxDataString = "000.000";
            m_pego.PeGrid.Configure.ManualMaxPointLabel = "00:00:00xx";

            // Create 15 Color variable
            m_pego.PeColor.SubsetColors[0] = Color.FromArgb(000, 148, 000);
            m_pego.PeColor.SubsetColors[1] = Color.FromArgb(148, 000, 000);
            m_pego.PeColor.SubsetColors[2] = Color.FromArgb(000, 000, 148);
            m_pego.PeColor.SubsetColors[3] = Color.FromArgb(148, 148, 000);
            m_pego.PeColor.SubsetColors[4] = Color.FromArgb(000, 148, 148);
            m_pego.PeColor.SubsetColors[5] = Color.FromArgb(000, 182, 000);
            m_pego.PeColor.SubsetColors[6] = Color.FromArgb(182, 000, 000);
            m_pego.PeColor.SubsetColors[7] = Color.FromArgb(000, 000, 182);
            m_pego.PeColor.SubsetColors[8] = Color.FromArgb(182, 182, 000);
            m_pego.PeColor.SubsetColors[9] = Color.FromArgb(000, 182, 182);
            m_pego.PeColor.SubsetColors[10] = Color.FromArgb(000, 198, 000);
            m_pego.PeColor.SubsetColors[11] = Color.FromArgb(198, 000, 000);
            m_pego.PeColor.SubsetColors[12] = Color.FromArgb(000, 000, 198);
            m_pego.PeColor.SubsetColors[13] = Color.FromArgb(198, 198, 000);
            m_pego.PeColor.SubsetColors[14] = Color.FromArgb(000, 198, 148);

            // These were just point types I choose. You can set any subset for any legend icon
            // set the SScatter Point Types- Solids
            m_pego.PeLegend.SubsetPointTypes[0] = Gigasoft.ProEssentials.Enums.PointType.DotSolid;
            m_pego.PeLegend.SubsetPointTypes[1] = Gigasoft.ProEssentials.Enums.PointType.UpTriangleSolid;
            m_pego.PeLegend.SubsetPointTypes[2] = Gigasoft.ProEssentials.Enums.PointType.SquareSolid;
            m_pego.PeLegend.SubsetPointTypes[3] = Gigasoft.ProEssentials.Enums.PointType.DownTriangleSolid;
            // set the Scatter Point Types- Outline
            m_pego.PeLegend.SubsetPointTypes[4] = Gigasoft.ProEssentials.Enums.PointType.Cross;
            m_pego.PeLegend.SubsetPointTypes[5] = Gigasoft.ProEssentials.Enums.PointType.Diamond;
            m_pego.PeLegend.SubsetPointTypes[6] = Gigasoft.ProEssentials.Enums.PointType.Dot;
            m_pego.PeLegend.SubsetPointTypes[7] = Gigasoft.ProEssentials.Enums.PointType.Square;
            m_pego.PeLegend.SubsetPointTypes[8] = Gigasoft.ProEssentials.Enums.PointType.UpTriangle;
            m_pego.PeLegend.SubsetPointTypes[9] = Gigasoft.ProEssentials.Enums.PointType.DownTriangle;
            // Point types are set for subsets 0 through 10 only, while colors go up to 14, so
            // subsets 11 to 14 keep the control's own point type.
            m_pego.PeLegend.SubsetPointTypes[10] = Gigasoft.ProEssentials.Enums.PointType.DiamondSolid;

            // Stacked Data OFF
            m_pego.PePlot.Allow.StackedData = false;
            // Points to Graph OFF - for dialog
            m_pego.PeUserInterface.Dialog.PointsToGraph = false;
            // Histogram OFF - not available on this type of chart either
            m_pego.PePlot.Allow.Histogram = false;
            // turn off focal rectangle
            m_pego.PeUserInterface.Allow.FocalRect = false;
            // grid lines off
            m_pego.PeGrid.LineControl = Gigasoft.ProEssentials.Enums.GridLineControl.None;
            // Set our number of decimals precision
            m_pego.PeData.Precision = Gigasoft.ProEssentials.Enums.DataPrecision.OneDecimal;
            // Set our Point Size
            m_pego.PePlot.PointSize = Gigasoft.ProEssentials.Enums.PointSize.Large;
            // Index 199 is the last point when NDataPoints is 200, which is the count both Init
            // methods of Timecourse_017 use.
            m_pego.PeString.PointLabels[199] = "";

            // Set Point Labels and Legend Labels
            for (int n = 0; n < m_pego.PeData.Subsets; ++n)
            {
                // Subset n gets a one-based label, so subset 0 reads "Ch 1". Every subset gets the
                // ThinSolid line type.
                m_pego.PeString.SubsetLabels[n] = "Ch " + (n + 1).ToString();
                m_pego.PeLegend.SubsetLineTypes[n] = Gigasoft.ProEssentials.Enums.LineType.ThinSolid;
            }
            // Clear out the chart data
            ClearoutDefaultData();

            // Labels
            m_pego.PeString.MainTitle = m_strTitle;
            // Reapplies the cached text, so titles and axis labels set through the properties
            // before this call are kept.
            m_pego.PeString.SubTitle = m_strSubTitle;
            m_pego.PeString.YAxisLabel = m_strYAxisLabel;
            m_pego.PeString.XAxisLabel = m_strXAxisLabel;

            // Set the control's image style
            pecommon.SetQuickStyle(PeCommon.BackgroundStyle.Chart112);

            pecommon.PlotOptions(false);

            // Set the fonts
            pecommon.SetFonts();

            pecommon.SetLegendStyle(LegendStyle.OneLine);

            pecommon.SetCursorPrompting(false, CursorPromptLocation.Right);

            pecommon.SetUserInterfaceAllow(PeCommon.ZoomMode.AllowNone);
        }
    }
}
