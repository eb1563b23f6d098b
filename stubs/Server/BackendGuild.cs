// Stand-in for the game's PHP web backend, guild area: guilds (L[69]-L[74], L[76]-L[90]), my guild's name and emblem
// for Manager.update_guild (L[75]), the guild board (L[106], L[107]) and the info window's per-job stats and job
// enchant (L[19], L[20]). Guild chat lines travel over the Photon Chat relay; the board keeps their history.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace StandInServer
{
	public partial class Account
	{
		public GuildRec Guild;              // the guild this account is in, or null
		public long GuildGold, GuildPink;   // what it has given to that guild
		public DateTime GuildSeen = DateTime.UtcNow; // last guild request (the member list's "last seen")
		public JobRec[] JobRecs = JobRec.All();      // per job number: xp, record, enchant level
	}

	public class JobRec
	{
		public int Xp, Win, Lose, Gem;
		public static JobRec[] All()
		{
			var r = new JobRec[Backend.Jobs.GetLength(0)];
			for (int i = 0; i < r.Length; i++) r[i] = new JobRec();
			return r;
		}
	}

	public class GuildRec
	{
		public string Name, Notice = "", Emblem = "";
		public Account Master;
		public long Gold, Pink;                                   // the guild's funds (donations)
		public readonly int[] Opened = new int[Backend.GuildSlotPrice.Length]; // member slots bought per store row
		public readonly List<Account> Members = new List<Account>();
		public readonly Dictionary<string, DateTime> Emblems = new Dictionary<string, DateTime>(); // owned id -> bought
		public readonly List<(Account who, string text, DateTime at)> Board = new List<(Account, string, DateTime)>();
		public int Max { get { return Backend.GuildBase + Opened.Sum(); } }
	}

	// An application (a player asks a guild) or an invitation (a guild asks a player).
	public class GuildAsk { public int Id; public GuildRec Guild; public Account Who; public bool Invite; }

	public static partial class Backend
	{
		public const int GuildBase = 20, GuildCreateLv = 50, GuildDonateLv = 30, GuildEmblemCount = 8, GuildEmblemPrice = 500;
		public const int GuildSlotsPerRow = 5, GuildBoardShown = 30;
		public static readonly int[] GuildSlotPrice = { 300, 600 };   // guild gold per member slot, by store row
		public static readonly List<GuildRec> Guilds = new List<GuildRec>();
		public static readonly List<GuildAsk> GuildAsks = new List<GuildAsk>();
		static int guildAskId;
		// Job enchant: costs 10 pink diamonds per next level; succeeds with chance 1 - level/10 (level 0 always).
		public static Func<double> JobEnchantRoll = () => Random.Shared.NextDouble();

		static partial void MapGuild()
		{
			routes[19] = GuildReq(JobStats);
			routes[20] = GuildReq(JobEnchant);
			routes[69] = GuildReq(GuildCreate);
			routes[70] = GuildReq(GuildState);
			routes[71] = GuildReq(GuildDonate);
			routes[72] = GuildReq(GuildApply);
			routes[73] = GuildReq(GuildMyAsks);
			routes[74] = GuildReq((a, r) => GuildDrop(a, r["i3"], false) ? "ok" : "ex");
			routes[75] = GuildReq((a, r) => a.Guild == null ? "ex" : "ok" + e(a.Guild.Name) + unit[2] + e(a.Guild.Emblem) + unit[2]);
			routes[76] = GuildReq(GuildMaster((a, g, r) => { g.Notice = r["i3"]; return "ok"; }));
			routes[77] = GuildReq(GuildMaster(GuildApplicants));
			routes[78] = GuildReq(GuildMaster(GuildInvite));
			routes[79] = GuildReq(GuildMaster(GuildKick));
			routes[80] = GuildReq(GuildMaster(GuildHandOver));
			routes[81] = GuildReq(GuildInviteAccept);
			routes[82] = GuildReq((a, r) => GuildDrop(a, r["i3"], true) ? "ok" : "ex");
			routes[83] = GuildReq(GuildMaster(GuildApplicantAccept));
			routes[84] = GuildReq(GuildMaster((a, g, r) => GuildAsks.RemoveAll(x => x.Id.ToString() == r["i3"] && x.Guild == g && !x.Invite) > 0 ? "ok" : "ex"));
			routes[85] = GuildReq(GuildLeave);
			routes[86] = GuildReq(GuildMember(GuildEmblems));
			routes[87] = GuildReq(GuildMember((a, g, r) => { if (!g.Emblems.ContainsKey(r["i3"])) return "nt"; g.Emblem = r["i3"]; return "ok"; }));
			routes[88] = GuildReq(GuildMember(GuildEmblemBuy));
			routes[89] = GuildReq(GuildMember(GuildSlots));
			routes[90] = GuildReq(GuildMember(GuildSlotBuy));
			routes[106] = GuildReq(GuildMember(GuildBoardWrite));
			routes[107] = GuildReq(GuildBoard);
		}

		// Every guild request comes from a live session; it also marks the account as seen.
		static Func<Req, string> GuildReq(Func<Account, Req, string> h)
		{
			return r =>
			{
				Account a = Session(r["i1"], r["i2"]);
				if (a == null) return "ns";
				a.GuildSeen = DateTime.UtcNow;
				return h(a, r);
			};
		}
		static Func<Account, Req, string> GuildMember(Func<Account, GuildRec, Req, string> h) { return (a, r) => a.Guild == null ? "ex" : h(a, a.Guild, r); }
		static Func<Account, Req, string> GuildMaster(Func<Account, GuildRec, Req, string> h) { return (a, r) => a.Guild == null || a.Guild.Master != a ? "nt" : h(a, a.Guild, r); }

		// Same rule as Manager.lv_func: level L needs 50*L*(L+1) xp, at most 60.
		public static int GuildLevel(long xp) { int lv = 0; while (lv < 60 && 50L * (lv + 1) * (lv + 2) <= xp) lv++; return lv; }


		static void GuildJoin(GuildRec g, Account a)
		{
			a.Guild = g;
			a.GuildGold = a.GuildPink = 0;
			g.Members.Add(a);
			GuildAsks.RemoveAll(x => x.Who == a);
		}

		static void GuildPart(GuildRec g, Account a)
		{
			g.Members.Remove(a);
			a.Guild = null;
		}

		// L[19] per-job stats: one e("xp/wins,losses/enchant/job name") per job, in job number order.
		static string JobStats(Account a, Req r)
		{
			var sb = new StringBuilder("ok");
			for (int j = 0; j < a.JobRecs.Length; j++)
			{
				JobRec k = a.JobRecs[j];
				sb.Append(e(k.Xp + "/" + k.Win + "," + k.Lose + "/" + k.Gem + "/" + Jobs[j, 0])).Append(unit[2]);
			}
			return sb.ToString();
		}

		// L[20] enchant job i3: su / fa (the diamonds are spent either way) / gd (not enough pink diamonds).
		static string JobEnchant(Account a, Req r)
		{
			if (!int.TryParse(r["i3"], out int j) || j < 0 || j >= a.JobRecs.Length) return "nt";
			JobRec k = a.JobRecs[j];
			if (k.Gem + 1 >= JobReward.Length) return "mx";
			int cost = 10 * (k.Gem + 1);
			if (a.Pink < cost) return "gd";
			a.Pink -= cost;
			if (JobEnchantRoll() >= 1 - k.Gem / 10.0) return "fa";
			k.Gem++;
			return "su";
		}

		// L[69] create guild named i3.
		static string GuildCreate(Account a, Req r)
		{
			string name = r["i3"].Trim();
			if (name.Length == 0) return "nn";
			if (GuildLevel(a.Xp) < GuildCreateLv) return "lv";
			if (a.Guild != null) return "al";
			if (Guilds.Exists(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase))) return "ex";
			var g = new GuildRec { Name = name, Master = a };
			Guilds.Add(g);
			GuildJoin(g, a);
			return "ok";
		}

		// L[70] my guild: name, notice, master, gold, pink diamonds, max members, members (xp, name, plate, colour,
		// gold and diamonds given, level icon, seconds since last seen; 0 while online).
		static string GuildState(Account a, Req r)
		{
			GuildRec g = a.Guild;
			if (g == null) return "ex";
			var members = new StringBuilder();
			DateTime now = DateTime.UtcNow;
			foreach (Account m in g.Members)
			{
				long seen = m.Online ? 0 : (long)(now - m.GuildSeen).TotalSeconds;
				members.Append(string.Join(unit[0], Raw(m.Xp), e(m.Nick), e(m.Label), e(m.Color), Raw(m.GuildGold), Raw(m.GuildPink),
					e(GuildLevel(m.Xp)), e(seen))).Append(unit[1]);
			}
			return "ok" + string.Join(unit[2], e(g.Name), e(g.Notice), e(g.Master.Nick), Raw(g.Gold), Raw(g.Pink), e(g.Max), members.ToString()) + unit[2];
		}

		// L[71] donate: i3 1 gold / 2 pink diamonds, i4 amount.
		static string GuildDonate(Account a, Req r)
		{
			if (a.Guild == null) return "ex";
			if (GuildLevel(a.Xp) < GuildDonateLv) return "lv";
			if (!long.TryParse(r["i4"], out long n) || n <= 0) return "nt";
			bool gold = r["i3"] == "1";
			if (!gold && r["i3"] != "2") return "nt";
			if (n > (gold ? a.Gold : a.Pink)) return "gd";
			if (gold) { a.Gold -= n; a.GuildGold += n; a.Guild.Gold += n; }
			else { a.Pink -= n; a.GuildPink += n; a.Guild.Pink += n; }
			return "ok";
		}

		// L[72] apply to the guild named i3.
		static string GuildApply(Account a, Req r)
		{
			GuildRec g = Guilds.Find(x => string.Equals(x.Name, r["i3"].Trim(), StringComparison.OrdinalIgnoreCase));
			if (g == null) return "ex";
			if (a.Guild != null) return "al";
			if (!GuildAsks.Exists(x => x.Who == a && x.Guild == g && !x.Invite))
				GuildAsks.Add(new GuildAsk { Id = ++guildAskId, Guild = g, Who = a });
			return "ok";
		}

		// L[73] my invitations U2 my applications U2; each: e(id) U0 e(guild name) U1.
		static string GuildMyAsks(Account a, Req r)
		{
			var sb = new StringBuilder("ok");
			foreach (bool invite in new[] { true, false })
			{
				foreach (GuildAsk x in GuildAsks.Where(x => x.Who == a && x.Invite == invite))
					sb.Append(e(x.Id)).Append(unit[0]).Append(e(x.Guild.Name)).Append(unit[1]);
				sb.Append(unit[2]);
			}
			return sb.ToString();
		}

		// L[74] cancel my application / L[82] decline an invitation, by id.
		static bool GuildDrop(Account a, string id, bool invite)
		{
			return GuildAsks.RemoveAll(x => x.Id.ToString() == id && x.Who == a && x.Invite == invite) > 0;
		}

		// L[77] applicants to my guild: e(id) U1 e(name) U2 each.
		static string GuildApplicants(Account a, GuildRec g, Req r)
		{
			var sb = new StringBuilder("ok");
			foreach (GuildAsk x in GuildAsks.Where(x => x.Guild == g && !x.Invite))
				sb.Append(e(x.Id)).Append(unit[1]).Append(e(x.Who.Nick)).Append(unit[2]);
			return sb.ToString();
		}

		// L[78] invite the player named i3.
		static string GuildInvite(Account a, GuildRec g, Req r)
		{
			Account t = ByNick(r["i3"]);
			if (t == null) return "ex";
			if (t.Guild != null) return "al";
			if (!GuildAsks.Exists(x => x.Who == t && x.Guild == g && x.Invite))
				GuildAsks.Add(new GuildAsk { Id = ++guildAskId, Guild = g, Who = t, Invite = true });
			return "ok";
		}

		// L[79] kick the member named i3.
		static string GuildKick(Account a, GuildRec g, Req r)
		{
			Account t = ByNick(r["i3"]);
			if (t == null || t.Guild != g) return "ex";
			if (t == g.Master) return "mm";
			GuildPart(g, t);
			return "ok";
		}

		// L[80] hand the master's role to the member named i3.
		static string GuildHandOver(Account a, GuildRec g, Req r)
		{
			Account t = ByNick(r["i3"]);
			if (t == null || t.Guild != g || t == a) return "ex";
			g.Master = t;
			return "ok";
		}

		// L[81] accept invitation i3.
		static string GuildInviteAccept(Account a, Req r)
		{
			GuildAsk x = GuildAsks.Find(y => y.Id.ToString() == r["i3"] && y.Who == a && y.Invite);
			if (x == null) return "ex";
			if (a.Guild != null) return "al";
			if (x.Guild.Members.Count >= x.Guild.Max) return "fu";
			GuildJoin(x.Guild, a);
			return "ok";
		}

		// L[83] accept application i3.
		static string GuildApplicantAccept(Account a, GuildRec g, Req r)
		{
			GuildAsk x = GuildAsks.Find(y => y.Id.ToString() == r["i3"] && y.Guild == g && !y.Invite);
			if (x == null) return "ex";
			if (x.Who.Guild != null) { GuildAsks.Remove(x); return "al"; }
			if (g.Members.Count >= g.Max) return "fu";
			GuildJoin(g, x.Who);
			return "ok";
		}

		// L[85] leave my guild; the master cannot.
		static string GuildLeave(Account a, Req r)
		{
			if (a.Guild == null) return "ex";
			if (a.Guild.Master == a) return "ma";
			GuildPart(a.Guild, a);
			return "ok";
		}

		// L[86] owned emblems: e("yyyy-MM-dd " + id) U2 each (the client drops the 11 date characters).
		static string GuildEmblems(Account a, GuildRec g, Req r)
		{
			var sb = new StringBuilder("ok");
			foreach (var x in g.Emblems) sb.Append(e(x.Value.ToString("yyyy-MM-dd ") + x.Key)).Append(unit[2]);
			return sb.ToString();
		}

		// L[88] buy emblem i3 ("1".."8") with guild gold.
		static string GuildEmblemBuy(Account a, GuildRec g, Req r)
		{
			if (!int.TryParse(r["i3"], out int n) || n < 1 || n > GuildEmblemCount || n.ToString() != r["i3"]) return "nt";
			if (g.Emblems.ContainsKey(r["i3"])) return "al";
			if (g.Gold < GuildEmblemPrice) return "st";
			g.Gold -= GuildEmblemPrice;
			g.Emblems[r["i3"]] = DateTime.UtcNow;
			return "ok";
		}

		// L[89] member-slot store: per row e(slots opened) U1 e(price) U2.
		static string GuildSlots(Account a, GuildRec g, Req r)
		{
			var sb = new StringBuilder("ok");
			for (int i = 0; i < GuildSlotPrice.Length; i++) sb.Append(e(g.Opened[i])).Append(unit[1]).Append(e(GuildSlotPrice[i])).Append(unit[2]);
			return sb.ToString();
		}

		// L[90] buy the next member slot, in row i3 (the row of the first slot not opened).
		static string GuildSlotBuy(Account a, GuildRec g, Req r)
		{
			int next = Array.FindIndex(g.Opened, n => n < GuildSlotsPerRow);
			if (next < 0 || r["i3"] != next.ToString()) return "fa";
			if (g.Gold < GuildSlotPrice[next]) return "gd";
			g.Gold -= GuildSlotPrice[next];
			g.Opened[next]++;
			return "ok";
		}

		// L[106] a guild chat line for the board.
		static string GuildBoardWrite(Account a, GuildRec g, Req r)
		{
			if (r["i3"].Length == 0) return "nt";
			g.Board.Add((a, r["i3"], DateTime.UtcNow));
			return "ok";
		}

		// L[107] the board, newest first: xp U1 e(name) U1 e(plate) U1 U1 e(text) U1 e(merit) U1 e(seconds ago) U2 (as L[104]).
		static string GuildBoard(Account a, Req r)
		{
			var sb = new StringBuilder("ok");
			if (a.Guild == null) return sb.ToString();
			DateTime now = DateTime.UtcNow;
			foreach (var l in Enumerable.Reverse(a.Guild.Board).Take(GuildBoardShown))
				sb.Append(string.Join(unit[1], Raw(l.who.Xp), e(l.who.Nick), e(l.who.Label), "", e(l.text),
					Merit(l.who), e((long)(now - l.at).TotalSeconds))).Append(unit[2]);
			return sb.ToString();
		}
	}
}
