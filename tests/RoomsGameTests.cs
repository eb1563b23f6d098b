using System.Linq;
using StandInServer;
using Xunit;

// In the shared game of 7 (GameFixture): the start of a full room, and report/commend from a seat row.
[Collection("game")]
public class RoomsGameTests
{
	readonly GameFixture game;
	public RoomsGameTests(GameFixture game) { this.game = game; }

	[Fact]
	public void FullRoomStartsWithSeatsAndJobsDealt()
	{
		// Every player got its own seat 1..7 and a job of the 7-seat line-up (its first 7 jobs, a wolf among them).
		Assert.Equal(Enumerable.Range(1, 7), game.Seats.OrderBy(s => s));
		Assert.Equal(Backend.LineUps[0].Take(7).OrderBy(j => j), game.Jobs.OrderBy(j => j));
		// Seats 1..7 each dealt once, and job 1 is among the jobs dealt.
		Assert.Contains(1, game.Jobs);
		// roomState Play on every player: the waiting bar and the start button are gone for good.
		foreach (PlayerProcess p in game.Players)
		{
			Assert.Empty(p.Show("TopBar/barObj[0]"));
			Assert.Empty(p.Show("play_exit_button/buttonObj[0]"));
		}
	}

	[Fact]
	public void ReportAndCommendFromASeatRow()
	{
		PlayerProcess p1 = game.Players[1], p2 = game.Players[2];
		// Players and Nicks share indices: p1 reports and commends Nicks[3], and p2 is poor.
		string target = game.Nicks[3], poor = game.Nicks[2];
		Account t, n;
		long pink;
		lock (Backend.Lock)
		{
			t = Backend.Accounts.Find(a => a.Nick == target);
			n = Backend.Accounts.Find(a => a.Nick == poor);
			pink = n.Pink;
			// poor's pink diamonds are emptied so p2's commend is refused; they are put back
			// below.
			n.Pink = 0;
		}
		long fame = t.Fame;
		string row = "list_7/" + game.Seats[3] + "/";

		// Report: at least 10 characters; once per reported player.
		p1.ShownSoon(row + "playerStateObj[2]/playLabel[1]", target);
		p1.Send("click " + row + "playerList_list.pmOpen");
		p1.ShownSoon("EM/obj[6]/label[0]", target);
		p1.Send("click EM.rOpen", "click EM.reportType 2", "set EM/obj[6]/obj[8]/input[0] 짧은 글", "click EM.report");
		p1.Expect("Message: 신고 내용을 10자 이상 작성해 주세요.");
		// The backend unreachable: told, and the report can be sent again.
		using (TestData.Answer(50, null))
		{
			p1.Send("set EM/obj[6]/obj[8]/input[0] 밤마다 채팅으로 욕설을 합니다", "click EM.report");
			p1.Expect("Message: Error(em_r)");
		}
		p1.Send("click " + row + "playerList_list.pmOpen", "click EM.rOpen", "click EM.reportType 2", "set EM/obj[6]/obj[8]/input[0] 밤마다 채팅으로 욕설을 합니다", "click EM.report");
		p1.Expect("Message: ［" + target + "］ 신고 완료.");
		// No report type is chosen this time, and the report is still refused: one report per
		// reported player.
		p1.Send("click " + row + "playerList_list.pmOpen", "click EM.rOpen", "set EM/obj[6]/obj[8]/input[0] 밤마다 채팅으로 욕설을 합니다", "click EM.report");
		p1.Expect("Message: ［" + target + "］ 이미 신고한 플레이어 입니다.");
		lock (Backend.Lock)
		{
			Report rep = Backend.Reports.Find(x => x.To == target);
			// The stored report holds the sender, type 2 and the long text, not the rejected short
			// one.
			Assert.Equal((game.Nicks[1], 2, "밤마다 채팅으로 욕설을 합니다"), (rep.From, rep.Kind, rep.Text));
		}

		// Commend: costs a pink diamond (none: refused), gives the player fame; the button then greys out.
		p2.ShownSoon(row + "playerStateObj[2]/playLabel[1]", target);
		p2.Send("click " + row + "playerList_list.pmOpen", "click EM.cOpen", "click EM.commend");
		p2.Expect("Message: 핑크 다이아가 부족합니다.");
		lock (Backend.Lock) n.Pink = pink;
		// While L[49] answers 404 the commend fails with Error(em_c) and adds no fame.
		using (TestData.Answer(49, null))
		{
			p1.Send("click " + row + "playerList_list.pmOpen", "click EM.cOpen", "click EM.commend");
			p1.Expect("Message: Error(em_c)");
		}
		p1.Send("click " + row + "playerList_list.pmOpen", "click EM.cOpen", "click EM.commend");
		p1.Expect("Message: ［" + target + "］ 칭찬 완료.");
		// Only the one successful commend counts: exactly +1 fame.
		lock (Backend.Lock) Assert.Equal(fame + 1, t.Fame);
	}
}
