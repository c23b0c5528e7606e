/*
 * Supplies device and app details to shared code through the Forms dependency service. Each
 * property reads afresh from Android's build constants, system settings, package manager, Wi-Fi
 * manager or the display metrics of the application context. Nothing is cached, so every read
 * queries the system again.
 */
using System;
using Android.OS;
using TelviLix.Injections;
using Xamarin.Forms;
[assembly: Dependency(typeof(TelviLix.Shared.Droid.Injections.DeviceInfo))]
namespace TelviLix.Shared.Droid.Injections 
{
    public class DeviceInfo : IDeviceInfo
    {
        public string HardwareModel 
        {
            get {
                var manufacturer = global::Android.OS.Build.Manufacturer; // "samsung"
                var model = global::Android.OS.Build.Model; // "SM-A102U"
                // Avoids repeating the maker when the model already includes it. With manufacturer
                // acme, model X1 gives "acme X1", while model "acme X1" is returned unchanged. The
                // check is case-sensitive.
                return model.Contains(manufacturer) ? model : $"{manufacturer} {model}";
            }
        }
        

        public string DeviceName 
        {
            get
            {
                // Reads the user-set device_name from system settings; when it is missing or blank
                // the hardware model is returned instead.
                var name = global::Android.Provider.Settings.System.GetString(global::Android.App.Application.Context.ContentResolver,"device_name");
                return string.IsNullOrWhiteSpace(name) ? HardwareModel : name;
            }
        }
        
        public string OSVersion => global::Android.OS.Build.VERSION.Release;

        public string AppVersion
        {
            get
            {
                // AppVersion and AppBuild each fetch this package's PackageInfo and dispose the
                // wrapper after reading. VersionName is the display string, and VersionCode is the
                // integer build number turned to text.
                using (var packageInfo = global::Android.App.Application.Context.PackageManager.GetPackageInfo(global::Android.App.Application.Context.PackageName, global::Android.Content.PM.PackageInfoFlags.MetaData))
                {
                    return packageInfo.VersionName;
                }
            }
        }

        public string AppBuild
        {
            get
            {
                using (var packageInfo = global::Android.App.Application.Context.PackageManager.GetPackageInfo(global::Android.App.Application.Context.PackageName, global::Android.Content.PM.PackageInfoFlags.MetaData))
                {
                    return packageInfo.VersionCode.ToString();
                }
            }
        }

        /// <summary>
        /// Gets the SSID of the currently connected wifi network.
        /// </summary>
        /// <returns>The SSID. May be null if not connected or have access to wifi.</returns>
        public string WifiSSID
        {
            get
            {
                var manager = (Android.Net.Wifi.WifiManager)global::Android.App.Application.Context.GetSystemService (global::Android.Content.Context.WifiService);
                // Returns null when the Wi-Fi service or its connection info is unavailable.
                // Android wraps a named network's SSID in double quotes, so they are stripped:
                // "Home" with its quotes becomes Home, and values lacking either quote pass
                // through unchanged.
                if (manager != null && manager.ConnectionInfo != null)
                {
                    var ssid = manager.ConnectionInfo.SSID;
                    if(ssid.StartsWith ("\"",StringComparison.CurrentCulture) && ssid.EndsWith ("\"",StringComparison.CurrentCulture)){//remove extra quotation
                        ssid = ssid.Substring (1, (ssid.Length - 2));
                    }
                    return ssid;
                } else {
                    return null;
                }
            }
        }

        public float ScreenWidth 
        {
            get
            {
                // Dividing pixels by density gives density-independent units: 1080 px at density
                // 2.625 gives about 411.4.
                return global::Android.App.Application.Context.Resources.DisplayMetrics.WidthPixels / global::Android.App.Application.Context.Resources.DisplayMetrics.Density;
            }
        }

        public float ScreenHeight 
        {
            get
            {
                return global::Android.App.Application.Context.Resources.DisplayMetrics.HeightPixels / global::Android.App.Application.Context.Resources.DisplayMetrics.Density;
            }
        }

        public string AppID => global::Android.App.Application.Context.PackageName;
    }
}
