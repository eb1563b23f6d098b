// Stand-in for the game's PHP web backend, the lobby's social panels: friends and requests (L[62]-L[66]),
// 1:1 chat history (L[108]/L[109]), community board (L[104]/L[105]), player profile (L[34]), mail (L[57]-L[59]),
// quests (L[100] list, L[102] progress from Manager.qu, L[103] remove), attendance (L[29]/L[30]), e-mail (L[95]-L[97])
// and notices (L[31]). Data in memory; every reply is computed from it and the request.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace StandInServer
{
	public partial class Account
	{
		public DateTime Seen = DateTime.UtcNow;                // last request of a session ("last seen" of a friend)
		public List<string[]> Requests = new List<string[]>(); // incoming friend requests: { from nick, message }
		public List<Mail> Mails;                               // null until the first look: then the welcome mail
		public QuestSlot[] Quests;                             // the quest slots, null until the first look
		public string QuestDay = "", AttendDay = "", PasswordMailDay = "";
	}

	public class Mail { public int Id, Type; public string From, Thing, Text; public long Amount; }
	public class QuestSlot { public int Id, Count; }

	public static partial class Backend
	{
		static partial void MapSocial()
		{
			routes[29] = SocialServer.AttendInfo;
			routes[30] = SocialServer.Attend;
			routes[31] = SocialServer.Notices;
			routes[34] = SocialServer.Profile;
			routes[57] = SocialServer.MailList;
			routes[58] = SocialServer.MailReceive;
			routes[59] = SocialServer.MailNew;
			routes[62] = SocialServer.Friends;
			routes[63] = SocialServer.FriendRequests;
			routes[64] = SocialServer.FriendAsk;
			routes[65] = SocialServer.FriendAnswer;
			routes[66] = SocialServer.FriendRemove;
			routes[95] = SocialServer.EmailInfo;
			routes[96] = SocialServer.EmailRegister;
			routes[97] = SocialServer.PasswordMail;
			routes[100] = SocialServer.QuestList;
			routes[102] = SocialServer.QuestProgress;
			routes[103] = SocialServer.QuestRemove;
			routes[104] = SocialServer.Board;
			routes[105] = SocialServer.BoardPost;
			routes[108] = SocialServer.DirectPost;
			routes[109] = SocialServer.DirectHistory;
		}
	}

	public static class SocialServer
	{
		static readonly string U1 = Backend.unit[1], U2 = Backend.unit[2];
		const int FriendMax = 20, RequestMax = 10, MailShown = 10, LinesShown = 20, QuestSlots = 3, BoardPrice = 1, AttendPink = 3;
		static string e(object s) { return Backend.e(s); }
		static string d(string s) { return Backend.d(s) ?? ""; }
		static string Today { get { return DateTime.UtcNow.ToString("yyyy-MM-dd"); } }

		// Seed data: notices, the welcome mail, the quest catalogue.
		static readonly string[,] notices = {
			{ "신규 직업 추적자 등장", "http://community.example/notice/1" },
			{ "출석 이벤트 안내", "http://community.example/notice/2" },
			{ "커뮤니티 이용 수칙", "http://community.example/notice/3" },
		};
		// Type (0 gold, 1 pink, 2 fame, 3 item, 4 label, 5 notice), thing (item sprite / label id), amount, text.
		static readonly object[][] welcome = {
			new object[] { 0, "", 500L, "가입 축하 골드" }, new object[] { 1, "", 5L, "가입 축하 핑크 다이아" },
			new object[] { 2, "", 10L, "가입 축하 명성" }, new object[] { 3, "it1", 1L, "가입 축하 아이템" },
			new object[] { 4, "3", 1L, "가입 축하 라벨" },
		};
		class QuestDef { public int Id, Goal, RewardType; public long Reward; public string Title, Content, Rank, Code; }
		static readonly QuestDef[] quests = {
			new QuestDef { Id = 1, Code = "wc0", Title = "늑대의 밤", Content = "늑대인간팀으로 2번 승리하세요.", Goal = 2, Rank = "C", RewardType = 1, Reward = 3 },
			new QuestDef { Id = 2, Code = "wc1", Title = "마을의 평화", Content = "시민팀으로 3번 승리하세요.", Goal = 3, Rank = "D", RewardType = 0, Reward = 300 },
			new QuestDef { Id = 3, Code = "sc0", Title = "첫날 밤의 희생", Content = "첫날 밤에 죽으세요.", Goal = 1, Rank = "D", RewardType = 0, Reward = 100 },
			new QuestDef { Id = 4, Code = "wc2", Title = "홀로 선 자", Content = "중립으로 승리하세요.", Goal = 1, Rank = "A", RewardType = 2, Reward = 20 },
			new QuestDef { Id = 5, Code = "jc4", Title = "밤의 파수꾼", Content = "예언자로 늑대인간을 2번 찾으세요.", Goal = 2, Rank = "B", RewardType = 1, Reward = 5 },
		};
		static readonly string[] rewardName = { "골드", "핑크 다이아", "명성" };

		class Line { public Account From, To; public string Text; public DateTime At; }
		static readonly List<Line> board = new List<Line>();
		static readonly List<Line> direct = new List<Line>();

		// The session's account, stamped as seen now.
		static Account Me(Req r)
		{
			Account a = Backend.Session(r["i1"], r["i2"]);
			if (a != null) a.Seen = DateTime.UtcNow;
			return a;
		}

		static long Ago(DateTime t) { return Math.Max(0, (long)(DateTime.UtcNow - t).TotalSeconds); }
		static string Merit(Account a) { return Backend.Merit(a); }
		static bool Friends(Account a, Account b) { return a.Friends.Exists(f => string.Equals(f, b.Nick, StringComparison.OrdinalIgnoreCase)); }
		static string Rows(IEnumerable<string> rows) { var sb = new StringBuilder("ok"); foreach (string x in rows) sb.Append(x).Append(U2); return sb.ToString(); }

		// ---- attendance ----

		public static string AttendInfo(Req r)
		{
			Account a = Me(r);
			if (a == null) return "ns";
			return a.AttendDay == Today ? "no" : "ok";
		}

		public static string Attend(Req r)
		{
			Account a = Me(r);
			if (a == null) return "ns";
			if (a.AttendDay == Today) return "al";
			a.AttendDay = Today;
			a.Pink += AttendPink;
			return "ok" + AttendPink;
		}

		// ---- notices (GET) ----

		public static string Notices(Req r)
		{
			var rows = new List<string>();
			for (int i = 0; i < notices.GetLength(0); i++) rows.Add(e(notices[i, 0]) + U1 + e(notices[i, 1]));
			return Rows(rows);
		}

		// ---- profile: i1 = e(nickname), no session ----

		public static string Profile(Req r)
		{
			Account a = Backend.ByNick(d(r["i1"]));
			if (a == null) return "ex";
			var rows = new List<string> { Backend.Join(new[] { e(a.Label), e(a.Win7), e(a.Lose7), e(a.Win11), e(a.Lose11), Backend.Raw(a.Xp), e(a.Guild == null ? "" : a.Guild.Name), e(Backend.Emblem(a)), Merit(a) }, 1) };
			// Job lines "xp/wins,losses/enchant/" per job, encoded whole.
			foreach (JobRec j in a.JobRecs) rows.Add(e(j.Xp + "/" + j.Win + "," + j.Lose + "/" + j.Gem + "/"));
			return Rows(rows);
		}

		// ---- mail ----

		static List<Mail> Box(Account a)
		{
			if (a.Mails == null)
			{
				a.Mails = new List<Mail>();
				foreach (object[] w in welcome) Send(a, (int)w[0], "운영자", (string)w[1], (long)w[2], (string)w[3]);
			}
			return a.Mails;
		}

		static int mailSeq;
		static void Send(Account a, int type, string from, string thing, long amount, string text)
		{
			if (a.Mails == null) Box(a);
			a.Mails.Add(new Mail { Id = ++mailSeq, Type = type, From = from, Thing = thing, Amount = amount, Text = text });
		}

		// ok + header U2 + records U2: from, type, thing, amount, text, -, id; all encoded (the client sends the id back as is).
		public static string MailList(Req r)
		{
			Account a = Me(r);
			if (a == null) return "ns";
			List<Mail> box = Box(a);
			var rows = new List<string> { e(box.Count) };
			foreach (Mail m in box.Take(MailShown))
				rows.Add(Backend.Join(new[] { e(m.From), e(m.Type), e(m.Thing), e(m.Amount), e(m.Text), e(""), e(m.Id) }, 1));
			return Rows(rows);
		}

		public static string MailReceive(Req r)
		{
			Account a = Me(r);
			if (a == null) return "ns";
			Mail m = Box(a).Find(x => x.Id.ToString() == d(r["i3"]));
			if (m == null) return "ex";
			a.Mails.Remove(m);
			switch (m.Type)
			{
				case 0: a.Gold += m.Amount; break;
				case 1: a.Pink += m.Amount; break;
				case 2: a.Fame += m.Amount; break;
				case 3:
					string[] item = a.Items.Find(x => x[0] == m.Thing);
					if (item == null) a.Items.Add(new[] { m.Thing, m.Amount.ToString() });
					else item[1] = (long.Parse(item[1]) + m.Amount).ToString();
					break;
				case 4: if (!a.Labels.Contains(m.Thing)) a.Labels.Add(m.Thing); break;
			}
			return "ok";
		}

		public static string MailNew(Req r)
		{
			Account a = Me(r);
			if (a == null) return "ns";
			return Box(a).Count > 0 ? "ok" : "no";
		}

		// ---- friends ----

		// ok + records U2: xp, e(nick), e(label), e(colour), merit, e(seconds since seen; 0 while signed in).
		public static string Friends(Req r)
		{
			Account a = Me(r);
			if (a == null) return "ns";
			var rows = new List<string>();
			foreach (string n in a.Friends.Take(FriendMax))
			{
				Account f = Backend.ByNick(n);
				if (f != null) rows.Add(Backend.Join(new[] { Backend.Raw(f.Xp), e(f.Nick), e(f.Label), e(f.Color), Merit(f), e(f.Online ? 0 : Ago(f.Seen)) }, 1));
			}
			return Rows(rows);
		}

		// ok + records U2: xp, e(nick), e(label), e(colour), e(message).
		public static string FriendRequests(Req r)
		{
			Account a = Me(r);
			if (a == null) return "ns";
			var rows = new List<string>();
			foreach (string[] q in a.Requests.Take(RequestMax))
			{
				Account f = Backend.ByNick(q[0]);
				if (f != null) rows.Add(Backend.Join(new[] { Backend.Raw(f.Xp), e(f.Nick), e(f.Label), e(f.Color), e(q[1]) }, 1));
			}
			return Rows(rows);
		}

		// i3 nickname, i4 message (plain).
		public static string FriendAsk(Req r)
		{
			Account a = Me(r);
			if (a == null) return "ns";
			Account t = Backend.ByNick(r["i3"].Trim());
			if (t == null) return "ex";
			if (t == a) return "me";
			if (Friends(a, t) || t.Requests.Exists(q => q[0] == a.Nick)) return "al";
			if (t.Requests.Count >= RequestMax) return "fu";
			t.Requests.Add(new[] { a.Nick, r["i4"] });
			return "ok";
		}

		// i3 requester's nickname, i4 1 accept / 2 reject.
		public static string FriendAnswer(Req r)
		{
			Account a = Me(r);
			if (a == null) return "ns";
			string[] q = a.Requests.Find(x => x[0] == r["i3"]);
			Account f = q == null ? null : Backend.ByNick(q[0]);
			if (f == null) return "ex";
			if (r["i4"] == "1")
			{
				if (Friends(a, f)) { a.Requests.Remove(q); return "al"; }
				if (a.Friends.Count >= FriendMax) return "fu";
				if (f.Friends.Count >= FriendMax) return "f2";
				a.Friends.Add(f.Nick);
				f.Friends.Add(a.Nick);
				f.Requests.RemoveAll(x => x[0] == a.Nick);
			}
			a.Requests.Remove(q);
			return "ok";
		}

		public static string FriendRemove(Req r)
		{
			Account a = Me(r);
			if (a == null) return "ns";
			Account f = Backend.ByNick(r["i3"]);
			if (f == null || !Friends(a, f)) return "ex";
			a.Friends.RemoveAll(n => string.Equals(n, f.Nick, StringComparison.OrdinalIgnoreCase));
			f.Friends.RemoveAll(n => string.Equals(n, a.Nick, StringComparison.OrdinalIgnoreCase));
			return "ok";
		}

		// ---- 1:1 chat and the community board ----

		// Record: xp, e(nick), e(label), -, e(text), merit, e(seconds ago).
		static string Record(Line l)
		{
			return Backend.Join(new[] { Backend.Raw(l.From.Xp), e(l.From.Nick), e(l.From.Label), e(""), e(l.Text), Merit(l.From), e(Ago(l.At)) }, 1);
		}

		// Newest first.
		static string Newest(IEnumerable<Line> lines) { return Rows(lines.Reverse().Take(LinesShown).Select(Record).ToList()); }

		// i3 friend's nickname, i4 text.
		public static string DirectPost(Req r)
		{
			Account a = Me(r);
			if (a == null) return "ns";
			Account f = Backend.ByNick(r["i3"]);
			if (f == null || !Friends(a, f)) return "ex";
			direct.Add(new Line { From = a, To = f, Text = r["i4"], At = DateTime.UtcNow });
			return "ok";
		}

		public static string DirectHistory(Req r)
		{
			Account a = Me(r);
			if (a == null) return "ns";
			Account f = Backend.ByNick(r["i3"]);
			if (f == null) return "ex";
			return Newest(direct.Where(l => (l.From == a && l.To == f) || (l.From == f && l.To == a)).ToList());
		}

		public static string Board(Req r) { return Newest(board.ToList()); }

		// i3 text; a post costs pink diamonds.
		public static string BoardPost(Req r)
		{
			Account a = Me(r);
			if (a == null) return "ns";
			if (a.Pink < BoardPrice) return "st";
			a.Pink -= BoardPrice;
			board.Add(new Line { From = a, Text = r["i3"], At = DateTime.UtcNow });
			return "ok";
		}

		// ---- e-mail ----

		public static string EmailInfo(Req r)
		{
			Account a = Me(r);
			if (a == null) return "ns";
			return "ok" + a.Email;
		}

		// i3 e-mail, i4 password (plain): the account can then also sign in by e-mail.
		public static string EmailRegister(Req r)
		{
			Account a = Me(r);
			if (a == null) return "ns";
			string email = r["i3"].Trim(), pw = r["i4"];
			if (!Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$")) return "ni";
			if (pw.Length == 0) return "np";
			if (a.Email.Length > 0) return "al";
			if (Backend.Accounts.Exists(x => x != a && string.Equals(x.Email, email, StringComparison.OrdinalIgnoreCase))) return "us";
			a.Email = email;
			a.Password = pw;
			return "ok";
		}

		// The password goes to the registered e-mail, once a day (there is no mail service here: the day is kept).
		public static string PasswordMail(Req r)
		{
			Account a = Me(r);
			if (a == null) return "ns";
			if (a.Email.Length == 0) return "ne";
			if (a.PasswordMailDay == Today) return "yt";
			a.PasswordMailDay = Today;
			return "ok";
		}

		// ---- quests ----

		// Empty slots are dealt quests not already held, once a day.
		static QuestSlot[] Slots(Account a)
		{
			if (a.Quests == null) a.Quests = Enumerable.Range(0, QuestSlots).Select(i => new QuestSlot()).ToArray();
			if (a.QuestDay != Today)
			{
				a.QuestDay = Today;
				foreach (QuestSlot s in a.Quests.Where(s => s.Id == 0))
				{
					QuestDef q = quests.FirstOrDefault(x => !a.Quests.Any(y => y.Id == x.Id));
					if (q != null) { s.Id = q.Id; s.Count = 0; }
				}
			}
			return a.Quests;
		}

		// ok + one slot per U2, each encoded whole: title, content, goal, rank, -, reward, count, -, id, - (by U1);
		// an empty slot is empty.
		public static string QuestList(Req r)
		{
			Account a = Me(r);
			if (a == null) return "ns";
			return Rows(Slots(a).Select(s =>
			{
				QuestDef q = quests.FirstOrDefault(x => x.Id == s.Id);
				if (q == null) return "";
				return e(Backend.Join(new[] { q.Title, q.Content, q.Goal.ToString(), q.Rank, "", rewardName[q.RewardType] + " " + q.Reward, s.Count.ToString(), "", q.Id.ToString(), "" }, 1));
			}).ToList());
		}

		// Manager.qu: i3 the condition code. Each held quest with that code counts one; reaching the goal mails the reward.
		public static string QuestProgress(Req r)
		{
			Account a = Me(r);
			if (a == null) return "ns";
			int done = 0;
			foreach (QuestSlot s in Slots(a))
			{
				QuestDef q = quests.FirstOrDefault(x => x.Id == s.Id);
				if (q == null || q.Code != r["i3"] || s.Count >= q.Goal) continue;
				if (++s.Count == q.Goal) { Send(a, q.RewardType, "퀘스트", "", q.Reward, q.Title + " 완료 보상"); done++; }
			}
			return "ok" + done;
		}

		// i3 slot, i4 quest id.
		public static string QuestRemove(Req r)
		{
			Account a = Me(r);
			if (a == null) return "ns";
			QuestSlot[] slots = Slots(a);
			int i;
			if (!int.TryParse(r["i3"], out i) || i < 0 || i >= slots.Length || slots[i].Id == 0 || slots[i].Id.ToString() != r["i4"]) return "ex";
			slots[i].Id = 0;
			slots[i].Count = 0;
			return "ok";
		}
	}
}
