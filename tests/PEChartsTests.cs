// The charts and the forms share static state, so the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    using System.Collections;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using Gigasoft.ProEssentials;
    using Gigasoft.ProEssentials.Enums;
    using GridCtrl;
    using KNOCKS.WinControls.Misc;
    using PECharts.NetSurveyor;
    using VellaTra.BrineTec.BssidInfo;
    using Xunit;

    public class PEChartsTests
    {
        /// <summary>
        /// The list rows and aoBssidInfos are filled in step, so row i and info i describe the same
        /// network. Each row's Checked flag decides whether that network is counted.
        /// </summary>
        private static void AddRow(GlacialList gl, ArrayList aoBssidInfos, int iChannel, int iRssi, bool bChecked)
        {
            ListViewItem oItem = new ListViewItem(iChannel.ToString());
            oItem.Checked = bChecked;
            gl.Items.Add(oItem);
            aoBssidInfos.Add(new BssidInfo { Channel = iChannel, Rssi = iRssi });
        }

        private static Timecourse_017 CreateLiveChart(Pego pego)
        {
            Timecourse_017 oChart = new Timecourse_017(pego, null, "Live", "");
            oChart.InitExample1();
            return oChart;
        }

        [Fact]
        public void LiveChartAppendsTheCheckedQualitySummedIntoEachChannel()
        {
            Pego pego = new Pego();
            Timecourse_017 oChart = CreateLiveChart(pego);
            GlacialList gl = new GlacialList();
            ArrayList aoBssidInfos = new ArrayList();
            // Both channel 6 rows add up to 80, and channel 1 gets 20.
            AddRow(gl, aoBssidInfos, 6, 50, true);
            AddRow(gl, aoBssidInfos, 6, 30, true);
            AddRow(gl, aoBssidInfos, 1, 20, true);

            Assert.True(oChart.UpdateChart(gl, aoBssidInfos));
            // Channel 1 now sums to 20 + 5 = 25 on the next update.
            AddRow(gl, aoBssidInfos, 1, 5, true);
            oChart.UpdateChart(gl, aoBssidInfos);

            // The first point has scrolled one place to the left; the chart keeps its 200 points.
            Assert.Equal(200, pego.PeData.Points);
            // Subset index is channel minus one, so subset 5 is channel 6 and subset 0 is channel
            // 1.
            Assert.Equal(80, pego.PeData.Y[5, 198]);
            Assert.Equal(20, pego.PeData.Y[0, 198]);
            Assert.Equal(80, pego.PeData.Y[5, 199]);
            Assert.Equal(25, pego.PeData.Y[0, 199]);
            // The expected maximum, 88, is 1.1 times the highest value of 80.
            Assert.Equal(88, pego.PeGrid.Configure.ManualMaxY, 3);
        }

        [Fact]
        public void LiveChartLeavesOutUncheckedRowsAndChannelsOutsideOneToFifteenAndFloorsTheScaleAt180()
        {
            Pego pego = new Pego();
            Timecourse_017 oChart = CreateLiveChart(pego);
            GlacialList gl = new GlacialList();
            ArrayList aoBssidInfos = new ArrayList();
            // Channels 0 and 16 are outside 1 to 15, and the channel 3 row is unchecked, so only
            // channel 15's value of 4 should appear.
            AddRow(gl, aoBssidInfos, 0, 50, true);
            AddRow(gl, aoBssidInfos, 16, 50, true);
            AddRow(gl, aoBssidInfos, 3, 50, false);
            AddRow(gl, aoBssidInfos, 15, 4, true);

            oChart.UpdateChart(gl, aoBssidInfos);

            for (int iChan = 0; iChan < 14; ++iChan)
                Assert.Equal(0, pego.PeData.Y[iChan, 199]);
            // Subset 14 is channel 15.
            Assert.Equal(4, pego.PeData.Y[14, 199]);
            // With only a 4 on the chart, the expected maximum is 198, which is 1.1 × 180.
            Assert.Equal(198, pego.PeGrid.Configure.ManualMaxY, 3);
        }

        /// <summary>
        /// Writes a log of three scans and rebuilds a history chart from it.
        /// </summary>
        private static Timecourse_017 CreateHistoryChart(Pego pego, Line line)
        {
            string strLogFileName = Path.GetTempFileName();
            // After the time, each line's 15 values fill subsets 0 to 14 in order, so the sixth
            // value is subset 5 (channel 6). The blank line yields no scan, leaving three scans.
            File.WriteAllLines(strLogFileName, new string[]
            {
                "10:00:00, 10, 0, 0, 0, 0, 60, 0, 0, 0, 0, 0, 0, 0, 0, 1",
                "",
                "10:00:10, 20, 0, 0, 0, 0, 90, 0, 0, 0, 0, 0, 0, 0, 0, 2",
                "10:00:20, 30, 0, 0, 0, 0, 70, 0, 0, 0, 0, 0, 0, 0, 0, 3",
            });
            // ReadLog keeps the log's data itself, so the file can be deleted before the chart is
            // built.
            LogReader.ReadLog(strLogFileName);
            File.Delete(strLogFileName);

            // A fixed size gives the chart real pixel coordinates, so distinct scan positions map
            // to distinct pixels.
            pego.Size = new Size(400, 300);
            Timecourse_017 oChart = new Timecourse_017(pego, null, "History", "");
            oChart.InitExample2(line);
            oChart.BlitEntireTimecourse();
            return oChart;
        }

        private static Point GraphToPixel(Pego pego, double fX)
        {
            Point pt = new Point();
            // The y value 0 is arbitrary, since callers use only the X pixel.
            PeCommon.ConvertCoordinates_GraphToPixel(pego, ref pt, fX, 0);
            return pt;
        }

        [Fact]
        public void HistoryChartRebuildsTheLoggedScansAndTracksTheChosenScan()
        {
            Pego pego = new Pego();
            Line line = new Line();
            Timecourse_017 oChart = CreateHistoryChart(pego, line);

            Assert.Equal(3, pego.PeData.Points);
            Assert.Equal(new double[] { 60, 90, 70 }, new double[] { pego.PeData.Y[5, 0], pego.PeData.Y[5, 1], pego.PeData.Y[5, 2] });
            Assert.Equal(3, pego.PeData.Y[14, 2]);
            // Scans are numbered from 1, so the third scan has X 3 and the label "3".
            Assert.Equal(3, pego.PeData.X[0, 2]);
            Assert.Equal("3", pego.PeString.PointLabels[2]);
            // 99 is 1.1 times the highest logged value of 90.
            Assert.Equal(99, pego.PeGrid.Configure.ManualMaxY, 3);

            oChart.ShowLineHistoryTracker = true;
            oChart.IsVisible = true;
            Assert.Equal(4, line.LineThickness);

            // Without a drag, the given scan number is tracked. The annotation shows that scan's
            // number and logged time, and the line moves to its pixel.
            oChart.UpdateHistoryTracking(false, 2);
            Assert.Equal("[2]    10:00:10", pego.PeAnnotation.Table.Text[0, 1]);
            Assert.Equal(GraphToPixel(pego, 2).X, line.Left);

            // A drag follows the mouse.
            pego.PeUserInterface.Cursor.LastMouseMove = GraphToPixel(pego, 3);
            oChart.UpdateHistoryTracking(true, -1);
            Assert.Equal("[3]    10:00:20", pego.PeAnnotation.Table.Text[0, 1]);
            Assert.Equal(GraphToPixel(pego, 3).X, line.Left);

            // Hiding the chart hides the control and thins the tracker line to 0.
            oChart.IsVisible = false;
            Assert.False(pego.Visible);
            Assert.Equal(0, line.LineThickness);
        }

        [Fact]
        public void TrackerTruncatesToTheScanAndIgnoresPositionsOutsideTheScans()
        {
            Pego pego = new Pego();
            Timecourse_017 oChart = CreateHistoryChart(pego, new Line());

            // An x of 2.8 is truncated to scan 2, not rounded to 3.
            pego.PeUserInterface.Cursor.LastMouseMove = GraphToPixel(pego, 2.8);
            oChart.UpdateHistoryTracking(true, -1);
            Assert.Equal(2, oChart.HistoryTracker);
            Assert.Equal("[2]    10:00:10", pego.PeAnnotation.Table.Text[0, 1]);

            // Positions past the last scan (3.5) or before the first (0.5) leave the tracked scan
            // at 2, even though truncating 3.5 would give a valid scan, 3.
            pego.PeUserInterface.Cursor.LastMouseMove = GraphToPixel(pego, 3.5);
            oChart.UpdateHistoryTracking(true, -1);
            pego.PeUserInterface.Cursor.LastMouseMove = GraphToPixel(pego, 0.5);
            oChart.UpdateHistoryTracking(true, -1);
            Assert.Equal("[2]    10:00:10", pego.PeAnnotation.Table.Text[0, 1]);

            // Without a drag, the last position kept during a drag is used.
            oChart.UpdateHistoryTracking(false, -1);
            Assert.Equal(2, oChart.HistoryTracker);
        }

        [Fact]
        public void ScatterChartOpensAThreeMinuteWindowAndTakesLineTypesFromTheRows()
        {
            Pesgo pesgo = new Pesgo();
            BasicTimecourse118 oChart = new BasicTimecourse118(pesgo, null, "Quality", "");
            oChart.NSubsets = 3;
            oChart.NDataPoints = 10;
            // OLE Automation dates count days as doubles, so the three-minute window is about
            // 0.00208 of a day.
            double dStart = new System.DateTime(2026, 12, 1, 10, 0, 0).ToOADate();

            oChart.CreateChart(dStart);

            Assert.Equal(dStart, pesgo.PeGrid.Configure.ManualMinX);
            // Compared to 9 decimal places because the window end is computed in floating point.
            Assert.Equal(new System.DateTime(2026, 12, 1, 10, 3, 0).ToOADate(), pesgo.PeGrid.Configure.ManualMaxX, 9);
            Assert.Equal(pesgo.PeGrid.Configure.ManualMaxX, pesgo.PeGrid.Zoom.MaxX);
            Assert.Equal(0, pesgo.PeGrid.Configure.ManualMinY);
            Assert.Equal(100, pesgo.PeGrid.Configure.ManualMaxY);
            Assert.True(pesgo.PeData.DateTimeMode);

            // Names, then two flag lists, each indexed by row. The expected line types show that
            // the first flag false gives Dot, while with it true the second flag chooses
            // ExtraThickSolid over ThinSolid.
            oChart.UpdateLabels(pesgo,
                new ArrayList { "Home", "Office", "Cafe" },
                new ArrayList { true, true, false },
                new ArrayList { false, true, true });

            Assert.Equal("Office", pesgo.PeString.SubsetLabels[1]);
            Assert.Equal(LineType.ThinSolid, pesgo.PeLegend.SubsetLineTypes[0]);
            Assert.Equal(LineType.ExtraThickSolid, pesgo.PeLegend.SubsetLineTypes[1]);
            Assert.Equal(LineType.Dot, pesgo.PeLegend.SubsetLineTypes[2]);
        }
    }
}
