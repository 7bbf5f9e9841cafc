// Starts the stand-in servers on 127.0.0.1 until the process is stopped:
//   dotnet run --project stubs/Servers -- [--api-port 8880] [--game-port 8881] [--online-limit 100]
using Servers;

var settings = new Dictionary<string, int> { ["--api-port"] = 8880, ["--game-port"] = 8881, ["--online-limit"] = 100 };
for (int i = 0; i + 1 < args.Length; i += 2) settings[args[i]] = int.Parse(args[i + 1]);
var store = new Store();
new WebApiServer(store, settings["--api-port"]).Start();
new GameServer(store, settings["--game-port"]) { OnlineLimit = settings["--online-limit"] }.Start();
Console.WriteLine("web API stand-in on http://127.0.0.1:" + settings["--api-port"] + "/, game server stand-in on 127.0.0.1:" + settings["--game-port"]);
Thread.Sleep(Timeout.Infinite);
