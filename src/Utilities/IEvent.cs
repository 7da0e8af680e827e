namespace Utilities
{
    /// <summary>
    /// Interface for all events
    /// </summary>
    public interface IEvent
    {
        /// <summary>
        /// Shared contract so any event can be shown as a title and a message.
        /// </summary>
        string getMessage();
        string getTitle();
    }
}
