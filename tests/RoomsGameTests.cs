using System.Linq;
using Xunit;

// Issue 7, the start of a full room: the shared game of 7 (GameFixture).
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
		Assert.Equal(StandInServer.Backend.LineUps[0].Take(7).OrderBy(j => j), game.Jobs.OrderBy(j => j));
		Assert.Contains(1, game.Jobs);
		// roomState Play on every player: the waiting bar and the start/exit buttons are gone for good.
		foreach (PlayerProcess p in game.Players)
		{
			Assert.Empty(p.Show("TopBar/barObj[0]"));
			Assert.Empty(p.Show("play_exit_button/buttonObj"));
		}
	}
}
