// Stand-in for the game's PHP web backend, rooms part: commend (L[49]) and report (L[50]) of a player met in a room.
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
			routes[49] = Commend;
			routes[50] = Report;
		}

		// L[49] commend: i3 e(nickname), i4 e(job sprite). ok / al already / gd no pink / me oneself.
		static string Commend(Req r)
		{
			Account a = Session(r["i1"], r["i2"]);
			if (a == null) return "ns";
			string nick = d(r["i3"]) ?? "";
			Account t = ByNick(nick);
			if (t == null) return "nu";
			if (t == a) return "me";
			if (a.Commended.Exists(n => Same(n, nick))) return "al";
			if (a.Pink < CommendPrice) return "gd";
			a.Pink -= CommendPrice;
			t.Fame++;
			a.Commended.Add(t.Nick);
			return "ok";
		}

		// L[50] report: i3 e(nickname), i4 e(text), i5 e(type), i6 e(job sprite). ok / al already / me oneself.
		// The reports make the trial's cases (L[51]).
		static string Report(Req r)
		{
			Account a = Session(r["i1"], r["i2"]);
			if (a == null) return "ns";
			string nick = d(r["i3"]) ?? "";
			Account t = ByNick(nick);
			if (t == null) return "nu";
			if (t == a) return "me";
			if (a.Reported.Exists(n => Same(n, nick))) return "al";
			a.Reported.Add(t.Nick);
			int kind;
			int.TryParse(d(r["i5"]), out kind);
			Reports.Add(new Report { From = a.Nick, To = t.Nick, Kind = kind, Text = d(r["i4"]) ?? "" });
			return "ok";
		}
	}
}
