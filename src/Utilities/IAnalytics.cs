namespace Utilities
{
    /// <summary>
    /// Interface to be implemented for each platform (Xamarin iOS / Android)
    /// code wherever the project may be used.
    /// </summary>
    public interface IAnalytics
    {
        /// <summary>
        /// Platform hook for analytics; select the tracker before sending screens or events.
        /// </summary>
        void setCurrentAppTracker(string trackingId);
        void sendScreenView(GaConst.ScreenName screenType);
        void sendEvent(AnalyticsEvent @event);
        void sendException(string description, bool isFatal);
    }
}
