namespace PECharts.NetSurveyor
{
    public class ChannelHeatmap
    {
        /// <summary>
        /// The number of Wi-Fi channels, 1 to 15; the charts keep one subset a channel.
        /// </summary>
        public const int NCHANNELS = 15;
    }
}
