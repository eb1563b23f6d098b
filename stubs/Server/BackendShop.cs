// Stand-in for the game's PHP web backend: shop (pink-diamond exchange, item store, label store, nickname and colour
// change), inventory (items, labels, slot expansion), ranking and search, the jury trial, and the my-info reloads.
// All prices are in-game currency, checked here; balances change only here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace StandInServer
{
	public partial class Account
	{
		public List<string> Labels = new List<string>();   // owned name plates (the basic plate "1" is not stored)
		public int LabelSlots = 5;
		public List<string[]> Items = new List<string[]> { new[] { "it1", "3" }, new[] { "it4", "1" } }; // sprite, count: a starter pack
		public int ItemSlots = 4;
		public List<string> Judged = new List<string>();   // defendants whose case this account has judged
	}

	// A report against a player (made in the play room), and a juror's verdict on a case.
	public class Report { public string From, To, Text; public int Kind; }
	public class Verdict { public string Juror, Defendant, Opinion, Code; }

	public static partial class Backend
	{
		public static readonly List<Report> Reports = new List<Report>();
		public static readonly List<Verdict> Verdicts = new List<Verdict>();

		// Seed catalogue. Exchange: gold per pink diamond when buying, fee taken when selling.
		public const int DiaPrice = 100, DiaFee = 10, NickPrice = 500, ColorPrice = 300, MaxLabelSlots = 11, MaxItemSlots = 12;
		static int DiaSell { get { return DiaPrice * (100 - DiaFee) / 100; } }
		// Label id -> price in pink diamonds; the store shows six of them, changing every three hours.
		static readonly string[,] LabelShop = { { "2", "3" }, { "3", "3" }, { "4", "5" }, { "5", "5" }, { "6", "8" }, { "7", "8" }, { "8", "10" }, { "9", "12" }, { "10", "15" } };
		const int LabelsOnSale = 6, LabelPeriod = 3 * 3600;
		// Item sprite, name, description, price, pack count, currency.
		static readonly string[][] ItemShop = {
			new[] { "it1", "확성기", "전체 채팅에 한 번 크게 말합니다.", "300", "5", "gold" },
			new[] { "it2", "경험치 부스터", "한 게임 동안 경험치 두 배.", "5", "1", "diamond" },
			new[] { "it3", "이름표 상자", "무작위 라벨 하나.", "20", "0", "fame" },
			new[] { "it4", "직업 선택권", "다음 게임에서 직업을 고릅니다.", "10", "1", "diamond" },
			new[] { "it0", "", "", "0", "0", "gold" }, // empty slot
		};

		// Mail lives in the social area: it says whether a player has unread mail.
		static partial void NewMail(Account a, ref bool has);

		static partial void MapShop()
		{
			routes[11] = Rank;
			routes[13] = r => "ok" + string.Concat(OnSale().Select(i => e(LabelShop[i, 0]) + unit[1] + e(LabelShop[i, 1]) + unit[2]));
			routes[14] = BuyLabel;
			routes[15] = r => "ok" + e(LabelPeriod - DateTimeOffset.UtcNow.ToUnixTimeSeconds() % LabelPeriod);
			routes[17] = r => Me(r, a => "ok" + e(Reports.Count(x => Same(x.To, a.Nick))));
			routes[18] = r => Me(r, a => "ok" + (a.Xp >= MaxLvXp ? Merit(a) : ""));
			routes[21] = r => "ok" + Join(new[] { e(DiaSell), e(DiaPrice), e(DiaFee) }, 2);
			routes[22] = r => Me(r, a => Qty(r) <= 0 ? "no" : Pay(a, Qty(r) * DiaPrice, () => a.Pink += Qty(r), true));
			routes[23] = r => Me(r, a => {
				if (Qty(r) <= 0) return "no";
				if (a.Pink < Qty(r)) return "gd";
				a.Pink -= Qty(r); a.Gold += Qty(r) * DiaSell; return "ok";
			});
			routes[24] = r => Me(r, a => "ok" + e(a.LabelSlots) + unit[2] + string.Concat(a.Labels.Select(l => e(l) + unit[2])));
			routes[25] = r => Me(r, a => {
				string id = r["i3"];
				if (id != "1" && !a.Labels.Contains(id)) return "ex";
				a.Label = id; return "ok";
			});
			routes[26] = r => "ok" + Slots(5, MaxLabelSlots, 200);
			routes[27] = r => Me(r, a => a.LabelSlots >= MaxLabelSlots ? "mx" : Pay(a, (a.LabelSlots - 4) * 200, () => a.LabelSlots++));
			routes[28] = r => Me(r, a => {
				string id = r["i3"];
				if (!a.Labels.Remove(id)) return "ex";
				if (a.Label == id) a.Label = "1";
				return "ok";
			});
			routes[37] = r => "ok" + e(ColorPrice);
			routes[38] = r => Me(r, a => {
				string c = d(r["i3"]) ?? "";
				if (c.Split('/').Length != 3 || !c.Split('/').All(x => float.TryParse(x, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float v) && v >= 0 && v <= 1)) return "no";
				if (c == a.Color) return "dp";
				return Pay(a, ColorPrice, () => a.Color = c);
			});
			routes[39] = r => "ok" + e(NickPrice);
			routes[40] = r => Me(r, a => {
				string n = (d(r["i3"]) ?? "").Trim();
				if (!NickOk(n)) return "uu";
				if (NickTaken(n, a)) return "dp";
				return Pay(a, NickPrice, () => a.Nick = n);
			});
			routes[44] = r => Me(r, a => "ok" + e(a.ItemSlots) + unit[2] + string.Concat(a.Items.Select(i => e(i[0]) + unit[1] + e(i[1]) + unit[2])));
			routes[45] = r => "ok" + Slots(4, MaxItemSlots, 300);
			routes[46] = r => Me(r, a => a.ItemSlots >= MaxItemSlots ? "mx" : Pay(a, (a.ItemSlots - 3) * 300, () => a.ItemSlots++));
			routes[47] = r => "ok" + string.Concat(ItemShop.Select(i => e(i[0]) + unit[1] + e(i[1]) + unit[2]));
			routes[48] = r => {
				string[] i = ItemShop.FirstOrDefault(x => x[0] == r["i3"] && x[0] != "it0");
				return i == null ? "no" : "ok" + Join(i.Select(f => e(f)), 2);
			};
			routes[51] = Case;
			routes[52] = Judge;
			routes[53] = r => Me(r, a => a.Judged.Contains(d(r["i3"]) ?? "") ? "al" : "ok");
			routes[59] = r => Me(r, a => { bool has = false; NewMail(a, ref has); return has ? "ok" : "no"; });
			routes[61] = Search;
		}

		// The reply of f for the account of the session (i1, i2), or "ns".
		static string Me(Req r, Func<Account, string> f)
		{
			Account a = Session(r["i1"], r["i2"]);
			return a == null ? "ns" : f(a);
		}

		static long Qty(Req r) { long q; return long.TryParse(r["i3"], out q) && q < 1000000 ? q : 0; }

		// Takes price in gold and does buy; short of gold: "gd", with tellShort the missing amount after it.
		static string Pay(Account a, long price, Action buy, bool tellShort = false)
		{
			if (a.Gold < price) return "gd" + (tellShort ? (price - a.Gold).ToString() : "");
			a.Gold -= price;
			buy();
			return "ok";
		}

		// Expansion prices: slot count n costs (n - from + 1) * step gold.
		static string Slots(int from, int max, int step)
		{
			var sb = new System.Text.StringBuilder();
			for (int n = from + 1; n <= max; n++) sb.Append(e(n)).Append(unit[1]).Append(e((n - from) * step)).Append(unit[2]);
			return sb.ToString();
		}

		static IEnumerable<int> OnSale()
		{
			long period = DateTimeOffset.UtcNow.ToUnixTimeSeconds() / LabelPeriod;
			int n = LabelShop.GetLength(0);
			return Enumerable.Range(0, LabelsOnSale).Select(k => (int)((period * 3 + k) % n));
		}

		// L[14] buy a name plate with pink diamonds.
		static string BuyLabel(Req r)
		{
			Account a = Session(r["i1"], r["i2"]);
			if (a == null) return "ns";
			string id = r["i3"];
			int i = OnSale().FirstOrDefault(k => LabelShop[k, 0] == id, -1);
			if (i < 0) return "no";
			if (id == "1" || a.Labels.Contains(id)) return "dp";
			if (a.Labels.Count + 1 >= a.LabelSlots) return "fu";
			long price = long.Parse(LabelShop[i, 1]);
			if (a.Pink < price) return "gd";
			a.Pink -= price;
			a.Labels.Add(id);
			return "ok";
		}

		// ---- ranking ----

		const long MaxLvXp = 50L * 60 * 61; // Manager.maxLv 60
		static readonly Func<Account, long>[] RankValue = { a => a.Xp, a => a.Gold, a => a.Pink, a => a.Fame };

		// A bare number sent raw: never a lone digit, which would run into a separator ("#1#2#2#").
		static string Raw(long n) { return n >= 0 && n < 10 ? "0" + n : n.ToString(); }

		static List<Account> Ranked(int type)
		{
			return Accounts.Where(a => a.Nick.Length > 0).OrderByDescending(RankValue[type]).ToList();
		}

		static string Emblem(Account a) { return a.Guild != null && a.Guild.Emblem.Length > 0 ? a.Guild.Emblem : "0"; }

		// Max-level players show a merit icon by their place among max-level players (encoded sprite name).
		static string Merit(Account a)
		{
			int place = Ranked(0).Where(x => x.Xp >= MaxLvXp).ToList().IndexOf(a) + 1;
			return e(place == 1 ? "merit1" : place <= 10 ? "merit2" : "merit3");
		}

		// L[11] ranking: i1 page (30 rows each, 0..9), i2 type (0 xp, 1 gold, 2 pink diamonds, 3 fame, 4 guilds).
		static string Rank(Req r)
		{
			int page, type;
			if (!int.TryParse(r["i1"], out page) || !int.TryParse(r["i2"], out type) || page < 0 || type < 0 || type > 4) return "no";
			var sb = new System.Text.StringBuilder("ok");
			if (type == 4)
			{
				// Guilds by their funds.
				foreach (GuildRec g in Guilds.OrderByDescending(g => g.Gold).Skip(page * 30).Take(30))
					sb.Append(Join(new[] { e(g.Emblem.Length > 0 ? g.Emblem : "0"), e(g.Name), e("0"), e("0"), Raw(g.Gold) }, 1)).Append(unit[2]);
				return sb.ToString();
			}
			foreach (Account a in Ranked(type).Skip(page * 30).Take(30))
				sb.Append(Join(new[] { Raw(a.Xp), e(a.Nick), e(a.Label), e(a.Color), Raw(RankValue[type](a)), e(Emblem(a)),
					a.Xp >= MaxLvXp ? Merit(a) : e("0") }, 1)).Append(unit[2]);
			return sb.ToString();
		}

		// L[61] search one player by nickname (i1, plain): the row with the 0-based xp rank, then the player's emblem
		// and merit icon, both unencoded.
		static string Search(Req r)
		{
			List<Account> all = Ranked(0);
			Account a = all.Find(x => Same(x.Nick, r["i1"].Trim()));
			if (a == null) return "no";
			return "ok" + Join(new[] { Raw(a.Xp), e(a.Nick), e(a.Label), e(a.Color), Raw(a.Xp), e(all.IndexOf(a)) }, 1) + unit[2]
				+ Emblem(a) + unit[2] + (a.Xp >= MaxLvXp ? d(Merit(a)) : "");
		}

		// ---- trial ----

		// L[51] the open case: the most reported player; the reports on them and the verdicts so far.
		static string Case(Req r)
		{
			string who = Reports.GroupBy(x => x.To, StringComparer.OrdinalIgnoreCase).OrderByDescending(g => g.Count()).Select(g => g.Key).FirstOrDefault();
			if (who == null) return "no";
			Account a = Accounts.Find(x => Same(x.Nick, who));
			var sb = new System.Text.StringBuilder("ok");
			sb.Append(Join(new[] { e(who), e(a != null ? a.Label : "1"), Raw(a != null ? a.Xp : 0) }, 1)).Append(unit[2]);
			foreach (Report x in Reports.Where(x => Same(x.To, who)))
				sb.Append(Join(new[] { e(x.From), e(x.Kind), e(x.Text), e(0) }, 0)).Append(unit[1]);
			sb.Append(unit[2]);
			foreach (Verdict v in Verdicts.Where(v => Same(v.Defendant, who)))
				sb.Append(Join(new[] { e(v.Juror), e(v.Opinion), e(v.Code) }, 0)).Append(unit[1]);
			return sb.ToString();
		}

		// L[52] a juror's verdict: i3 e(defendant), i4 e(opinion), i5 e("1" guilty | "2" not guilty). Once per case.
		static string Judge(Req r)
		{
			Account a = Session(r["i1"], r["i2"]);
			if (a == null) return "ns";
			string who = d(r["i3"]) ?? "", opinion = d(r["i4"]) ?? "", code = d(r["i5"]) ?? "";
			if (!Reports.Exists(x => Same(x.To, who)) || (code != "1" && code != "2") || opinion.Length < 10) return "no";
			if (a.Judged.Contains(who)) return "al";
			a.Judged.Add(who);
			Verdicts.Add(new Verdict { Juror = a.Nick, Defendant = who, Opinion = opinion, Code = code });
			return "ok";
		}
	}
}
