namespace Utilities
{
    /// <summary>
    /// Reports whether the device runs Android, its OS version and its Firebase token.
    /// </summary>
    public interface IDeviceInfo
    {
        bool IsAndroid();
        string GetOsVersion();
        string GetFirebaseToken();
    }
}
