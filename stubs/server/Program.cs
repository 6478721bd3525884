// MU server stand-in: a plain stand-in of the game's server, not the game's server and not rebuilt from it.
// Usage: MUServerStandIn [--port N] [--state FILE]
//   --port   loopback port (default 18080, the port of src/Assets/Resources/GameSetting.json)
//   --state  runtime state file (default stubs/server/run/state.json; delete it to start again from data/)
// Runs until Ctrl+C or SIGTERM. The logic is MUServerStandIn.Server (Server.cs), which tests start in-process.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace MUServerStandIn
{
	static class Program
	{
		static int Main(string[] args)
		{
			int port = Server.DefaultPort;
			string stateFile = null;
			for (int i = 0; i < args.Length; ++i) {
				if (args[i] == "--port" && i + 1 < args.Length && int.TryParse(args[i + 1], out port)) {
					++i;
				}
				else if (args[i] == "--state" && i + 1 < args.Length) {
					stateFile = args[++i];
				}
				else {
					Console.Error.WriteLine("usage: MUServerStandIn [--port N] [--state FILE]");
					return 2;
				}
			}
			stateFile = stateFile ?? Path.Combine(Server.RepositoryRoot(), "stubs", "server", "run", "state.json");

			var server = Server.Start(port, stateFile);
			server.Log = line => Console.WriteLine(line);
			Console.WriteLine("MU server stand-in listening on " + server.ApiUrl + " (state " + Path.GetFullPath(stateFile) + ")");

			var stop = new ManualResetEventSlim();
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
			using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, context => { context.Cancel = true; stop.Set(); })) {
				stop.Wait();
			}
			server.Stop();
			return 0;
		}
	}
}
