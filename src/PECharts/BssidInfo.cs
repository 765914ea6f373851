namespace VellaTra.BrineTec.BssidInfo
{
    /// <summary>
    /// One scanned access point.
    /// </summary>
    public class BssidInfo
    {
        public int Channel { get; set; }

        /// <summary>
        /// The beacon quality percentage, 0 to 100.
        /// </summary>
        public int Rssi { get; set; }
    }
}
