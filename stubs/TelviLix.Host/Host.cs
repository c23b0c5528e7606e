/*
 * Stand-in for the per-series Android app that loads App (what its MainActivity does) and for the
 * screen a person looks at. Start sets up the Xamarin.Forms platform and the device services,
 * registers the chosen series, points the app at a server by storing the MainApiServerPath and
 * ScoringApiServerPath settings, and creates App. It then plays the renderer's part: pages that are
 * shown, pushed, popped or opened modally appear and disappear, and each is printed with its type
 * and title, as are dialogs (answered by AnswerAlert and AnswerActionSheet), addresses opened and
 * what the app throws on its main thread (a crash on a device).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using TelviLix.Framework;
using TelviLix.Injections;
using TelviLix.Models;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace TelviLix.Host
{
    public class Host
    {
        public static readonly Dictionary<string, Type> Series = new Dictionary<string, Type>
        {
            ["ADC"] = typeof(SeriesGlobalsValues.ADC),
            ["BAJA"] = typeof(SeriesGlobalsValues.Baja),
            ["FSAE"] = typeof(SeriesGlobalsValues.FSAE),
            ["AERO"] = typeof(SeriesGlobalsValues.Aero),
            ["ETS"] = typeof(SeriesGlobalsValues.AeroConnect),
            ["MFWD"] = typeof(SeriesGlobalsValues.MobilityForward),
        };

        static readonly MainThread mainThread = new MainThread();
        static readonly object dialogSubscriber = new object();
        static Host current;

        readonly HashSet<NavigationPage> trackedNavigation = new HashSet<NavigationPage>();

        public App App { get; private set; }
        public HostFirebase Firebase { get; }
        public Action<string> Print { get; }

        /// <summary>
        /// Answers an alert: true takes its accept button, false its cancel button (an alert with
        /// one button has only that). The program takes accept, else cancel, after a second.
        /// </summary>
        public Func<AlertArguments, Task<bool>> AnswerAlert { get; set; }

        /// <summary>
        /// Answers an action sheet with the text of the button taken (the cancel text to cancel).
        /// </summary>
        public Func<ActionSheetArguments, Task<string>> AnswerActionSheet { get; set; }

        Host(Action<string> print)
        {
            Print = print;
            Firebase = new HostFirebase(print);
            AnswerAlert = async args => { await Task.Delay(1000); return args.Accept != null; };
            AnswerActionSheet = async args => { await Task.Delay(1000); return args.Buttons.FirstOrDefault() ?? args.Cancel; };
        }

        /// <summary>
        /// Starts the app for a series in the app folder home, talking to the server at serverUrl
        /// (the series' own site when null).
        /// </summary>
        public static async Task<Host> Start(string series, string serverUrl, string home, Action<string> print)
        {
            var host = new Host(print);
            await host.OnMain(async () =>
            {
                // Android gives each app a folder of its own, which is its home. .NET names
                // HOME/Documents as the Personal folder where 003's FileHelper keeps files, and
                // only once it exists.
                Directory.CreateDirectory(Path.Combine(home, "Documents"));
                Environment.SetEnvironmentVariable("HOME", home);

                Device.PlatformServices = new HostPlatformServices(mainThread, uri => host.Print($"open: {uri}"));
                Device.Info = new HostScreen();
                DependencyService.Register<ISystemResourcesProvider, HostSystemResources>();
                DependencyService.RegisterSingleton<IFirebase>(host.Firebase);
                DependencyService.RegisterSingleton<IDeviceInfo>(new HostDeviceInfo());
                DependencyService.RegisterSingleton<IBuildEnv>(new HostBuildEnv());
                DependencyService.RegisterSingleton<IPdfViewer>(new HostPdfViewer(print));
                DependencyService.RegisterSingleton((ISeriesGlobals)Activator.CreateInstance(Series[series]));
                current = host;
                mainThread.Print = print;
                SubscribeDialogs();

                if (serverUrl != null)
                {
                    var database = new SQLiteClient();
                    await database.Init();
                    foreach (var name in new[] { AppSetting.Names.MainApiServerPath, AppSetting.Names.ScoringApiServerPath })
                        await database.Upsert(new AppSetting { SettingName = name, StringValue = serverUrl, LastModifiedDate = DateTime.Now }, false);
                }

                host.App = new App();
                host.App.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == nameof(Application.MainPage))
                        host.Appear(host.App.MainPage, "page");
                };
                host.App.ModalPushed += (s, e) => host.Appear(e.Modal, "modal");
                host.App.ModalPopped += (s, e) => host.Disappear(e.Modal, "modal closed");
                host.Appear(host.App.MainPage, "page");
            });
            return host;
        }

        /// <summary>
        /// Runs work on the app's main thread, as a tap or a platform event would.
        /// </summary>
        public Task OnMain(Func<Task> work) => mainThread.Run(work);

        public Task OnMain(Action work) => mainThread.Run(() => { work(); return Task.CompletedTask; });

        static void SubscribeDialogs()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(dialogSubscriber, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(dialogSubscriber, Page.ActionSheetSignalName);
            MessagingCenter.Subscribe<Page, AlertArguments>(dialogSubscriber, Page.AlertSignalName, async (page, args) =>
            {
                var host = current;
                var answer = await host.AnswerAlert(args);
                var buttons = string.Join("/", new[] { args.Accept, args.Cancel }.Where(b => b != null));
                host.Print($"alert: {args.Title} | {args.Message} [{buttons}] -> {(answer ? args.Accept : args.Cancel)}");
                args.SetResult(answer);
            });
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(dialogSubscriber, Page.ActionSheetSignalName, async (page, args) =>
            {
                var host = current;
                var answer = await host.AnswerActionSheet(args);
                host.Print($"action sheet: {args.Title} [{string.Join(", ", args.Buttons)}/{args.Cancel}] -> {answer}");
                args.SetResult(answer);
            });
        }

        static string Describe(Page page)
        {
            while (page is NavigationPage navigation && navigation.CurrentPage != null)
                page = navigation.CurrentPage;
            return $"{page.GetType().Name} \"{page.Title}\"";
        }

        void Appear(Page page, string how)
        {
            Enable(page);
            page.SendAppearing();
            if (page is MasterDetailPage masterDetail)
            {
                masterDetail.Master.SendAppearing();
                masterDetail.Detail.SendAppearing();
            }
            Print($"{how}: {Describe(page)}");
        }

        void Disappear(Page page, string how)
        {
            page.SendDisappearing();
            Print($"{how}: {Describe(page)}");
        }

        /// <summary>
        /// Gives the page and the pages it holds a platform, as a renderer would, so that their
        /// dialogs are shown.
        /// </summary>
        void Enable(Page page)
        {
            page.IsPlatformEnabled = true;
            if (page is MasterDetailPage masterDetail)
            {
                Enable(masterDetail.Master);
                Enable(masterDetail.Detail);
            }
            if (page is NavigationPage navigation)
            {
                foreach (var inStack in navigation.Navigation.NavigationStack)
                    Enable(inStack);
                if (trackedNavigation.Add(navigation))
                {
                    navigation.Pushed += (s, e) =>
                    {
                        var stack = navigation.Navigation.NavigationStack;
                        if (stack.Count > 1) stack[stack.Count - 2].SendDisappearing();
                        Enable(e.Page);
                        e.Page.SendAppearing();
                        Print($"push: {Describe(e.Page)}");
                    };
                    navigation.Popped += (s, e) =>
                    {
                        e.Page.SendDisappearing();
                        navigation.CurrentPage.SendAppearing();
                        Print($"pop: {Describe(e.Page)}");
                    };
                    navigation.PoppedToRoot += (s, e) =>
                    {
                        foreach (var popped in ((PoppedToRootEventArgs)e).PoppedPages)
                            popped.SendDisappearing();
                        navigation.RootPage.SendAppearing();
                        Print($"pop to root: {Describe(navigation.RootPage)}");
                    };
                }
            }
        }
    }
}
