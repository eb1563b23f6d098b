// Stand-in game server (no real backend, Photon or Photon Chat server can be had here): one process on one
// loopback port serving the web backend (/L/{n}), the Photon room relay and the Photon Chat relay.
using System;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Logging;

namespace StandInServer
{
	public static class ServerHost
	{
		// url: e.g. "http://127.0.0.1:5080"; tests pass a free loopback port.
		public static WebApplication Create(string url)
		{
			var builder = WebApplication.CreateSlimBuilder();
			builder.WebHost.UseUrls(url);
			builder.Logging.ClearProviders();
			var app = builder.Build();
			app.UseWebSockets();
			Backend.Map(app);
			PhotonRelay.Map(app);
			ChatRelay.Map(app);
			return app;
		}

		public static void Main(string[] args)
		{
			string url = args.Length > 0 ? args[0] : (Environment.GetEnvironmentVariable("GAME_SERVER") ?? "http://127.0.0.1:5080");
			Console.WriteLine("stand-in server on " + url);
			Create(url).Run();
		}
	}
}
