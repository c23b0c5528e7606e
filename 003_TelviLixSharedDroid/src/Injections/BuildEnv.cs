/*
 * Treats any package name containing .dev as a development build and exposes that check to shared
 * code through the Forms dependency service.
 */
using System;
using TelviLix.Injections;
using Xamarin.Forms;

[assembly: Dependency(typeof(TelviLix.Shared.Droid.Injections.BuildEnv))]
namespace TelviLix.Shared.Droid.Injections
{
    public class BuildEnv : IBuildEnv
    {
        public Boolean IsDev()
        {
            return global::Android.App.Application.Context.PackageName.Contains(".dev");
        }
    }
}
