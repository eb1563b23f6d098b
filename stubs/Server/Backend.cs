// Stand-in for the game's PHP web backend (U.R().L[n] and ChatCliant's u/tu URLs): sign-in path, accounts in memory.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace StandInServer
{
	// One player account. Fields are plain values; replies encode them as the client expects.
	public partial class Account
	{
		public string Email = "";      // email accounts (L[93]); "" for Google accounts
		public string Password = "";
		public string GoogleId = "";   // Google accounts; "" for email accounts
		public string Key;             // current email-login key (L[92]); null when no session
		public bool Online;            // a session is open (L[92] / Google sign-in; ended by L[56])
		public string Nick = "";
		public long Xp, Gold = 1000, Pink = 10, Fame;
		public string Label = "0";     // equipped name plate id
		public string Color = "1/1/1"; // nickname colour "r/g/b"
		public int Win7, Lose7, Win11, Lose11;
		public List<string> Friends = new List<string>(); // friends' nicknames (their Photon Chat user ids)
	}

	// Form fields of a request (i1, i2, ...); a missing field reads as "".
	public class Req
	{
		readonly IFormCollection form;
		public Req(IFormCollection f) { form = f; }
		public string this[string key] { get { return form != null && form.ContainsKey(key) ? form[key].ToString() : ""; } }
	}

	public static partial class Backend
	{
		public static readonly string[] unit = { "#0#", "#1#", "#2#" };
		public static readonly object Lock = new object();
		public static readonly List<Account> Accounts = new List<Account>();
		public static readonly Dictionary<int, Func<Req, string>> routes = new Dictionary<int, Func<Req, string>>();

		// Same pair as Manager.e / Manager.d. d returns null for text that is not Base64.
		public static string e(object s) { return Convert.ToBase64String(Encoding.UTF8.GetBytes(s.ToString())); }
		public static string d(string s)
		{
			try { return Encoding.UTF8.GetString(Convert.FromBase64String(s)); }
			catch (FormatException) { return null; }
		}

		public static void Map(WebApplication app)
		{
			routes[3] = AccountData;
			routes[4] = SetNick;
			routes[36] = Badge;
			routes[56] = EndSession;
			routes[67] = FriendList;
			routes[92] = EmailLogin;
			routes[93] = Register;
			MapTables();
			MapRooms();
			MapGame();
			MapSocial();
			MapShop();
			MapGuild();

			app.MapMethods("/L/{n:int}", new[] { "GET", "POST" }, async (HttpContext ctx, int n) =>
			{
				Func<Req, string> h;
				if (!routes.TryGetValue(n, out h)) return Results.NotFound();
				IFormCollection form = ctx.Request.HasFormContentType ? await ctx.Request.ReadFormAsync() : null;
				string reply;
				lock (Lock) reply = h(new Req(form));
				return Results.Text(reply, "text/plain; charset=utf-8");
			});
			// ChatCliant.u: "version/accounts/online"; ChatCliant.tu: "ok" + server Unix time in seconds.
			app.MapGet("/u", () => { lock (Lock) return Results.Text("1.0/" + Accounts.Count + "/" + Accounts.FindAll(a => a.Online).Count, "text/plain; charset=utf-8"); });
			app.MapGet("/tu", () => Results.Text("ok" + DateTimeOffset.UtcNow.ToUnixTimeSeconds(), "text/plain; charset=utf-8"));
		}

		// Each area of the game registers its routes in its own file.
		static partial void MapRooms();
		static partial void MapGame();
		static partial void MapSocial();
		static partial void MapShop();
		static partial void MapGuild();

		public static string Join(IEnumerable<string> fields, int level) { return string.Join(unit[level], fields); }

		// The account of a live session: (e(email), key from L[92]) or (e(googleId), e("google")). Call under Lock.
		public static Account Session(string i1, string i2)
		{
			string id = d(i1);
			if (string.IsNullOrEmpty(id)) return null;
			if (d(i2) == "google")
				return Accounts.Find(a => a.GoogleId == id && a.Online);
			return Accounts.Find(a => a.Email.Length > 0 && Same(a.Email, id) && a.Key != null && a.Key == i2);
		}

		// Google sign-in: Google vouches for the id, so the account is made on first sign-in and the session opens.
		static Account GoogleSignIn(string i1, string i2)
		{
			string id = d(i1);
			if (string.IsNullOrEmpty(id) || d(i2) != "google") return null;
			Account a = Accounts.Find(x => x.GoogleId == id);
			if (a == null) { a = new Account { GoogleId = id }; Accounts.Add(a); }
			a.Online = true;
			return a;
		}

		static bool Same(string x, string y) { return string.Equals(x, y, StringComparison.OrdinalIgnoreCase); }
		static Account ByEmail(string email) { return Accounts.Find(a => a.Email.Length > 0 && Same(a.Email, email)); }
		static bool NickOk(string n) { return Regex.IsMatch(n, "^[가-힣A-Za-z0-9]+$"); }
		public static Account ByNick(string nick) { return Accounts.Find(a => a.Nick.Length > 0 && Same(a.Nick, nick.Trim())); }
		static bool NickTaken(string n, Account self) { return Accounts.Exists(a => a != self && a.Nick.Length > 0 && Same(a.Nick, n)); }

		// L[67] friend list: ok + e(nickname) U2 for each friend.
		static string FriendList(Req r)
		{
			Account a = Session(r["i1"], r["i2"]);
			if (a == null) return "ns";
			var sb = new StringBuilder("ok");
			foreach (string f in a.Friends) sb.Append(e(f)).Append(unit[2]);
			return sb.ToString();
		}

		// L[93] register: i1 email, i2 password, i3 confirmation, i4 nickname, all raw.
		static string Register(Req r)
		{
			string email = r["i1"].Trim(), pw = r["i2"], pc = r["i3"], nick = r["i4"].Trim();
			if (!Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$")) return "ni";
			if (pw.Length == 0) return "np";
			if (pc.Length == 0) return "nc";
			if (pw != pc) return "ne";
			if (ByEmail(email) != null) return "ex";
			// A nickname that is not allowed or taken is left unset: L[3] then answers nm and the name window asks again.
			Accounts.Add(new Account { Email = email, Password = pw, Nick = NickOk(nick) && !NickTaken(nick, null) ? nick : "" });
			return "ok";
		}

		// L[92] email login: i1 e(email), i2 e(password). ok + e(email) U2 key: the session credentials.
		static string EmailLogin(Req r)
		{
			string email = d(r["i1"]) ?? "", pw = d(r["i2"]) ?? "";
			if (email.Length == 0) return "ne";
			if (pw.Length == 0) return "np";
			Account a = ByEmail(email);
			if (a == null) return "em";
			if (a.Password != pw) return "ps";
			a.Key = Guid.NewGuid().ToString("N");
			a.Online = true;
			return "ok" + e(a.Email) + unit[2] + a.Key;
		}

		// L[3] account data for ui[2]..ui[12].
		static string AccountData(Req r)
		{
			Account a = d(r["i2"]) == "google" ? GoogleSignIn(r["i1"], r["i2"]) : Session(r["i1"], r["i2"]);
			if (a == null) return "ns";
			if (a.Nick.Length == 0) return "nm";
			return "ok" + Join(new[] {
				e(a.Nick), a.Xp.ToString(), a.Gold.ToString(), a.Pink.ToString(), e(a.Label), e(a.Color),
				e(a.Win7), e(a.Lose7), e(a.Win11), e(a.Lose11), a.Fame.ToString() }, 2);
		}

		// L[4] set nickname: i3 raw nickname.
		static string SetNick(Req r)
		{
			Account a = Session(r["i1"], r["i2"]);
			if (a == null) return "ns";
			string nick = r["i3"].Trim();
			if (!NickOk(nick)) return "uu";
			if (NickTaken(nick, a)) return "dp";
			a.Nick = nick;
			return "ok";
		}

		// L[56] end of session.
		static string EndSession(Req r)
		{
			Account a = Session(r["i1"], r["i2"]);
			if (a == null) return "ns";
			a.Key = null;
			a.Online = false;
			return "ok";
		}

		// Badge events (seed data): type i/d/a (ChatCliant.brList[0..2]), notice, reward, running [From, Until); the reply shows the last day.
		class BadgeEvent { public string T, Notice, Reward; public DateTime From, Until; }
		static readonly DateTime started = DateTime.Today;
		static readonly BadgeEvent[] badges = {
			new BadgeEvent { T = "d", Notice = "핑크 다이아 두 배 이벤트", Reward = "승리할 때마다 핑크 다이아 2개", From = started.AddDays(-1), Until = started.AddDays(7) },
			new BadgeEvent { T = "i", Notice = "출석 이벤트", Reward = "출석할 때마다 아이템 상자", From = started.AddDays(-3), Until = started.AddDays(14) },
			new BadgeEvent { T = "a", Notice = "새 직업 추적자 등장", Reward = "추적자로 승리하면 명성 2배", From = started.AddDays(7), Until = started.AddDays(30) },
		};

		// L[36] badge: the running event that ends first. Answers a live session, a Google sign-in (sent before L[3])
		// and the e(email)/e(password) pair (sent before L[92]); opens no session.
		static string Badge(Req r)
		{
			string id = d(r["i1"]) ?? "", pw = d(r["i2"]);
			Account b = ByEmail(id);
			bool known = Session(r["i1"], r["i2"]) != null || (id.Length > 0 && pw == "google") || (b != null && b.Password == pw);
			if (!known) return "ns";
			DateTime now = DateTime.Now;
			BadgeEvent best = null;
			foreach (BadgeEvent ev in badges)
				if (ev.From <= now && now < ev.Until && (best == null || ev.Until < best.Until)) best = ev;
			if (best == null) return "no";
			return "ok" + Join(new[] { e(best.T), e(best.Notice), e(best.Reward), e(best.Until.AddDays(-1).ToString("yyyy-MM-dd")) }, 2);
		}
	}
}
