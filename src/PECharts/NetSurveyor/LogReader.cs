namespace PECharts.NetSurveyor
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// Reads a recorded scan log, one scan a line: its time stamp, then ChannelHeatmap.NCHANNELS
    /// channel values, comma-separated.
    /// </summary>
    public class LogReader
    {
        private static List<string> m_astrTimeStamps = new List<string>();

        /// <summary>
        /// Replaces PEChartGlobals.ListOfCurrentScans and the time stamps with the log's scans;
        /// blank lines are skipped.
        /// </summary>
        public static void ReadLog(string strFileName)
        {
            m_astrTimeStamps.Clear();
            PEChartGlobals.ListOfCurrentScans.Clear();
            foreach (string strLine in File.ReadAllLines(strFileName))
            {
                if (0 == strLine.Trim().Length)
                    continue;

                string[] astrFields = strLine.Split(',');
                int[] aiScan = new int[ChannelHeatmap.NCHANNELS];
                for (int iChan = 0; iChan < ChannelHeatmap.NCHANNELS; ++iChan)
                {
                    aiScan[iChan] = Convert.ToInt32(astrFields[iChan + 1].Trim());
                }
                m_astrTimeStamps.Add(astrFields[0].Trim());
                PEChartGlobals.ListOfCurrentScans.Add(aiScan);
            }
        }

        /// <summary>
        /// The time stamp of the scan at the 0-based iScanIndex.
        /// </summary>
        public static string GetTimeStamp(int iScanIndex)
        {
            return m_astrTimeStamps[iScanIndex];
        }
    }
}
