// Stand-in for the game's PHP web backend, rooms part: commend (L[49]) and report (L[50]) of a player met in a room.
using System;
using System.Collections.Generic;

namespace StandInServer
{
	public partial class Account
	{
		public List<string> Commended = new List<string>(); // nicknames this player commended
		public List<string> Reported = new List<string>();  // nicknames this player reported
	}

	public static partial class Backend
	{
		public const long CommendPrice = 1; // pink diamonds a commend costs; the commended player gains 1 fame

		static partial void MapRooms()
		{
			routes[49] = AboutPlayer(Commend);
			routes[50] = AboutPlayer(Report);
		}

		// A request about another player met in a room (i3 e(nickname)): ns no session / nu no such player / me oneself.
		static Func<Req, string> AboutPlayer(Func<Account, Account, Req, string> act)
		{
			return r =>
			{
				Account a = Session(r["i1"], r["i2"]);
				if (a == null) return "ns";
				Account t = ByNick(d(r["i3"]) ?? "");
				if (t == null) return "nu";
				if (t == a) return "me";
				return act(a, t, r);
			};
		}

		// L[49] commend: i4 e(job sprite). ok / al already / gd no pink.
		static string Commend(Account a, Account t, Req r)
		{
			if (a.Commended.Exists(n => Same(n, t.Nick))) return "al";
			if (a.Pink < CommendPrice) return "gd";
			a.Pink -= CommendPrice;
			t.Fame++;
			a.Commended.Add(t.Nick);
			return "ok";
		}

		// L[50] report: i4 e(text), i5 e(type), i6 e(job sprite). ok / al already. The reports make the trial's cases (L[51]).
		static string Report(Account a, Account t, Req r)
		{
			if (a.Reported.Exists(n => Same(n, t.Nick))) return "al";
			a.Reported.Add(t.Nick);
			int kind;
			int.TryParse(d(r["i5"]), out kind);
			Reports.Add(new Report { From = a.Nick, To = t.Nick, Kind = kind, Text = d(r["i4"]) ?? "" });
			return "ok";
		}
	}
}
