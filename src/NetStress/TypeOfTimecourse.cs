namespace NetStress
{
    /// <summary>
    /// Which side of the test a ChannelTimecourse plots; it picks the chart's title.
    /// </summary>
    public enum TypeOfTimecourse
    {
        Server,
        Client
    }
}
