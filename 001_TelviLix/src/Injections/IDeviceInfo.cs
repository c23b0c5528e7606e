namespace TelviLix.Injections
{
    /// <summary>
    /// Facts about the device and the installed app.
    /// </summary>
    public interface IDeviceInfo
    {
        string HardwareModel { get; }
        string DeviceName { get; }
        string OSVersion { get; }
        string AppVersion { get; }
        string AppBuild { get; }
        string WifiSSID { get; }
        float ScreenWidth { get; }
        float ScreenHeight { get; }
        string AppID { get; }
    }
}
