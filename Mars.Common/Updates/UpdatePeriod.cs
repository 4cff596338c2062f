namespace Mars.Common.Updates
{
    /// <summary>
    /// How often the application asks the update server by itself.
    /// </summary>
    public enum UpdatePeriod
    {
        Never,
        Daily,
        Weekly,
        Monthly
    }
}
