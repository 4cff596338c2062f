namespace Mars.Common.Messaging
{
    /// <summary>
    /// Something that listens for messages from other processes between Start and Stop.
    /// </summary>
    public interface IMessageListener
    {
        void Start();
        void Stop();
    }
}
