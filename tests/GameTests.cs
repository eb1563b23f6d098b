using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using StandInServer;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

// On the shared game of 7 (GameFixture): one game played through in order, one step per job. Jobs are dealt
// at random; each player's job is what it showed at the start (game.Jobs). The 7-seat line-up is jobs 1..7:
// 1 werewolf, 2 traitor, 3 the one who dodges an attack, 4 seer, 5 guard, 6 medium, 7 announcer.
// Phase lengths (Scenes.DayUnit): morning 40 s, vote 12 s, last words 8 s, yes/no 10 s, night 18 s; a game of
// 3 days takes about 4 minutes.
[Collection("game")]
[TestCaseOrderer("GameStepOrderer", "Tests")]
public class GameTests
{
	readonly GameFixture game;
	public GameTests(GameFixture game) { this.game = game; }

	/// <summary>
	/// Each job 1..7 is dealt once in a game of 7. A job that is missing gives index -1, and the
	/// lookup throws.
	/// </summary>
	PlayerProcess P(int job) { return game.Players[Array.IndexOf(game.Jobs, job)]; }
	int Seat(int job) { return game.Seats[Array.IndexOf(game.Jobs, job)]; }
	/// <summary>
	/// These numbers are also the N in the Skill_N and skillObj[N] names used below.
	/// </summary>
	const int Wolf = 1, Traitor = 2, Dodger = 3, Seer = 4, Guard = 5, Medium = 6, Announcer = 7;
	// The player who drops out on day 2: the announcer, or the guard if the announcer made the room (the master stays).
	int Leaver { get { return Array.IndexOf(game.Jobs, Announcer) == 0 ? Guard : Announcer; } }
	// The player whose connection drops on day 2 and who comes back: the werewolf, or the seer if the werewolf made the room.
	int Comeback { get { return Array.IndexOf(game.Jobs, Wolf) == 0 ? Seer : Wolf; } }
	Account Acc(int job) { lock (Backend.Lock) return Backend.Accounts.Find(a => a.Nick == game.Nicks[Array.IndexOf(game.Jobs, job)]); }

	// Shows until a line with text appears (phases run for minutes).
	internal static string Soon(PlayerProcess p, string filter, string text, int seconds = 60)
	{
		// The check repeats every 400 ms until the deadline. The failure message carries the last
		// lines shown, for diagnosis.
		DateTime end = DateTime.Now.AddSeconds(seconds);
		while (true)
		{
			List<string> shown = p.Show(filter);
			string line = shown.FirstOrDefault(l => l.Contains(text));
			if (line != null) return line;
			if (DateTime.Now > end) throw new XunitException("never shown: " + text + "\n" + string.Join("\n", shown));
			Thread.Sleep(400);
		}
	}
	internal static string Chat(PlayerProcess p, string text, int seconds = 60) { return Soon(p, "Chat_wait/grid", text, seconds); }
	internal static bool HasChat(PlayerProcess p, string text) { return p.Show("Chat_wait/grid").Any(l => l.Contains(text)); }

	[Fact]
	public void Step1_NightZeroSkillsAndPhases()
	{
		// Night 0 (3..23 s after the start): the traitor finds the werewolf, the werewolf attacks the dodger.
		Soon(P(Traitor), "Skill/skillObj[2]", "[panel]");
		// skillBtn picks which skill to use (here 1), and targetSelect takes a seat number, not a
		// player index.
		P(Traitor).Send("click Skill_2.skillBtn 1", "click Skill_2.targetSelect " + Seat(Wolf));
		Chat(P(Traitor), Seat(Wolf) + "번[-] 플레이어는 늑대인간 입니다!");
		Chat(P(Wolf), " " + Seat(Traitor) + "번 플레이어[-]［배신자］와 [ffff00]연결");
		Soon(P(Wolf), "Skill/skillObj[1]", "[panel]");
		P(Wolf).Send("click Skill_1.skillBtn 1", "click Skill_1.targetSelect " + Seat(Dodger));
		Chat(P(Wolf), Seat(Dodger) + "번[-] 플레이어를 [ff0000]공격[-] 하였습니다.");
		Chat(P(Seer), "1일째 밤부터 스킬 사용가능 합니다.");
		Assert.EndsWith("0일째 밤", Soon(P(Seer), "dayLabel[8]", "일째 밤"));

		// Morning of day 1: the night's result for everyone, the day labels and the time left.
		foreach (PlayerProcess p in game.Players)
		{
			Chat(p, "잠시후 아침이 됩니다.[sub](1)");
			Chat(p, Seat(Dodger) + "번[-] 플레이어가 [ff0000]노련한 움직임[-]으로 늑대인간의 [ff0000]공격[-]을 피했습니다.");
		}
		Assert.EndsWith("1일째 아침", Soon(P(Seer), "dayLabel[0]", "1일째"));
		Assert.Contains("남은 시간 : ", Soon(P(Seer), "playInfoLabel[0]", "남은 시간"));
		// SkillUses is indexed by job number.
		Assert.Equal(1, Acc(Traitor).SkillUses[Traitor]);
	}

	[Fact]
	public void Step2_TimeControlOncePerDay()
	{
		// Day 1 morning: extending shows under 20 s left, shortening from 20 s on; each player once a day.
		PlayerProcess a = P(Seer), b = P(Medium);
		Soon(b, "timeBtn[0]", "[sprite]");
		b.Send("click TimeControl.time_up");
		// Every player, not only the one who pressed, gets the extension line.
		foreach (PlayerProcess p in game.Players) Chat(p, Seat(Medium) + "번[-] 플레이어가 시간을 [00ff00]연장[-]하였습니다.", 20);
		Soon(a, "timeBtn[1]", "[sprite]", 20);
		a.Send("click TimeControl.time_down");
		Chat(b, Seat(Seer) + "번[-] 플레이어가 시간을 [ff0000]단축[-]하였습니다.", 20);
		// After shortening, the extend button shows again; pressing it is then refused because
		// this player already used the day's one change.
		Soon(a, "timeBtn[0]", "[sprite]", 20);
		a.Send("click TimeControl.time_up");
		Chat(a, "하루에 한 번만 시간 조정이 가능합니다.", 20);
	}

	[Fact]
	public void Step3_ChatsJobInfoAndMemo()
	{
		// All-chat of the day, the wolves' partner chat (the traitor is linked), job info, a job memo on a card.
		P(Seer).Send("set chatInput 안녕", "click Chat.Send_All_Btn");
		Assert.EndsWith("[label] 안녕", Soon(P(Wolf), "Chat_wait/grid", "안녕"));
		// Ten lines, then one more than the count allows.
		for (int i = 0; i < 11; i++) P(Guard).Send("set chatInput 말" + i, "click Chat.Send_All_Btn", "wait 0.1");
		Chat(P(Guard), "대화 가능 횟수가 없습니다.", 20);
		Assert.False(HasChat(P(Wolf), "말10"));
		P(Wolf).Send("set chatInput 우리끼리", "click Chat.Send_Partner_0_Btn");
		Soon(P(Traitor), "Chat_wait/grid", "우리끼리");
		// The seer is outside the wolves' partner link.
		Assert.False(HasChat(P(Seer), "우리끼리"));

		int card = Seat(Guard);
		string memo = "list_7/" + card + "/play/memo/play_Job_select";
		P(Seer).Send("click " + card + "/playerList_list.openJobSelect " + memo);
		Assert.EndsWith(card + "번 플레이어 예상 직업 선택", Soon(P(Seer), memo + "/label", "예상 직업"));
		// Icon index 4 puts sprite 5 on the card, which is the guard's job number.
		P(Seer).Send("click " + memo + "/play_Job_select.selectJob " + memo + "/iconSprite[4]");
		Assert.EndsWith("[sprite] 5", Soon(P(Seer), "list_7/" + card + "/playSprite[0]", "5"));

		// Job info: the jobs in play (Join_Job, set when the game started), one line per job pressed.
		P(Seer).Send("click Join_Job.info Join_Job/obj/sprite[0]");
		Chat(P(Seer), "[DDDD00]늑대인간[-] - ", 10);
	}

	[Fact]
	public void Step4_VoteLastWordsAndExecution()
	{
		// Six living voters all pick the dodger. voteLabel is zero-based while seats start at 1,
		// hence Seat - 1.
		foreach (int job in new[] { Wolf, Traitor, Seer, Guard, Medium, Announcer })
		{
			Soon(P(job), "Vote/voteObj", "[panel]");
			P(job).Send("click Vote.voteSelect " + Seat(Dodger));
		}
		Assert.EndsWith("[label] 6표", Soon(P(Seer), "voteLabel[" + (Seat(Dodger) - 1) + "]", "6표", 20));
		foreach (PlayerProcess p in game.Players) Chat(p, Seat(Dodger) + "번[-] 플레이어가 [ff0000]최후의 발언[-]을 합니다.");

		// Last words: only the chosen one talks to everyone.
		Soon(P(Seer), "playInfoLabel[0]", "남은 시간");
		P(Seer).Send("set chatInput 아니야", "click Chat.Send_All_Btn");
		Chat(P(Seer), "최후의 발언 대상자만 전체 채팅이 가능 합니다.");
		P(Dodger).Send("set chatInput 난 시민이야", "click Chat.Send_All_Btn");
		Soon(P(Wolf), "Chat_wait/grid", "난 시민이야");

		// The dodger is on trial and is left out of the yes/no vote.
		foreach (int job in new[] { Wolf, Traitor, Seer, Guard, Medium })
		{
			Soon(P(job), "Vote/yesornoObj", "[panel]");
			P(job).Send("click Vote.yes");
		}
		string executed = Seat(Dodger) + "번[-] 플레이어가 [ff0000]처형[-]되었습니다.";
		Chat(P(Dodger), executed);
		// The dead talk among the dead only, and not to everyone.
		P(Dodger).Send("set chatInput 억울해", "click Chat.Send_All_Btn");
		Chat(P(Dodger), "죽은 플레이어는 전체 채팅이 불가능 합니다.");
		foreach (PlayerProcess p in game.Players) Chat(p, executed);
		// A living player's card has no death sprite; the executed dodger's card gets one.
		Assert.Empty(P(Wolf).Show("list_7/" + Seat(Seer) + "/playerStateObj[2]/playSprite[4]"));
		Soon(P(Wolf), "list_7/" + Seat(Dodger) + "/playerStateObj[2]/playSprite[4]", "[sprite]");
		P(Dodger).Send("set chatInput 억울해", "click Chat.Send_Dead_Btn");
		Assert.EndsWith("억울해", Soon(P(Dodger), "Chat_dead", "억울해"));
		// The seer is alive, so dead chat is refused.
		P(Seer).Send("set chatInput 살았다", "click Chat.Send_Dead_Btn");
		Chat(P(Seer), "죽은 플레이어만 채팅이 가능합니다.");
	}

	[Fact]
	public void Step5_NightOneSkills()
	{
		Soon(P(Guard), "Skill/skillObj[5]", "[panel]", 60);
		// The guard protects the seer, whom the wolf attacks next, so the night ends in the
		// blocked-attack line.
		P(Guard).Send("click Skill_5.targetSelect " + Seat(Seer));
		P(Guard).Send("set chatInput 밤인사", "click Chat.Send_All_Btn");
		Chat(P(Guard), "밤에는 전체 채팅을 하실 수 없습니다.");
		Soon(P(Wolf), "Skill/skillObj[1]", "[panel]");
		P(Wolf).Send("click Skill_1.skillBtn 1", "click Skill_1.targetSelect " + Seat(Seer));
		Soon(P(Seer), "Skill/skillObj[4]", "[panel]");
		P(Seer).Send("click Skill_4.targetSelect " + Seat(Wolf));
		Chat(P(Seer), Seat(Wolf) + "번[-] 플레이어는 [ff0000]늑대인간[-] 입니다.");
		Soon(P(Medium), "Skill/skillObj[6]", "[panel]");
		P(Medium).Send("click Skill_6.targetSelect " + Seat(Dodger));
		Chat(P(Medium), Seat(Dodger) + "번[-] 플레이어는 [ff0000]경찰[-] 입니다.");
		Chat(P(Announcer), "공지로 시민팀을 도와주세요.");
		// The notice shows in the wolf's top bar.
		P(Announcer).Send("click Skill_7.Send_Notice 늑대는조용히");
		Assert.EndsWith("늑대는조용히", Soon(P(Wolf), "TopBar/playNotice", "늑대는조용히"));

		// The dead dodger is left out of this check.
		foreach (PlayerProcess p in game.Players.Where(x => x != P(Dodger)))
			Chat(p, "[ff0000]늑대인간 공격[-]을 [ff0000]경비병[-]이 막았습니다.");
		Assert.Equal(1, Acc(Seer).SkillUses[Seer]);
	}

	[Fact]
	public void Step6_LostConnectionsThenNobodyChosenSkipsToNight()
	{
		// Day 2: one player's connection drops: the reconnect window counts the seconds, he is back in the room within
		// the minute and the window closes (the scene is not loaded again).
		Soon(P(Seer), "dayLabel[0]", "2일째 아침");
		P(Comeback).Send("drop");
		// This is checked at once after the drop, while the reconnect window is still open.
		Assert.Contains(P(Comeback).Show("rcObj"), l => l.Contains("rcObj(Clone)/timeLabel [label]"));
		P(Comeback).GoneSoon("rcObj", "rcObj(Clone)");
		// The leaver's connection drops too, and he gives up: the lobby, the game lost on the server and in the header.
		P(Leaver).Send("drop", "wait 0.2", "click Reconnect.exit");
		P(Leaver).Expect("scene: Main", 30);
		P(Leaver).ShownSoon("myInfo/infoLabel[4]", "0 승 1 패");
		Assert.Equal((1, 0), (Acc(Leaver).Lose7, Acc(Leaver).InGame));

		// The vote ties 2:2 (the dead dodger's vote does not count), so nobody is chosen and last words and the yes/no
		// vote are skipped.
		foreach (int job in new[] { Wolf, Traitor, Seer, Medium })
		{
			Soon(P(job), "Vote/voteObj", "[panel]", 90);
			// Worked count: wolf and traitor vote for the seer (2), seer and medium vote for the
			// traitor (2). The dodger's vote for the seer is ignored, so the vote ties 2:2.
			P(job).Send("click Vote.voteSelect " + (job == Wolf || job == Traitor ? Seat(Seer) : Seat(Traitor)));
		}
		P(Dodger).Send("click Vote.voteSelect " + Seat(Seer));
		Soon(P(Medium), "voteLabel[" + (Seat(Traitor) - 1) + "]", "2표", 20);
		Chat(P(Seer), "투표로 뽑힌 플레이어가 없습니다. 밤이 됩니다.", 30);
		Chat(P(Seer), "잠시후 밤이 됩니다.[sub](2)", 20);
		List<string> chat = P(Seer).Show("Chat_wait/grid");
		// Day 1 already had a yes/no result line; day 2 must not add the "(2)" one.
		Assert.False(chat.Any(l => l.Contains("찬반 투표 결과 확인중...[sub](2)")), string.Join("\n", chat));

		// Night 2: the werewolf's smash goes through the guard.
		if (Leaver != Guard)
		{
			Soon(P(Guard), "Skill/skillObj[5]", "[panel]");
			P(Guard).Send("click Skill_5.targetSelect " + Seat(Medium));
		}
		Soon(P(Wolf), "Skill/skillObj[1]", "[panel]");
		// Skill button 2 is the smash, which kills the medium despite the guard's protection.
		P(Wolf).Send("click Skill_1.skillBtn 2", "click Skill_1.targetSelect " + Seat(Medium));
		if (Comeback == Seer)
		{
			Soon(P(Seer), "Skill/skillObj[4]", "[panel]");
			P(Seer).Send("click Skill_4.targetSelect " + Seat(Traitor));
			Chat(P(Seer), Seat(Traitor) + "번[-] 플레이어는 [ff0000]시민[-] 입니다.");
		}
		Chat(P(Seer), Seat(Medium) + "번[-] 플레이어가 [ff0000]늑대인간[-]에게 [ff0000]무참히 살해[-]당했습니다.", 60);
		// The newly dead medium's dead chat tells the dead dodger "..." from the medium's seat.
		string row = Soon(P(Dodger), "Chat_dead/grid", "[label] ［" + Seat(Medium) + "］", 20).Split("/chatLabel[2]")[0];
		Assert.EndsWith("[label] ...", P(Dodger).Show(row + "/chatLabel[1]")[0]);
	}

	[Fact]
	public void Step7_DisconnectedPlayerDiesAfterAMinute()
	{
		// Every player counts the minute; the first to reach it tells and writes the HP 0 (the others then see him dead).
		string line = Seat(Leaver) + "번 플레이어의 접속이 끊어졌습니다.";
		var alive = game.Players.Where(p => p != P(Leaver)).ToList();
		DateTime end = DateTime.Now.AddSeconds(90);
		// Any living player may be the first to report the drop. 90 s covers the one-minute count
		// plus the time for the line to show.
		while (!alive.Any(p => HasChat(p, line)))
		{
			if (DateTime.Now > end) throw new XunitException("never shown: " + line);
			Thread.Sleep(500);
		}
		// The one who came back within the minute (his minute ended first) lives on.
		Assert.DoesNotContain(alive, p => HasChat(p, Seat(Comeback) + "번 플레이어의 접속이 끊어졌습니다."));
	}

	[Fact]
	public void Step8_HumansWinResultAndExit()
	{
		// Day 3: the werewolf is voted and executed; the humans win.
		int[] left = { Wolf, Traitor, Seer, Leaver == Guard ? Announcer : Guard };
		foreach (int job in left)
		{
			Soon(P(job), "Vote/voteObj", "[panel]", 120);
			if (job == Seer) // the dead, the dropped-out one among them, get no vote button
				Assert.Empty(P(job).Show("targetBtn[" + (Seat(Leaver) - 1) + "]"));
			// The count is 3:1 against the wolf, whose own vote goes to the seer.
			P(job).Send("click Vote.voteSelect " + (job == Wolf ? Seat(Seer) : Seat(Wolf)));
		}
		// The wolf is on trial, so only the other three vote yes.
		foreach (int job in left.Where(j => j != Wolf))
		{
			Soon(P(job), "Vote/yesornoObj", "[panel]", 40);
			P(job).Send("click Vote.yes");
		}
		Assert.EndsWith("시민팀 승리", Soon(P(Seer), "rsobj[0]", "시민팀 승리", 40));
		Chat(P(Seer), "게임에서 [DDDD00]승리[-]하였습니다!");
		Chat(P(Wolf), "게임에서 [FF0000]패배[-]하였습니다...");
		Assert.EndsWith("0승(+1) 0패", Soon(P(Seer), "rwLabel[1]", "승"));
		Assert.EndsWith("0승 0패(+1)", Soon(P(Wolf), "rwLabel[1]", "승"));
		Assert.EndsWith("소요 시간", Soon(P(Seer), "rwLabel[3]", "소요"));
		Assert.Equal((1, 0, 0), (Acc(Seer).Win7, Acc(Seer).Lose7, Acc(Seer).InGame));
		Assert.Equal((0, 1), (Acc(Wolf).Win7, Acc(Wolf).Lose7));
		// The win counts for the seer's quest "시민팀으로 3번 승리" (quest 2, code q_wc[1]).
		Assert.True(SpinWait.SpinUntil(() => Acc(Seer).Quests?.Any(q => q.Id == 2 && q.Count == 1) == true, 20000));

		P(Seer).Send("click Exit.exit");
		P(Seer).Expect("scene: Main", 30);
	}
}

// The steps of one game run in their order; the other tests of the game run while it is on day 1.
public class GameStepOrderer : ITestCaseOrderer
{
	public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> testCases) where TTestCase : ITestCase
	{
		// Step 1 acts on night 0 (3..23 s after the start), then the others, then the rest of the game.
		return testCases.OrderBy(t => t.TestMethod.TestClass.Class.Name != typeof(GameTests).FullName ? 1 : t.TestMethod.Method.Name.StartsWith("Step1_") ? 0 : 2)
			.ThenBy(t => t.TestMethod.Method.Name, StringComparer.Ordinal);
	}
}
