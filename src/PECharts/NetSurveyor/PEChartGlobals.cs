namespace PECharts.NetSurveyor
{
    using System.Collections.Generic;

    public class PEChartGlobals
    {
        /// <summary>
        /// The recorded scans in order, each an int[] of ChannelHeatmap.NCHANNELS channel values;
        /// LogReader fills it.
        /// </summary>
        public static List<int[]> ListOfCurrentScans = new List<int[]>();
    }
}
