/*
 * The server stand-in's command line: serves a data file at an address until it is stopped.
 *   --data FILE (default sample/data.json beside the program)   --url http://127.0.0.1:5080/
 * The data file is a ServerData in JSON; its files are in FilesFolder, taken relative to the file.
 */
using System;
using System.IO;
using System.Threading;
using Newtonsoft.Json;
using TelviLix.Server;

string dataFile = Path.Combine(AppContext.BaseDirectory, "sample", "data.json"), url = "http://127.0.0.1:5080/";
for (int i = 0; i < args.Length; i++)
{
    switch (args[i])
    {
        case "--data": dataFile = args[++i]; break;
        case "--url": url = args[++i]; break;
        default: Console.Error.WriteLine($"unknown argument {args[i]}"); return 2;
    }
}
if (!url.EndsWith("/")) url += "/";

var data = JsonConvert.DeserializeObject<ServerData>(File.ReadAllText(dataFile));
data.FilesFolder = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(dataFile)), data.FilesFolder ?? "files");
var server = new FakeServer(data, Console.WriteLine);
server.Start(url);
Console.WriteLine($"server: serving {dataFile} at {url}; Ctrl+C stops it");
Thread.Sleep(Timeout.Infinite);
return 0;
