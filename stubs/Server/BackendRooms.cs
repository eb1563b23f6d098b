// Stand-in for the game's PHP web backend, rooms part: commend (L[49]) and report (L[50]) of a player met in a room.
using System.Collections.Generic;

namespace StandInServer
{
	public partial class Account
	{
		public List<string> Commended = new List<string>(); // nicknames this player commended
		public List<string> Reported = new List<string>();  // nicknames this player reported
		public List<string[]> Reports = new List<string[]>(); // reports against this player: from, type, job, text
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
			Account t = Accounts.Find(x => x.Nick.Length > 0 && Same(x.Nick, nick));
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
		static string Report(Req r)
		{
			Account a = Session(r["i1"], r["i2"]);
			if (a == null) return "ns";
			string nick = d(r["i3"]) ?? "";
			Account t = Accounts.Find(x => x.Nick.Length > 0 && Same(x.Nick, nick));
			if (t == null) return "nu";
			if (t == a) return "me";
			if (a.Reported.Exists(n => Same(n, nick))) return "al";
			a.Reported.Add(t.Nick);
			t.Reports.Add(new[] { a.Nick, d(r["i5"]) ?? "", d(r["i6"]) ?? "", d(r["i4"]) ?? "" });
			return "ok";
		}
	}
}
