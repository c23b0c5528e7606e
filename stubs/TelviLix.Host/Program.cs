/*
 * The host stand-in's command line: starts the app for a series, pointed at a server, and runs it
 * until it is stopped, printing what a person would see.
 *   --series ADC|BAJA|FSAE|AERO|ETS|MFWD   --server URL   --home DIR
 *   --open NewsItem <id> | --open CompetitionTeam <car number>   (as a tapped notification does)
 */
using System;
using System.IO;
using System.Threading;
using TelviLix.Host;

string series = "FSAE", server = null, home = null, openType = null, openId = null;
for (int i = 0; i < args.Length; i++)
{
    switch (args[i])
    {
        case "--series": series = args[++i].ToUpperInvariant(); break;
        case "--server": server = args[++i]; break;
        case "--home": home = args[++i]; break;
        case "--open": openType = args[++i]; openId = args[++i]; break;
        default: Console.Error.WriteLine($"unknown argument {args[i]}"); return 2;
    }
}
if (!Host.Series.ContainsKey(series))
{
    Console.Error.WriteLine($"unknown series {series}: use one of {string.Join(", ", Host.Series.Keys)}");
    return 2;
}
home ??= Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TelviLix", series);
if (server != null && !server.EndsWith("/")) server += "/";

var host = await Host.Start(series, server, home, Console.WriteLine);
Console.WriteLine($"host: {series} app started in {home}; Ctrl+C stops it");
if (openType != null)
    await host.OnMain(() => host.App.OpenResourceFromNotif(openType, openId));
Thread.Sleep(Timeout.Infinite);
return 0;
