// Stand-in for the game's PHP web backend: the data tables that table.cs loads at start (L[0] jobs, L[1] job levels, L[2] line-ups).
using System.Collections.Generic;

namespace StandInServer
{
	public static partial class Backend
	{
		// Job number -> name, description, colour "r/g/b". Names must differ (Skill_2/Skill_9 compare names).
		public static readonly string[,] Jobs = {
			{ "시민", "특별한 능력이 없습니다. 낮의 투표로 늑대인간을 찾아내세요.", "1/1/1" },
			{ "늑대인간", "밤마다 한 명을 공격해 죽입니다. 한 게임에 한 번, 스킬을 무시하고 죽이는 강타를 쓸 수 있습니다.", "1/0.2/0.2" },
			{ "배신자", "늑대인간팀입니다. 늑대인간을 찾아 연결되면 함께 대화합니다. 한 번, 한 명의 직업을 보는 독심술을 쓸 수 있습니다.", "0.8/0.3/0.3" },
			{ "경찰", "노련한 움직임으로 늑대인간의 공격을 한 번 피합니다.", "0.3/0.5/1" },
			{ "예언자", "밤마다 한 명이 시민인지 늑대인간인지 알아봅니다. 쥐인간을 찾으면 죽입니다.", "0.6/0.4/1" },
			{ "경비병", "밤마다 한 명을 늑대인간의 공격으로부터 보호합니다.", "0.3/0.8/1" },
			{ "영매", "죽은 플레이어의 직업을 확인합니다.", "0.5/0.9/0.7" },
			{ "기자", "공지로 시민팀을 돕습니다.", "1/0.9/0.4" },
			{ "늑대아가씨", "늑대인간팀입니다. 밤마다 한 명을 유혹해 하루 동안 스킬을 막습니다. 늑대인간이 죽으면 유혹이 공격으로 바뀝니다.", "1/0.4/0.8" },
			{ "감시자", "밤마다 한 명이 배신자인지 알아봅니다.", "0.4/0.7/0.4" },
			{ "남매(오빠)", "시민팀입니다. 동생과 둘만의 대화를 할 수 있습니다.", "0.7/0.7/1" },
			{ "남매(동생)", "시민팀입니다. 오빠와 둘만의 대화를 할 수 있습니다.", "0.7/0.7/1" },
			{ "쥐인간", "중립입니다. 늑대인간의 공격과 암살로는 죽지 않지만 예언자에게 발견되면 죽습니다.", "0.7/0.7/0.7" },
			{ "살인자", "시민팀입니다. 한 게임에 한 번 한 명을 암살합니다.", "0.9/0.6/0.2" },
			{ "추적자", "밤마다 한 명의 뒤를 밟습니다. 추적 대상이 공격에 죽으면 늑대인간이 누군지 알 수 있습니다.", "0.3/0.6/0.9" },
		};

		// Job level j: cumulative job xp needed, and the bonus reward fraction (also the bonus of enchant level j).
		public static readonly int[] JobXp = { 0, 100, 300, 600, 1000, 1500, 2100, 2800, 3600, 4500 };
		public static readonly string[] JobReward = { "0", "0.02", "0.04", "0.06", "0.08", "0.1", "0.13", "0.16", "0.2", "0.25" };

		// Job line-ups, 11 seats each. [0] is used by every room (7-seat rooms use its first 7, a werewolf among them);
		// 11-seat rooms of mode 1 draw one of [1..] (play_exit_button.sortJnum). There is one such line-up, so that
		// every 11-seat mode-1 game deals the jobs that only those games have: wolf lady 8, watcher 9, siblings 10/11,
		// murderer 13, tracker 14, with the werewolf and the traitor the watcher looks for.
		public static readonly int[][] LineUps = {
			new[] { 1, 4, 5, 3, 6, 2, 7, 8, 9, 10, 11 },
			new[] { 1, 8, 2, 4, 5, 6, 9, 10, 11, 13, 14 },
		};

		// Each reply: "ok" then one row per entry, every row followed by unit[2], columns joined by unit[1].
		// Every column is e()-encoded: a bare "1" or "2" next to the separators would read as "#2#" ("6#1#2#1#7").
		static void MapTables()
		{
			routes[0] = r => {
				var rows = new List<string>();
				for (int i = 0; i < Jobs.GetLength(0); i++) rows.Add(Join(new[] { e(Jobs[i, 0]), e(Jobs[i, 1]), e(Jobs[i, 2]) }, 1) + unit[2]);
				return "ok" + string.Concat(rows);
			};
			routes[1] = r => {
				var rows = new List<string>();
				for (int i = 0; i < JobXp.Length; i++) rows.Add(e(JobXp[i]) + unit[1] + e(JobReward[i]) + unit[2]);
				return "ok" + string.Concat(rows);
			};
			routes[2] = r => {
				var rows = new List<string>();
				foreach (int[] l in LineUps) rows.Add(Join(System.Array.ConvertAll(l, j => e(j)), 1) + unit[2]);
				return "ok" + string.Concat(rows);
			};
		}
	}
}
