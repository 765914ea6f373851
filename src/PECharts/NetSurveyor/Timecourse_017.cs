/*
 * Drives a per-channel time course of summed beacon quality on a Pego chart, in two modes.
 * InitExample1 sets up a real-time chart, and each UpdateChart call adds one time-stamped point to
 * it by summing the Rssi of checked BSSIDs per channel. InitExample2 sets up a history view that
 * BlitEntireTimecourse fills from every recorded scan at once. In that view a vertical tracker
 * line is moved to a scan index by UpdateHistoryTracking, which also writes the index and its time
 * stamp into an annotation. Both data paths raise the static maximum from BasicTimecourse017 and
 * set the Y maximum to 1.1 times it.
 */
namespace PECharts.NetSurveyor
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.Windows.Forms;
	using Gigasoft.ProEssentials;
	using Gigasoft.ProEssentials.Enums;
    using KNOCKS.WinControls.Misc;
    using VellaTra.BrineTec.BssidInfo;
    using GridCtrl;
    

    public class Timecourse_017 : BasicTimecourse017
    {
        /// <summary>
        /// Raw property identifiers passed to Api.PEvset by UpdateChart to append a point label and
        /// Y data.
        /// </summary>
        private const int PEP_szaAPPENDPOINTLABELDATA = 3277;
        private const int PEP_faAPPENDYDATA = 3276;

        /// <summary>
        /// Set only by InitExample2. IsVisible, UpdateHistoryTracking and BlitEntireTimecourse use
        /// it without a null check, so they expect InitExample2 to have run.
        /// </summary>
        KNOCKS.WinControls.Misc.Line m_LineHistoryTracker = null;
        /// <summary>
        /// Static, so the last tracked mouse position is shared by every instance. It is replayed
        /// when UpdateHistoryTracking runs without a drag.
        /// </summary>
        private static System.Drawing.Point m_ptLastMouseMoveWhileTracking = new System.Drawing.Point(0, 0);

        /// <summary>
        /// One-based scan index the tracker points at. UpdateHistoryTracking stores at least 1
        /// here; the HistoryTracker setter stores any value.
        /// </summary>
        private int m_iPEChartGlobals_GraphHistoryTracker = 0;
        private bool m_bShowLineHistoryTracker = false;

        /// <summary>
        /// The counts and labels are set before CreateChart_Ex2 because the base CreateChart reads
        /// the counts back and reapplies the cached axis labels. NSubsets must equal
        /// ChannelHeatmap.NCHANNELS, since data arrays are indexed by channel.
        /// </summary>
        public void InitExample2(KNOCKS.WinControls.Misc.Line lineHistoryTracker)
        {
            m_LineHistoryTracker = lineHistoryTracker;

            m_iPEChartGlobals_GraphHistoryTracker = 0;
            m_bShowLineHistoryTracker = false;

            YAxisLabel = "Sum of Beacon Quality Percentages";
            XAxisLabel = "Scan #";

            NSubsets = ChannelHeatmap.NCHANNELS;
            NDataPoints = 200;

            CreateChart_Ex2();
        }
        public bool IsVisible
        {
            get
            {
                return m_pego.Visible;
            }
            set
            {
                // Hiding the chart collapses the tracker to zero thickness and disables it.
                // Showing the chart draws the tracker 4 pixels thick only when
                // ShowLineHistoryTracker is on.
                m_pego.Visible = value;

                if (false == m_pego.Visible)
                {
                    m_LineHistoryTracker.LineThickness = 0;
                    m_LineHistoryTracker.Enabled = false;
                }
                else
                {
                    if (m_bShowLineHistoryTracker)
                    {
                        m_LineHistoryTracker.LineThickness = 4;
                    }
                    else
                    {
                        m_LineHistoryTracker.LineThickness = 0;
                    }


                    // The tracker height leaves room for the horizontal scroll bar so the line
                    // does not cover it.
                    m_LineHistoryTracker.Height = m_pego.Height - SystemInformation.HorizontalScrollBarHeight;
                    m_LineHistoryTracker.Enabled = true;

                }
            }
        }

        public int HistoryTracker
        {
            get
            {
                return m_iPEChartGlobals_GraphHistoryTracker;
            }
            set
            {
                m_iPEChartGlobals_GraphHistoryTracker = value;
            }
        }

        public bool ShowLineHistoryTracker
        {
            get { return m_bShowLineHistoryTracker; }
            set { m_bShowLineHistoryTracker = value; }
        }

        /// <summary>
        /// A non-negative iUseThisGraphPos places the tracker at that point index. A negative one
        /// takes the x position from the mouse: the live position while dragging, otherwise the
        /// last saved one.
        /// </summary>
        public void UpdateHistoryTracking(bool bIsMouseDragging, int iUseThisGraphPos)
        {
            double fXvalue = 0;
            double fYvalue = 0;

            // Index 1 also forgets the saved mouse position, so a later non-drag call starts from
            // pixel (0, 0).
            if (1 == iUseThisGraphPos)
            {
                m_ptLastMouseMoveWhileTracking = new System.Drawing.Point(0, 0);
            }

            if (iUseThisGraphPos >= 0)
            {
                // We are passing in a precise graph (index) position

                if (iUseThisGraphPos > this.NDataPoints) return;
                // pt receives the pixel position of point iUseThisGraphPos at Y 0; only its X is
                // used for the tracker.
                System.Drawing.Point pt = new System.Drawing.Point(0, 0);

                PeCommon.ConvertCoordinates_GraphToPixel(m_pego, ref pt, iUseThisGraphPos, 0);
                m_LineHistoryTracker.Location = new System.Drawing.Point(pt.X, 0);
                m_LineHistoryTracker.Refresh();

                fXvalue = iUseThisGraphPos;
            }
            else
            {
                // We have to figure out the nearest found graph index - when in real-time mode, we might be slightly off of the last instance,
                // so we can't draw the history line unless we find thegraph coordinate near this fuzzy grid coordinate

                double fRightMostFuzzyLimit = this.NDataPoints + 0.30;

                // we cant let the bar go too far to the left.
                double fLeftMostFuzzyLimit = 0.70;
                // Positions are accepted from 0.70 up to NDataPoints + 0.30 and not left of
                // HorzScrollPos - 1; with 200 points, 200.2 is accepted and 200.4 rejected. A
                // rejected position returns before the tracker index or annotation changes.
                double fPaddingEssentially = m_pego.PeUserInterface.Scrollbar.HorzScrollPos - 1;

                if (false == bIsMouseDragging)
                {
                    // Get Location then translate it and see of it is near a grid line or not
                    PeCommon.ConvertCoordinates_PixelToGraph(m_pego, m_ptLastMouseMoveWhileTracking, ref fXvalue, ref fYvalue);
                    if (fXvalue > fRightMostFuzzyLimit)
                    {
                        return;
                    }
                    if (fXvalue < fLeftMostFuzzyLimit)
                    {
                        return;
                    }
                    if (fXvalue < fPaddingEssentially)
                    {
                        return;
                    }
                    m_LineHistoryTracker.Location = new System.Drawing.Point(m_ptLastMouseMoveWhileTracking.X, 0);
                    m_LineHistoryTracker.Refresh();
                }
                else
                {
                    // Get Location then translate it and see of it is near a grid line or not
                    PeCommon.ConvertCoordinates_PixelToGraph(m_pego, m_pego.PeUserInterface.Cursor.LastMouseMove, ref fXvalue, ref fYvalue);
                    if (fXvalue > fRightMostFuzzyLimit)
                    {
                        return;
                    }
                    if (fXvalue < fLeftMostFuzzyLimit)
                    {
                        return;
                    }
                    if (fXvalue < fPaddingEssentially)
                    {
                        return;
                    }
                    // Only an accepted drag position is saved for later non-drag calls.
                    m_ptLastMouseMoveWhileTracking = m_pego.PeUserInterface.Cursor.LastMouseMove;
                    m_LineHistoryTracker.Location = new System.Drawing.Point(m_pego.PeUserInterface.Cursor.LastMouseMove.X, 0);
                    m_LineHistoryTracker.Refresh();
                }
            }

            // Math.Max runs before the cast truncates, so 7.8 gives 7 and 0.75 gives 1.
            m_iPEChartGlobals_GraphHistoryTracker = (int)Math.Max(1, fXvalue);

            // The time stamp lookup is zero-based, so tracker index 7 reads entry 6. The
            // annotation text is then "[7]", four spaces and the stamp.
            string strTimeStamp = LogReader.GetTimeStamp(m_iPEChartGlobals_GraphHistoryTracker - 1);

            Annotations ann = new Annotations(m_pego);
            string strGridCoordinates
                = string.Format("[{0}]    {1}", m_iPEChartGlobals_GraphHistoryTracker, strTimeStamp);
            ann.UpdateGridCoordinates(strGridCoordinates);
        }

        /// <summary>
        /// Rebuilds the whole chart from PEChartGlobals.ListOfCurrentScans, one point per scan,
        /// reading the first NSubsets entries of each scan array.
        /// </summary>
        public void BlitEntireTimecourse()
        {
            int nSubsets = NSubsets; // should be 15

            if (m_pego.IsDisposed)
            {
                return;
            }

            // Assigning NDataPoints also sets the control's point count, so both targets of the
            // chained assignment receive the scan count.
            m_pego.PeData.Points
                = this.NDataPoints
                = PEChartGlobals.ListOfCurrentScans.Count;


            int iPanelIndex = 0;

            // For each recorded scan, add a point at offset "iPanelIndex"
            // *** This code MUST match
            //     ChannelHeatmap.BssidColorCoding_Heatmap.UpdateColors()
            foreach (int[] scan in PEChartGlobals.ListOfCurrentScans)
            {
                // Each element starts at zero and gets that channel's scan entry added once, so
                // each point's Y is the scanned value for that channel.
                float[] afSummedSignalStrengths = new float[nSubsets];

                for (int iChan = 0; iChan < nSubsets; ++iChan)
                {
                    afSummedSignalStrengths[iChan] = 0;
                }

                for (int iChan = 0; iChan < nSubsets; ++iChan)
                {
                    int iScannedValue = scan[iChan];

                    afSummedSignalStrengths[iChan] += iScannedValue;

                    // The shared maximum is not reset here, so a peak from earlier data still
                    // bounds the axis.
                    if (afSummedSignalStrengths[iChan]
                        > BasicTimecourse017.m_fMaxValChannelTimecourse)
                    {
                        BasicTimecourse017.m_fMaxValChannelTimecourse
                            = afSummedSignalStrengths[iChan];
                    }
                }
                // Set defatuls for brand new graph, if needed
                if (BasicTimecourse017.m_fMaxValChannelTimecourse < 5)
                {
                    // A maximum below 5 is replaced by 180, which gives a Y maximum of 180 * 1.1 =
                    // 198.
                    BasicTimecourse017.m_fMaxValChannelTimecourse = 180;
                }
                // Fill the Timecourse
                for (int iSubset = 0; iSubset < nSubsets; ++iSubset)
                {
                    // X values and point labels are one-based: the first scan is x 1 and is
                    // labelled "1".
                    m_pego.PeData.X[iSubset, iPanelIndex]  = iPanelIndex + 1;
                    m_pego.PeData.Y[iSubset, iPanelIndex]  = afSummedSignalStrengths[iSubset];
                }

                m_pego.PeString.PointLabels[iPanelIndex] = System.Convert.ToString(iPanelIndex + 1);

                // Set on every scan, so the value left after the loop is 1.1 times the maximum
                // over all scans and any earlier peak.
                m_pego.PeGrid.Configure.ManualMaxY = BasicTimecourse017.m_fMaxValChannelTimecourse * 1.1f;

                ++iPanelIndex;
            }

            // Resize height, for the scroll bar if present
            m_LineHistoryTracker.Height = m_pego.Height - SystemInformation.HorizontalScrollBarHeight;

            // Move to "newest" point
            m_pego.PeUserInterface.Scrollbar.HorzScrollPos = 0;

            // Redraw the chart
            m_pego.PeFunction.ReinitializeResetImage();
            m_pego.Refresh();
        }

        /// <summary>
        /// Calls BasicTimecourse017.CreateChart directly, not this class's override. It then
        /// switches off date-time mode and adds a one-row annotation table before redrawing.
        /// </summary>
        public void CreateChart_Ex2()
        {
            base.CreateChart();

            m_pego.PeData.DateTimeMode = false;
            // Allow User Defined Table
            m_pego.PeAnnotation.Table.Working = 0;
            // Set our Table Size
            m_pego.PeAnnotation.Table.Rows = 1;
            m_pego.PeAnnotation.Table.Columns = 6;
            // Make the Annotation Table a Dynamic Legend Icon
            m_pego.PeAnnotation.Table.Type[0, 0] = Gigasoft.ProEssentials.Enums.LegendAnnotationType.SquareSolid;
            // The icon color equals the table BackColor set below, so the square blends into the
            // table background.
            m_pego.PeAnnotation.Table.Color[0, 0] = Color.FromArgb(73, 88, 108);
            m_pego.PeAnnotation.Table.Text[0, 1] = "";
            // With zero width the icon column takes no space, leaving the text column as the
            // visible part.
            m_pego.PeAnnotation.Table.ColumnWidth[0] = 0;
            m_pego.PeAnnotation.Table.ColumnWidth[1] = 25;
            // Turn ON
            m_pego.PeAnnotation.Table.Show = true;
            // Set the Location
            m_pego.PeAnnotation.Table.Location = Gigasoft.ProEssentials.Enums.GraphTALocation.InsideAxis;
            m_pego.PeAnnotation.Table.AxisLocation = GraphTAAxisLocation.TopRight;
            // Set the Backcolor so they match
            m_pego.PeAnnotation.Table.BackColor = Color.FromArgb(73, 88, 108);
            m_pego.PeAnnotation.Table.Border = TABorder.SingleLine;

   
            // Re-initialize the Image
            m_pego.PeFunction.ReinitializeResetImage();
            // Refresh the control
            m_pego.Refresh();
        }

        public Timecourse_017(Pego pego, Form frm, string strTitle, string strSubTitle)
            : base(pego, frm, strTitle, strSubTitle)
		{
        }

        /// <summary>
        /// Goes through the overriding CreateChart, so the chart is redrawn once setup ends.
        /// NSubsets must equal ChannelHeatmap.NCHANNELS, because UpdateChart indexes its sums by
        /// channel.
        /// </summary>
        public void InitExample1()
        {
            YAxisLabel = "Sum of Beacon Quality Percentages";
            XAxisLabel = "Real-Time (Hour:Min:Sec)";

            NSubsets = ChannelHeatmap.NCHANNELS;
            NDataPoints = 200;


            CreateChart();
        }

        /// <summary>
        /// Expects NSubsets to equal ChannelHeatmap.NCHANNELS. Returns true on every path that
        /// completes.
        /// </summary>
        public bool UpdateChart(
            GlacialList gl,
            ArrayList aoBssidInfos)
        {
            // The time stamp built below has no zero padding, so 09:05:07 becomes "9:5:7".
            int nSubsets = NSubsets; // should be 15

            // get formatted time stamp

            string sTimeStamp
                = "" + DateTime.Now.Hour.ToString() + ":" + DateTime.Now.Minute.ToString() + ":" + DateTime.Now.Second.ToString();

            ArrayList aoUncheckedSsids = new ArrayList();
            aoUncheckedSsids.Clear();
            ArrayList aoCheckedSsids = new ArrayList();
            aoCheckedSsids.Clear();

            // The helper fills both lists from aoBssidInfos and gl; only the checked list feeds
            // the sums.
            Helper.CheckedBssidInfosToSsidList(
                aoBssidInfos,
                ref aoUncheckedSsids,
                ref aoCheckedSsids,
                gl);


            // We are only going to use aoCheckedSsids ...

            // This code MUST match
            //     ChannelHeatmap.BssidColorCoding_Heatmap.UpdateColors()

            float[] afSummedSignalStrengths = new float[nSubsets];

            for (int iChan = 0; iChan < nSubsets; ++iChan)
            {
                afSummedSignalStrengths[iChan] = 0;
            }

            for (int iCheckedSsidIndex = 0;
                iCheckedSsidIndex < aoCheckedSsids.Count;
                ++iCheckedSsidIndex)
            {
                int iScannedChannel
                    = ((BssidInfo)aoCheckedSsids[iCheckedSsidIndex]).Channel;

                // Channels outside 1 to NCHANNELS are skipped. Channel c adds its Rssi to element
                // c - 1, so two checked entries on channel 6 with Rssi 40 and 35 give element 5
                // the value 75.
                if (iScannedChannel >= 1
                    && iScannedChannel <= ChannelHeatmap.NCHANNELS)
                {
                    afSummedSignalStrengths[iScannedChannel - 1]     
                        += ((BssidInfo)aoCheckedSsids[iCheckedSsidIndex]).Rssi;
                }
            }

            // accumulate maximum value

            for (int iChan = 0; iChan < nSubsets; ++iChan)
            {
                if (afSummedSignalStrengths[iChan]
                    > BasicTimecourse017.m_fMaxValChannelTimecourse)
                {
                    BasicTimecourse017.m_fMaxValChannelTimecourse
                        = afSummedSignalStrengths[iChan];
                }
            }
            // Same floor as BlitEntireTimecourse: a maximum below 5 becomes 180.
            if (BasicTimecourse017.m_fMaxValChannelTimecourse < 5)
            {
                BasicTimecourse017.m_fMaxValChannelTimecourse = 180;
            }


            // Append the time stamp as a new point label
            Gigasoft.ProEssentials.Api.PEvset( 
                m_pego.PeSpecial.HObject, 
                PEP_szaAPPENDPOINTLABELDATA,
                sTimeStamp, 
                1);

            // Append the summed values for each channel
            Gigasoft.ProEssentials.Api.PEvset(
                m_pego.PeSpecial.HObject,
                PEP_faAPPENDYDATA,
                afSummedSignalStrengths,
                1);

            // The label and the per-subset values were each appended with count 1, adding one
            // point at the end. The Y maximum then follows the updated shared peak times 1.1.
            m_pego.PeGrid.Configure.ManualMaxY
                = BasicTimecourse017.m_fMaxValChannelTimecourse * 1.1f;

            // Reinitialize the Image
            m_pego.PeFunction.ReinitializeResetImage();
            // Refresh the control
            m_pego.Refresh();
            return true;
        }

        // Our runtime generated example
        public override void CreateChart()
        {
            // Adds a redraw to the base setup, which only sets properties.
            base.CreateChart();

            m_pego.PeFunction.ReinitializeResetImage();
            m_pego.Refresh();
        }
  
    }
}
