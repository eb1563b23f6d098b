// Stand-in for the game's PHP web backend, the game itself: game start (L[16]), result and rewards (L[9]),
// rank-room result statistics (L[55]), skill-use counter (L[41], Manager.jc) and leaving a game in play (L[43], Manager.pr).
using System.Collections.Generic;

namespace StandInServer
{
	public partial class Account
	{
		public int InGame;   // roomMax of the game in play (L[16]), 0 when none
		public int Games;    // games started
		public Dictionary<int, int> SkillUses = new Dictionary<int, int>(); // job -> night skills used
	}

	public static partial class Backend
	{
		// Results of rank rooms (L[55]): result (0 humans, 1 wolves, 2 neutral) -> games.
		public static readonly Dictionary<int, int> RankResults = new Dictionary<int, int>();

		// Rewards of one game: xp per 10 s played (up to 30), a win's xp, gold, and pink diamonds for a win.
		const int XpPer10s = 1, XpCap = 30, WinXp = 50, BaseGold = 10, WinGold = 20, WinPink = 1;

		static partial void MapGame()
		{
			routes[16] = GameStart;
			routes[9] = GameResult;
			routes[55] = RankResult;
			routes[41] = SkillUse;
			routes[43] = LeaveGame;
		}

		static int Int(string encoded)
		{
			int n;
			return int.TryParse(d(encoded) ?? "", out n) ? n : -1;
		}

		// The side of a job as play_exit_button.assign writes it: 1 human, 2 wolf, 3 neutral.
		static int TeamOf(int job)
		{
			if (job == 1 || job == 2 || job == 8) return 2;
			if (job == 12) return 3;
			return job >= 3 && job <= 14 ? 1 : 0;
		}

		static void Record(Account a, int roomMax, bool won)
		{
			if (roomMax == 11) { if (won) a.Win11++; else a.Lose11++; }
			else { if (won) a.Win7++; else a.Lose7++; }
		}

		// L[16] game start: i3 e(roomMax). The account is in a game of that size.
		static string GameStart(Req r)
		{
			Account a = Session(r["i1"], r["i2"]);
			if (a == null) return "ns";
			int max = Int(r["i3"]);
			if (max != 7 && max != 11) return "nr";
			a.InGame = max;
			a.Games++;
			return "ok";
		}

		// L[9] result: i3 e(seconds played), i4 e(result), i5 e(my job), i6 e(roomMax).
		// ok + five (caption U1 amount) pairs U2 + pink diamonds won; records the win or loss and pays the rewards.
		static string GameResult(Req r)
		{
			Account a = Session(r["i1"], r["i2"]);
			if (a == null) return "ns";
			if (a.InGame == 0) return "ng";
			int seconds = Int(r["i3"]), result = Int(r["i4"]), job = Int(r["i5"]), max = Int(r["i6"]);
			if (seconds < 0 || result < 0 || result > 2 || job < 0) return "nr";
			bool won = TeamOf(job) == result + 1;
			int timeXp = System.Math.Min(seconds / 10 * XpPer10s, XpCap), winXp = won ? WinXp : 0;
			int winGold = won ? WinGold : 0, pink = won ? WinPink : 0;
			a.InGame = 0;
			Record(a, max, won);
			a.Xp += timeXp + winXp;
			a.Gold += BaseGold + winGold;
			a.Pink += pink;
			return "ok" + Join(new[] {
				"소요 시간" + unit[1] + seconds + "초", "기본 경험치" + unit[1] + "+" + timeXp, "승리 경험치" + unit[1] + "+" + winXp,
				"기본 골드" + unit[1] + "+" + BaseGold, "승리 골드" + unit[1] + "+" + winGold, pink.ToString() }, 2);
		}

		// L[55] rank-room result (sent by the master): i3 e(result).
		static string RankResult(Req r)
		{
			if (Session(r["i1"], r["i2"]) == null) return "ns";
			int result = Int(r["i3"]);
			if (result < 0 || result > 2) return "nr";
			RankResults[result] = (RankResults.TryGetValue(result, out int n) ? n : 0) + 1;
			return "ok";
		}

		// L[41] a night skill used: i3 e(job).
		static string SkillUse(Req r)
		{
			Account a = Session(r["i1"], r["i2"]);
			if (a == null) return "ns";
			int job = Int(r["i3"]);
			if (job < 1 || job >= Jobs.GetLength(0)) return "nr";
			a.SkillUses[job] = (a.SkillUses.TryGetValue(job, out int n) ? n : 0) + 1;
			return "ok";
		}

		// L[43] left a game in play (Reconnect.exit): i3 e(roomMax). Counts as a loss.
		static string LeaveGame(Req r)
		{
			Account a = Session(r["i1"], r["i2"]);
			if (a == null) return "ns";
			if (a.InGame == 0) return "ng";
			Record(a, a.InGame, false);
			a.InGame = 0;
			return "ok";
		}
	}
}
