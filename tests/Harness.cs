using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using Xunit;

// Player processes share the two cores: one test class at a time keeps their timing honest.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The stand-in server in this process on a free loopback port, shared by the tests of a collection.
public sealed class ServerFixture : IDisposable
{
	public readonly WebApplication App;
	public readonly string Url;

	public ServerFixture()
	{
		// Port 0 lets the system pick a free port. App.Urls holds the bound address only after
		// StartAsync, so Url is read after the start.
		App = StandInServer.ServerHost.Create("http://127.0.0.1:0");
		App.StartAsync().Wait();
		Url = App.Urls.First();
	}

	public void Dispose() { App.StopAsync().Wait(); }
}

[CollectionDefinition("server")]
public class ServerCollection : ICollectionFixture<ServerFixture> { }

// One player process (the stand-in Unity player, Game.dll) driven by typed commands, as a person runs it.
public sealed class PlayerProcess : IDisposable
{
	readonly Process process;
	readonly List<string> lines = new List<string>();
	public readonly string Prefs;

	public PlayerProcess(ServerFixture server, string prefs = null, string google = null)
	{
		// Each process gets a new prefs file unless a path is passed in. Passing one lets a second
		// process start from what the first one saved.
		Prefs = prefs ?? Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".prefs");
		var info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Game.dll") + "\"")
		{
			RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false,
			StandardOutputEncoding = System.Text.Encoding.UTF8,
		};
		info.Environment["GAME_SERVER"] = server.Url;
		info.Environment["GAME_PREFS"] = Prefs;
		// Removed first so an account set in the test runner's own environment never reaches the
		// player. With google null the player runs with none.
		info.Environment.Remove("GAME_GOOGLE_ACCOUNT");
		if (google != null) info.Environment["GAME_GOOGLE_ACCOUNT"] = google;
		process = Process.Start(info);
		// Each command reaches the player as soon as it is written, not when a buffer fills.
		process.StandardInput.AutoFlush = true;
		// The handler is attached before BeginOutputReadLine so no line is lost. PulseAll wakes
		// any Expect blocked on the list.
		process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (lines) { lines.Add(e.Data); Monitor.PulseAll(lines); } };
		process.BeginOutputReadLine();
	}

	public void Send(params string[] commands) { foreach (string c in commands) process.StandardInput.WriteLine(c); }

	// Waits for the next line (after the ones already taken) that contains text; returns it.
	int taken;
	public string Expect(string text, int seconds = 20)
	{
		DateTime end = DateTime.Now.AddSeconds(seconds);
		lock (lines)
		{
			while (true)
			{
				// taken only moves forward. Lines skipped while looking for text are never looked
				// at again, so expectations must follow output order.
				for (; taken < lines.Count; taken++)
					if (lines[taken].Contains(text)) return lines[taken++];
				// The clock is checked first so Wait never gets a negative span. Wait releases the
				// lock while it waits, and false means the time ran out with no new line.
				if (DateTime.Now > end || !Monitor.Wait(lines, end - DateTime.Now))
					throw new Xunit.Sdk.XunitException("no line with '" + text + "' in:\n" + string.Join("\n", lines));
			}
		}
	}

	// Lines of one `show` command.
	public List<string> Show(string filter = "")
	{
		Send("show " + filter);
		var r = new List<string>();
		// Every line of one listing starts with "show: " (6 characters, dropped here) and the
		// listing ends with "show: end".
		for (string l = Expect("show: "); l != "show: end"; l = Expect("show: ")) r.Add(l.Substring(6));
		return r;
	}

	// A player signed in with Google and in the lobby (scene Main), waiting for each window, not a fixed time. A new
	// account (nick given) sets its nickname; google names the account (a new one by default).
	public static PlayerProcess ToLobby(ServerFixture server, string nick, string google = null)
	{
		// By default a fresh account name is used, so every call gets a new account.
		var p = new PlayerProcess(server, google: google ?? "g" + Guid.NewGuid().ToString("N"));
		try
		{
			p.Expect("scene: Login", 60);
			p.Send("click connect_server.connectBtn");
			p.ShownSoon("channelObj", "[panel]");
			p.Send("click channel.select");
			// Only a new account is asked for a nickname; an existing one goes straight on to
			// Main.
			if (nick != null)
			{
				p.ShownSoon("nameSetObj/name", "[input]");
				p.Send("set nameSetObj/name " + nick, "click connect_server.nameSet");
			}
			p.Expect("scene: Main", 60);
			return p;
		}
		catch { p.Dispose(); throw; }
	}

	// Shows until a line with text appears (lists refresh on their own); returns it.
	public string ShownSoon(string filter, string text)
	{
		// Up to 20 shows 500 ms apart, about 10 s plus the time each show takes.
		for (int i = 0; i < 20; i++)
		{
			string line = Show(filter).FirstOrDefault(l => l.Contains(text));
			if (line != null) return line;
			Thread.Sleep(500);
		}
		throw new Xunit.Sdk.XunitException("never shown: " + text);
	}

	// Waits until no shown line with text is left (lists refresh on their own).
	public void GoneSoon(string filter, string text)
	{
		for (int i = 0; i < 20 && Show(filter).Any(l => l.Contains(text)); i++) Thread.Sleep(500);
		// A last show after the loop, so a failure lists the lines still shown.
		Assert.DoesNotContain(Show(filter), l => l.Contains(text));
	}

	public bool Exited(int seconds) { return process.WaitForExit(seconds * 1000); }

	public void Dispose()
	{
		// Kill(true) also ends the process's children. The process may exit between the check and
		// the kill, which throws InvalidOperationException.
		if (!process.HasExited) { try { process.Kill(true); } catch (InvalidOperationException) { } }
		process.Dispose();
	}
}

// What tests name and change on the in-process server.
public static class TestData
{
	// A short unique suffix for names made by one test.
	public static string Tag() { return Guid.NewGuid().ToString("N").Substring(0, 6); }

	// Changes what the server holds for a player (what games, mail and reports elsewhere would have done).
	public static void OnAccount(string nick, Action<StandInServer.Account> change)
	{
		// Runs under the server's lock so the change doesn't race request handlers. An unknown
		// nick hands null to change.
		lock (StandInServer.Backend.Lock) change(StandInServer.Backend.Accounts.Find(a => a.Nick == nick));
	}

	// Swaps what the server answers at L[n] until disposed; null answers 404, as when the backend can't be reached.
	public static IDisposable Answer(int n, Func<StandInServer.Req, string> reply)
	{
		var routes = StandInServer.Backend.routes;
		Func<StandInServer.Req, string> old;
		lock (StandInServer.Backend.Lock)
		{
			old = routes[n];
			if (reply == null) routes.Remove(n); else routes[n] = reply;
		}
		// Disposing puts back the earlier answer, even when the route was removed rather than
		// replaced.
		return new Scope(() => { lock (StandInServer.Backend.Lock) routes[n] = old; });
	}

	sealed class Scope : IDisposable
	{
		readonly Action end;
		public Scope(Action end) { this.end = end; }
		public void Dispose() { end(); }
	}
}
