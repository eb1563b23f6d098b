using System;
using System.Linq;
using Xunit;
using static GameTests;

// On the shared game of 11, mode 1 (Game11Fixture): the night skills that only 11-seat games deal, one step
// per skill in the game's order. The line-up (seed [1]) is 1 werewolf, 8 wolf lady, 2 traitor, 4 seer, 5 guard,
// 6 medium, 9 watcher, 10/11 siblings, 13 murderer, 14 tracker, dealt to random seats. Nobody votes, so every day
// skips the last words and the yes/no vote: night d is about 89 + 84 (d-1) .. +18 s after the start.
[Collection("game11")]
[TestCaseOrderer("GameStepOrderer", "Tests")]
public class Game11Tests
{
	readonly Game11Fixture game;
	public Game11Tests(Game11Fixture game) { this.game = game; }

	PlayerProcess P(int job) { return game.Players[Array.IndexOf(game.Jobs, job)]; }
	int Seat(int job) { return game.Seats[Array.IndexOf(game.Jobs, job)]; }
	const int Wolf = 1, Traitor = 2, Seer = 4, Guard = 5, Medium = 6, Lady = 8, Watcher = 9, Brother = 10, Sister = 11,
		Murderer = 13, Tracker = 14;

	/// <summary>
	/// Each step waits on the shared game's clock, so it starts where the step before it stopped.
	/// Step 1 can act before night 1, which runs from about 89 to 107 s.
	/// </summary>
	[Fact]
	public void Step1_SiblingsPartnerChat()
	{
		// The seats are random, so the deal is checked as a sorted set. Seat() and P() rely on
		// every job here being dealt: a job that is missing gives index -1.
		Assert.Equal(new[] { 1, 2, 4, 5, 6, 8, 9, 10, 11, 13, 14 }, game.Jobs.OrderBy(j => j));
		// The siblings talk to each other only; the werewolf's partner button does not reach them.
		P(Brother).Send("set chatInput 남매끼리", "click Chat.Send_Partner_2_Btn");
		Soon(P(Sister), "Chat_wait/grid", "남매끼리", 30);
		P(Wolf).Send("set chatInput 늑대끼리", "click Chat.Send_Partner_0_Btn");
		Soon(P(Lady), "Chat_wait/grid", "늑대끼리", 30);
		Assert.False(HasChat(P(Seer), "남매끼리"));
		Assert.False(HasChat(P(Sister), "늑대끼리"));
		// A third player's sibling button sends nothing.
		P(Seer).Send("set chatInput 나도", "click Chat.Send_Partner_2_Btn");
		// The sister's later message is awaited first, so the brother has had time to receive the
		// seer's earlier one if it was ever delivered.
		P(Sister).Send("set chatInput 응답해", "click Chat.Send_Partner_2_Btn");
		Soon(P(Brother), "Chat_wait/grid", "응답해", 30);
		Assert.False(HasChat(P(Brother), "나도"));
	}

	[Fact]
	public void Step2_WatcherFindsTheTraitor()
	{
		// Night 1 (not night 0, which may be nearly over when the game is set up): the answer comes at once, to the
		// watcher only.
		Soon(P(Watcher), "dayLabel[0]", "1일째 아침", 90);
		Soon(P(Watcher), "Skill/skillObj[9]", "[panel]", 120);
		Chat(P(Watcher), "배신자를 찾아 보세요.");
		P(Watcher).Send("click Skill_9.targetSelect " + Seat(Traitor));
		Chat(P(Watcher), Seat(Traitor) + "번[-] 플레이어는 배신자 입니다!", 20);
		// The watcher's panel is gone once a target has been picked.
		Assert.Empty(P(Watcher).Show("Skill/skillObj[9]"));
		Assert.False(HasChat(P(Seer), "배신자 입니다!"));
	}

	[Fact]
	public void Step3_WolfLadySeducesTheGuard()
	{
		// Night 1: the wolf lady seduces the guard; the next morning the guard is told, and on night 2 has no skill.
		Soon(P(Lady), "Skill/skillObj[8]", "[panel]", 60);
		Chat(P(Lady), "늑대인간이 죽으면 유혹이 공격으로 변경됩니다.");
		// This is still night 1, because step 2 returns soon after the answer comes.
		P(Lady).Send("click Skill_8.S8_target " + Seat(Guard));
		Chat(P(Lady), Seat(Guard) + "번[-] 플레이어를 [ff0000]유혹[-]하였습니다.", 20);
		Chat(P(Guard), "늑대 아가씨의 유혹에 넘어갔습니다. (하루동안 스킬 사용 불가)", 60);
		Soon(P(Guard), "dayLabel[0]", "2일째 아침", 20);
		Assert.False(HasChat(P(Medium), "유혹에 넘어갔습니다"));
		Chat(P(Guard), "유혹에 걸려 스킬을 사용할 수 없습니다.", 120);
		// Night 2 for the others: the watcher who found the traitor is done; the medium's panel opens as usual.
		Soon(P(Medium), "Skill/skillObj[6]", "[panel]", 20);
		// This is checked only after the medium's panel opens, so night 2 has already begun when
		// the guard's panel is found empty.
		Assert.Empty(P(Guard).Show("Skill/skillObj[5]"));
		Chat(P(Watcher), "배신자를 이미 찾았습니다.", 20);
		Assert.Empty(P(Watcher).Show("Skill/skillObj[9]"));
	}

	[Fact]
	public void Step4_MurdererAssassinatesOnce()
	{
		// Night 2: the murderer kills the seer; everyone sees it the next morning and the card is marked.
		Soon(P(Murderer), "Skill/skillObj[13]", "[panel]", 60);
		Chat(P(Murderer), "암살 대상을 선택해주세요. (단 한번만 사용 가능)");
		P(Murderer).Send("click Skill_13.targetSelect " + Seat(Seer));
		Chat(P(Murderer), Seat(Seer) + "번[-] 플레이어에게 [ff0000]암살[-]을 사용 하였습니다.", 20);
		string line = Seat(Seer) + "번[-] 플레이어가 [ff0000]살인자[-]에게 [ff0000]암살[-]을 당했습니다.";
		// The seer is included in this loop.
		foreach (PlayerProcess p in game.Players) Chat(p, line, 60);
		Soon(P(Wolf), "list_7/" + Seat(Seer) + "/playerStateObj[2]/playSprite[8]", "[sprite]", 20);
		// Night 3: once a game.
		Chat(P(Murderer), "암살을 이미 사용하였습니다.", 120);
		Assert.Empty(P(Murderer).Show("Skill/skillObj[13]"));
	}

	[Fact]
	public void Step5_TrackerLearnsTheWerewolf()
	{
		// Night 3: the tracker tails the medium, whom the werewolf attacks; the next morning the tracker alone learns
		// the werewolf's seat, and its card shows the werewolf.
		Soon(P(Tracker), "Skill/skillObj[14]", "[panel]", 60);
		Chat(P(Tracker), "추적 대상이 공격에 죽으면 늑대인간이 누군지 알 수 있습니다.");
		P(Tracker).Send("click Skill_14.targetSelect " + Seat(Medium));
		Chat(P(Tracker), Seat(Medium) + "번[-] 플레이어의 뒤를 밟아봅니다.", 20);
		Soon(P(Wolf), "Skill/skillObj[1]", "[panel]", 20);
		P(Wolf).Send("click Skill_1.skillBtn 1", "click Skill_1.targetSelect " + Seat(Medium));
		Chat(P(Wolf), Seat(Medium) + "번[-] 플레이어를 [ff0000]공격[-] 하였습니다.", 20);

		foreach (PlayerProcess p in game.Players)
			Chat(p, Seat(Medium) + "번[-] 플레이어가 [ff0000]늑대인간[-]에게 [ff0000]공격[-]을 당했습니다.", 60);
		Chat(P(Tracker), "늑대인간이 누군지 알아냈습니다.", 20);
		Chat(P(Tracker), Seat(Wolf) + "번[-] 플레이어가 [ff0000]늑대인간[-] 입니다.", 20);
		// The trailing 1 is Wolf's job number.
		Assert.EndsWith("[sprite] 1", Soon(P(Tracker), "list_7/" + Seat(Wolf) + "/playSprite[0]", "[sprite]", 20));
		// The murderer is here as a check that only the tracker is told.
		Assert.False(HasChat(P(Murderer), "늑대인간이 누군지 알아냈습니다."));
	}
}
