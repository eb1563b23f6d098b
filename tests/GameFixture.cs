using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using StandInServer;
using Xunit;

// Sign-in through the game's own login (Google sign-in of an account the server already knows, so no name
// window), for tests that need many players or a player of a given level.
public static class Lobby
{
	public static PlayerProcess Enter(ServerFixture server, string nick, long xp = 0)
	{
		// A fresh Google id per call means a repeated nickname or another fixture never collides
		// with an existing account. The account is added under Backend.Lock before the process
		// starts, so the server finds it at sign-in.
		string google = "g" + Guid.NewGuid().ToString("N");
		lock (Backend.Lock) Backend.Accounts.Add(new Account { GoogleId = google, Nick = nick, Xp = xp });
		return PlayerProcess.ToLobby(server, null, google);
	}

	// The seat number (list_7 row) with this player's nickname, and the job its sprite shows once the game started
	// (in games of 11 the wolf team and the siblings see their partners' cards filled too).
	public static (int seat, int job) OwnSeat(PlayerProcess p, string nick)
	{
		// Up to 40 tries, 500 ms apart (about 20 s), for the seat row and its sprite to appear.
		for (int i = 0; i < 40; i++)
		{
			// playerList/list_7/N/playerStateObj[2]/playLabel[1] [label] NICK
			string name = p.Show("/playLabel[1]").FirstOrDefault(l => l.EndsWith(" [label] " + nick));
			if (name != null)
			{
				// The seat is the path segment after "list_7/", for example
				// "playerList/list_7/3/playerStateObj[2]/..." gives "3".
				string seat = name.Split("list_7/")[1].Split('/')[0];
				// playerList/list_7/N/playSprite[0] [sprite] JOB
				foreach (string l in p.Show("list_7/" + seat + "/playSprite[0]"))
				{
					string[] parts = l.Split(new[] { " [sprite] " }, StringSplitOptions.None);
					// An empty sprite name means the job is not shown yet, so polling goes on.
					if (parts.Length == 2 && parts[1].Length > 0) return (int.Parse(seat), int.Parse(parts[1]));
				}
			}
			Thread.Sleep(500);
		}
		p.Expect("\u0001", 1); // fails with everything the player printed
		return (0, 0);
	}
}

// One game of 7 for the whole test run: its own server, 7 signed-in players; Players[0] makes a 7-seat room, the
// others join it from the lobby, Players[0] (the master) starts. Seats[i]/Jobs[i]: what player i saw as its own
// seat and job when the game started. A subclass plays a game of another size and mode (Game11Fixture).
public class GameFixture : IDisposable
{
	public readonly ServerFixture Server = new ServerFixture();
	public readonly List<PlayerProcess> Players = new List<PlayerProcess>();
	public readonly List<string> Nicks = new List<string>();
	public readonly int[] Seats, Jobs;
	public readonly string Room;

	public GameFixture() : this(7, 0) { }

	// seats 7 or 11, mode 0 (normal) or 1 (11 seats, the line-up drawn from the seed's [1..]). Rooms of 11 are made
	// and entered from level 16 on (xp 13600).
	protected GameFixture(int seats, int mode)
	{
		Seats = new int[seats];
		Jobs = new int[seats];
		string tag = Guid.NewGuid().ToString("N").Substring(0, 5);
		Room = "게임" + tag;
		try
		{
			for (int i = 0; i < seats; i++)
			{
				Nicks.Add("p" + i + tag);
				// 20000 xp is above the 13600 that rooms of 11 need; games of 7 need no level.
				Players.Add(Lobby.Enter(Server, Nicks[i], seats == 11 ? 20000 : 0));
			}
			PlayerProcess master = Players[0];
			master.Send("click roomMake.roomMakeOpen roomMake/dialog");
			// A new room defaults to 7 seats and mode 0, so count and mode are set only for other
			// sizes.
			if (seats != 7) master.Send("click roomMake.countSet " + seats, "click roomMake.modeSet " + mode);
			master.Send("set titleInput " + Room, "click roomMake.roomMakeBtn");
			master.Expect("scene: Play", 60);
			foreach (PlayerProcess p in Players.Skip(1))
			{
				p.ShownSoon("roomRow", "[label] " + Room);
				// The enter button takes "seats_mode", for example "11_1".
				p.Send("click roomList_public.publicRoomEnter " + seats + "_" + mode);
				p.Expect("scene: Play", 60);
			}
			// Every player sees every player in a seat row (a client that still shows an empty seat cancels the start).
			foreach (PlayerProcess p in Players) foreach (string n in Nicks) p.ShownSoon("waitLabel[0]", n);
			master.Send("click play_exit_button.startBtn");
			for (int i = 0; i < seats; i++)
			{
				// The seat and job are read only after the start line, because the job sprite is
				// filled once the game starts.
				Players[i].ShownSoon("Chat_wait/grid", "곧 게임이 시작됩니다.");
				(Seats[i], Jobs[i]) = Lobby.OwnSeat(Players[i], Nicks[i]);
			}
		}
		catch
		{
			// A throwing constructor leaves no instance for anyone to dispose, so the players and
			// server started so far are closed here.
			Dispose();
			throw;
		}
	}

	public void Dispose()
	{
		// Players close before the server they are connected to.
		foreach (PlayerProcess p in Players) p.Dispose();
		Server.Dispose();
	}
}

[CollectionDefinition("game")]
[TestCaseOrderer("GameStepOrderer", "Tests")]
public class GameCollection : ICollectionFixture<GameFixture> { }

// One game of 11, mode 1, for the whole test run (the night skills that only 11-seat games deal).
public sealed class Game11Fixture : GameFixture
{
	public Game11Fixture() : base(11, 1) { }
}

[CollectionDefinition("game11")]
[TestCaseOrderer("GameStepOrderer", "Tests")]
public class Game11Collection : ICollectionFixture<Game11Fixture> { }
