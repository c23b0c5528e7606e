/*
 * Opens a stored PDF in whatever external app handles that type. The file is read from the folder
 * given by IFileHelper.GetAssetPath and copied to the root of external storage. It is then handed
 * over as a content Uri through the app's FileProvider, whose authority is the package name plus
 * .fileprovider. OpenPdf returns null on every path; its effect is the launched activity or a
 * toast.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Widget;
using TelviLix.Views.CustomRenderers;
using TelviLix.Injections;
using Xamarin.Forms;
using AWebView = Android.Webkit.WebView;


using System.IO;

[assembly: Dependency(typeof(TelviLix.Shared.Droid.Injections.PdfViewer))]
namespace TelviLix.Shared.Droid.Injections
{
    public class PdfViewer : IPdfViewer
    {
        public ZoomableWebView OpenPdf(string filename)
        {
            try
            {

                // Without write access it requests read and write storage permission and returns
                // without opening anything; nothing here retries, so the PDF opens only on a later
                // call.
                if (ContextCompat.CheckSelfPermission(Android.App.Application.Context, Android.Manifest.Permission.WriteExternalStorage) == Permission.Denied)
                {
                    var permissions = new[] { Android.Manifest.Permission.ReadExternalStorage, Android.Manifest.Permission.WriteExternalStorage };
                    ActivityCompat.RequestPermissions((Forms.Context as Activity), permissions, 69);
                    return null;
                }


                var bytes = File.ReadAllBytes(DependencyService.Get<IFileHelper>().GetAssetPath(filename));

                var externalStorageDirectory = Android.OS.Environment.ExternalStorageDirectory.Path;
                // The copy keeps the original filename and overwrites any earlier copy with that
                // name.
                var filePath = $"{externalStorageDirectory}/{filename}";

                File.WriteAllBytes(filePath, bytes);




                //access file in android 7.0 and higher
                var file = new Java.IO.File(filePath);
                file.SetReadable(true);
                // A content Uri with GrantReadUriPermission lets the viewer read the file, since
                // file Uris shared across apps are rejected from Android 7.0. NewTask is needed
                // because the application context is not an Activity.
                var uri = FileProvider.GetUriForFile(Android.App.Application.Context, $"{Android.App.Application.Context.ApplicationContext.PackageName}.fileprovider", file);
                Intent intent = new Intent(Intent.ActionView);
                intent.SetDataAndType(uri, "application/pdf");
                intent.SetFlags(ActivityFlags.GrantReadUriPermission | ActivityFlags.NewTask | ActivityFlags.ClearWhenTaskReset);

                Android.App.Application.Context.StartActivity(intent);
            }
            catch (FileNotFoundException)
            {
                // A missing source file ends in this toast, and ActivityNotFoundException means no
                // installed app handles application/pdf; other exceptions propagate to the caller.
                Toast.MakeText(Android.App.Application.Context, "File not available. It may need to finish downloading...", ToastLength.Long).Show();
            }
            catch (ActivityNotFoundException)
            {
                Toast.MakeText(Android.App.Application.Context, "You must install an app capable of viewing PDFs to continue", ToastLength.Long).Show();
            }

            return null;
        }


    }
}
