/*
 * Configures a ProEssentials Pesgo graph as a date-time time course. CreateChart fixes the X range
 * to a three-minute window starting at a caller-supplied time, fixes the Y range to 0 through 100,
 * and turns on zoom over that same window. The zoom window values are static, so all instances
 * share them, and each constructor call resets them to 0. UpdateLabels rebuilds the legend from a
 * list of SSID strings and their checked and selected flags, styling each subset's line. Title and
 * axis text is cached in fields so CreateChart can reapply it.
 */
namespace PECharts.NetSurveyor
{
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Windows.Forms;
    using Gigasoft.ProEssentials;
    using Gigasoft.ProEssentials.Enums;

    public class BasicTimecourse118
    {
        protected System.Random Rand_Num = new Random((int)DateTime.Now.Ticks);

        protected BasicTimecourse118 m_ThisChart;
        protected Pesgo m_pesgo;
        protected Form m_ThisForm;
        protected PeCommon pecommon;

        protected string m_strTitle = "";
        protected string m_strSubTitle = "";
        protected string m_strXAxisLabel = "";
        protected string m_strYAxisLabel = "";

        protected int m_nSinCounter;
        protected int m_nRealTimeCounter; // used to restart real-time

        /// <summary>
        /// Static values, expressed as fractions of a day and shared by all instances. The
        /// constructor zeroes them and CreateChart fills them, so constructing a new chart resets
        /// the window of any existing one.
        /// </summary>
        public static double    m_dStartTime;
        public static double    m_dZoomStart;    // incoming
        public static double    m_dZoomEnd;      // incoming
        public static double    m_dZoomInterval; // 3 minutes
        public static double    m_dZoomSmallInterval; // 30 seconds


        public BasicTimecourse118(Pesgo pesgo, Form frm, string strTitle, string strSubTitle)
        {
            m_pesgo = pesgo;
            m_ThisForm = frm;
            m_ThisChart = this;

            m_nRealTimeCounter = 1;
            m_nSinCounter = 1;


            m_strTitle = strTitle;
            m_strSubTitle = strSubTitle;

            m_dStartTime = 0;
            m_dZoomStart = 0;                                                                // incoming
            m_dZoomEnd = 0;
            m_dZoomInterval = 0;
            m_dZoomSmallInterval = 0;

            pecommon = new PeCommon(m_pesgo);
        }

        public BasicTimecourse118 ThisChart
        {
            get { return m_ThisChart; }
            set { m_ThisChart = value; }
        }

        public int NSubsets
        {
            get { return m_pesgo.PeData.Subsets; }
            set { m_pesgo.PeData.Subsets = value; }
        }

        public int NDataPoints
        {
            get { return m_pesgo.PeData.Points; }
            set { m_pesgo.PeData.Points = value; }
        }

        public string Title
        {
            get { return m_pesgo.PeString.MainTitle; }
            set { m_pesgo.PeString.MainTitle = m_strTitle = value; }
        }

        public string SubTitle
        {
            get { return m_pesgo.PeString.SubTitle; }
            set 
            { 
                m_pesgo.PeString.SubTitle = m_strSubTitle = value; 
            }
        }

        public string XAxisLabel
        {
            get { return m_pesgo.PeString.XAxisLabel; }
            set { m_pesgo.PeString.XAxisLabel = m_strXAxisLabel = value; }
        }
        public string YAxisLabel
        {
            get { return m_pesgo.PeString.YAxisLabel; }
            set { m_pesgo.PeString.YAxisLabel = m_strYAxisLabel = value; }
        }

        /// <summary>
        /// Expects aboolIsCheckedList and aboolIsSelectedList to hold a boxed bool for each index
        /// of astrSsid. An empty astrSsid returns at once and leaves the legend untouched.
        /// </summary>
        public virtual void UpdateLabels(Pesgo pesg, 
            ArrayList astrSsid,
            ArrayList aboolIsCheckedList,
            ArrayList aboolIsSelectedList)
        {
            if (astrSsid.Count == 0) return;

            // Clearing labels, line types and colors first drops entries left over from a longer
            // previous list.
            pesg.PeString.SubsetLabels.Clear();
            pesg.PeLegend.SubsetLineTypes.Clear();
            pesg.PeColor.SubsetColors.Clear();

            // A single SSID is shown in the subtitle in brackets, in non-bold Courier New, e.g.
            // "[net1]". No subset label is set in that case.
            if (astrSsid.Count == 1)
            {
                pesg.PeString.SubTitle = "[" + astrSsid[0].ToString() + "]";

                pesg.PeFont.SubTitle.Font = "Courier New";
                pesg.PeFont.SubTitle.Bold = false;

                // This Dot line type is overwritten by the loop below, which sets index 0 again
                // from its checked flag.
                pesg.PeLegend.SubsetLineTypes[0] = Gigasoft.ProEssentials.Enums.LineType.Dot;
            }
            else
            {
                // Set Point Labels and Legend Labels
                for (int n = 0; n < astrSsid.Count; ++n)
                {
                    pesg.PeString.SubsetLabels[n]
                        = astrSsid[n].ToString();
                }
            }

            // Set Point Labels and Legend Labels
            for (int n = 0; n < astrSsid.Count; ++n)
            {
                // Unchecked subsets are dotted. Checked ones are thin solid, or extra thick solid
                // when also selected; the selected flag is ignored for unchecked subsets.
                if ((bool)aboolIsCheckedList[n])
                {
                    pesg.PeLegend.SubsetLineTypes[n]
                        = Gigasoft.ProEssentials.Enums.LineType.ThinSolid;

                    if ((bool)aboolIsSelectedList[n])
                    {
                        pesg.PeLegend.SubsetLineTypes[n]
                            = Gigasoft.ProEssentials.Enums.LineType.ExtraThickSolid;
                    }
                }
                else
                {
                    pesg.PeLegend.SubsetLineTypes[n]
                        = Gigasoft.ProEssentials.Enums.LineType.Dot;
                }

                pesg.PeLegend.Style = Gigasoft.ProEssentials.Enums.LegendStyle.OneLine;
            }


        }

        /// <summary>
        /// Zeroes both X and Y for every subset and point, because this graph stores its own X
        /// value per point.
        /// </summary>
        public void ClearoutDefaultData()
        {
            // Clear our default data
            for (int i = 0; i < m_pesgo.PeData.Subsets; ++i)
            {
                for (int j = 0; j < m_pesgo.PeData.Points; ++j)
                {
                    m_pesgo.PeData.X[i, j] = 0;
                    m_pesgo.PeData.Y[i, j] = 0;
                }
            }
        }

        /// <summary>
        /// StartTime uses the control's day-based date-time scale. It becomes the left edge of both
        /// the manual X scale and the first zoom window.
        /// </summary>
        public virtual void CreateChart(double StartTime)
        {
            // The intervals below are fractions of a day: 3/24/60 ≈ 0.002083 is three minutes and
            // 30/24/60/60 ≈ 0.000347 is thirty seconds. With StartTime 45000.5, the window
            // therefore ends at about 45000.502083.
            m_dStartTime = StartTime;

            // Data Options
            m_pesgo.PeData.Subsets = NSubsets;
            m_pesgo.PeData.Points = NDataPoints;

            // Date Time on the x-axis is ON
            m_pesgo.PeData.DateTimeMode = true;
            // Using XData as double ii
            m_pesgo.PeData.UsingXDataii = true;

            // Set a 3 minute interval for the zoom
            m_dZoomInterval = 3.0d / 24.0d / 60.0d;
            // Set a 30 second interval for the zoom
            m_dZoomSmallInterval = 30.0d / 24.0d / 60.0d / 60.0d;
            // Set our 1st zoom start
            m_dZoomStart = m_dStartTime;
            // Set our 1st zoom ending
            m_dZoomEnd = m_dZoomStart + m_dZoomInterval;

            // Manually Scale our Axis
            m_pesgo.PeGrid.Configure.ManualScaleControlX = Gigasoft.ProEssentials.Enums.ManualScaleControl.MinMax;
            m_pesgo.PeGrid.Configure.ManualMinX = m_dStartTime;
            // The maximum is derived from the minimum just set, which gives the same three-minute
            // span as the zoom window.
            m_pesgo.PeGrid.Configure.ManualMaxX = m_pesgo.PeGrid.Configure.ManualMinX + m_dZoomInterval;
            // Manually Scale our Axis
            m_pesgo.PeGrid.Configure.ManualScaleControlY = Gigasoft.ProEssentials.Enums.ManualScaleControl.MinMax;
            m_pesgo.PeGrid.Configure.ManualMinY = 0;
            // Y is fixed at 0 to 100 both as the manual scale and in the zoom below, so the axis
            // does not adapt to the data.
            m_pesgo.PeGrid.Configure.ManualMaxY = 100;

            // manually Zoom
            m_pesgo.PeGrid.Zoom.MinX = m_dZoomStart;
            // The zoom limits repeat the manual X window, so the initial zoomed view and the full
            // scale cover the same three minutes.
            m_pesgo.PeGrid.Zoom.MaxX = m_dZoomEnd;
            m_pesgo.PeGrid.Zoom.MinY = 0.0;
            m_pesgo.PeGrid.Zoom.MaxY = 100.0;
            // Zooming Mode ON
            m_pesgo.PeGrid.Zoom.Mode = true;

            // Clear out the chart data
            ClearoutDefaultData();

            // Labels
            m_pesgo.PeString.MainTitle = m_strTitle;
            // Reapplies the cached text, so labels set through the properties before this call are
            // kept.
            m_pesgo.PeString.SubTitle = m_strSubTitle;
            m_pesgo.PeString.YAxisLabel = m_strYAxisLabel;
            m_pesgo.PeString.XAxisLabel = m_strXAxisLabel;

            // Set the control's image style
            pecommon.SetQuickStyle(PeCommon.BackgroundStyle.Chart112);

            pecommon.PlotOptions(false);

            // Set the fonts
            pecommon.SetFonts();

            pecommon.SetLegendStyle(LegendStyle.OneLine);

            pecommon.SetCursorPrompting(false, CursorPromptLocation.Right);

            // Does not redraw; a caller reinitializes the image and refreshes after this returns.
            pecommon.SetUserInterfaceAllow(PeCommon.ZoomMode.AllowNone);
        }
    }
}
