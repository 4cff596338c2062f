namespace Mars.Common.Tools
{
    /// <summary>
    /// Event arguments that carry one value.
    /// </summary>
    public class EventArgs<T> : System.EventArgs
    {
        public T Data { get; set; }
    }
}
