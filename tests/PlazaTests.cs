using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

// The 3D plaza, through the game's own classes: a plaza-size room made with roomMake (or quick-joined with
// roomList_public "plaza") loads the scene Plaza; Manager_3D spawns each avatar with PhotonNetwork.Instantiate;
// player_Manager hangs its name tag, playerList_3D lists the avatars; Jump and Behavior drive the avatar and its
// animator, and player_object_sync carries them to the other player; Exit leaves.
[Collection("server")]
public class PlazaTests
{
	readonly ServerFixture server;
	public PlazaTests(ServerFixture server) { this.server = server; }

	// Two players in one plaza: a makes it at the plaza size, b quick-joins it from the lobby.
	static (PlayerProcess a, PlayerProcess b, string an, string bn) Plaza(ServerFixture server)
	{
		string tag = Guid.NewGuid().ToString("N").Substring(0, 6), an = "a" + tag, bn = "b" + tag;
		PlayerProcess a = PlayerProcess.ToLobby(server, an), b = null;
		// If b's start or the plaza fails, both processes are ended before the rethrow.
		try
		{
			b = PlayerProcess.ToLobby(server, bn);
			// countSet 10 picks the plaza size before the dialog opens. The tag in the title tells
			// this room from other tests' rooms.
			a.Send("click roomMake.countSet 10", "click roomMake.roomMakeOpen roomMake/dialog", "set titleInput 광장" + tag, "click roomMake.roomMakeBtn");
			a.Expect("scene: Plaza");
			Assert.EndsWith("[label] 10인 광장", b.ShownSoon("roomRow", "10인"));
			// The plaza tab counts one plaza room.
			b.ShownSoon("tabLabel[3]", "광 장 (1)");
			b.Send("click roomList_public.publicRoomEnter plaza");
			b.Expect("scene: Plaza");
			return (a, b, an, bn);
		}
		catch { a.Dispose(); b?.Dispose(); throw; }
	}

	// The avatars' bodies as the player shows them: (x, y, z, vertical speed) each.
	static List<float[]> Bodies(PlayerProcess p) { return Bodies(p.Show("player_3D")); }
	static List<float[]> Bodies(List<string> shown)
	{
		var r = new List<float[]>();
		foreach (string l in shown)
		{
			// Groups 1–3 are the position and group 4 is the vertical speed. For example,
			// "[rigidbody] (1.5, 0, -2) v (0, 9.2, 0)" gives {1.5, 0, -2, 9.2}.
			Match m = Regex.Match(l, @"\[rigidbody\] \(([-\d.]+), ([-\d.]+), ([-\d.]+)\) v \([-\d.]+, ([-\d.]+),");
			// The player prints '.' decimals, so parsing must not follow the machine's culture.
			if (m.Success) r.Add(new[] { 1, 2, 3, 4 }.Select(i => float.Parse(m.Groups[i].Value, CultureInfo.InvariantCulture)).ToArray());
		}
		return r;
	}

	static List<float[]> BodiesSoon(PlayerProcess p, Func<List<float[]>, bool> seen, string what)
	{
		// 60 tries 150 ms apart, about 9 s.
		for (int i = 0; i < 60; i++)
		{
			List<float[]> b = Bodies(p);
			if (seen(b)) return b;
			Thread.Sleep(150);
		}
		throw new Xunit.Sdk.XunitException("never seen: " + what);
	}

	static List<string> Texts(PlayerProcess p, string filter)
	{
		// Sorted, so the order in which the player lists the labels doesn't matter.
		return p.Show(filter).Where(l => l.Contains("/label[0] [label] ")).Select(l => l.Substring(l.IndexOf("[label] ") + 8)).OrderBy(s => s).ToList();
	}

	static List<string> TextsSoon(PlayerProcess p, string filter, params string[] expected)
	{
		List<string> want = expected.OrderBy(s => s).ToList(), got = null;
		for (int i = 0; i < 30; i++)
		{
			got = Texts(p, filter);
			if (got.SequenceEqual(want)) return got;
			Thread.Sleep(300);
		}
		throw new Xunit.Sdk.XunitException(filter + ": " + string.Join(",", got) + " instead of " + string.Join(",", want));
	}

	[Fact]
	public void EnteringThePlazaShowsBothAvatarsWithTheirNamesOnBoth()
	{
		var (a, b, an, bn) = Plaza(server);
		using (a) using (b)
		{
			// Each avatar's name tag (Manager_3D/names) and the plaza list (playerList_3D) show both names and both
			// name plates (a new account's label 0) on both.
			foreach (PlayerProcess p in new[] { a, b })
			{
				TextsSoon(p, "Manager_3D/names/", an, bn);
				TextsSoon(p, "playerList_3D/grid/", an, bn);
				// Two players, each with a plate in its name tag and one in the list: 4 on each
				// player.
				Assert.Equal(4, p.Show("/sprite[0]").Count(l => l.EndsWith("[sprite] label_0")));
				Assert.Equal(2, BodiesSoon(p, l => l.Count == 2, "two avatars").Count);
				Assert.EndsWith(" fps", p.ShownSoon("FPS/fpsLabel", "fps"));
			}
		}
	}

	[Fact]
	public void JumpRisesAndLandsAndAnEmoteSetsTheAnimatorOnBoth()
	{
		var (a, b, an, bn) = Plaza(server);
		using (a) using (b)
		{
			// Both avatars fall from their spawn height onto the ground.
			BodiesSoon(a, l => l.Count == 2 && l.All(x => x[1] == 0), "both avatars on the ground");
			// A second Jump while rising does nothing: the speed keeps falling from 10.
			a.Send("click Manager_3D.Jump", "wait 0.3", "click Manager_3D.Jump");
			// Only a's avatar is moving vertically. Its speed after 0.3 s lies well below the
			// jump's 10, so the second Jump didn't start a new one.
			float[] up = Bodies(a).Single(x => x[3] != 0);
			Assert.InRange(up[3], 1, 9);
			BodiesSoon(a, l => l.Any(x => x[1] > 1), "a rising");
			Assert.Contains("State=1", a.ShownSoon("player_3D", "State=1"));
			// b sees a's avatar (the same x, z) rise through the stream, and both see it land.
			BodiesSoon(b, l => l.Any(x => x[0] == up[0] && x[2] == up[2] && x[1] > 1), "a's avatar rising on b");
			BodiesSoon(a, l => l.Count == 2 && l.All(x => x[1] == 0), "a landed");
			BodiesSoon(b, l => l.Count == 2 && l.All(x => x[1] == 0), "a landed on b");
			a.ShownSoon("player_3D", "State=0");

			// An emote: the panel opens, Behavior plays emote 3 and closes it; the animator holds it on both.
			a.Send("click Manager_3D.bOpen");
			a.ShownSoon("Manager_3D/bObj", "[panel]");
			a.Send("click Manager_3D.Behavior 3");
			a.ShownSoon("player_3D", "State=2 Blend=3");
			Assert.DoesNotContain(a.Show("Manager_3D/bObj"), l => l.Contains("[panel]"));
			b.ShownSoon("player_3D", "State=2 Blend=3");

			// Landing keeps an emote; a jump ends it.
			Thread.Sleep(500);
			// After 0.5 s the avatar has landed and the emote state is still held.
			Assert.Contains(a.Show("player_3D"), l => l.Contains("State=2 Blend=3"));
			a.Send("click Manager_3D.Jump");
			BodiesSoon(a, l => l.Any(x => x[1] > 1), "a rising again");
			// Falling back, the avatar keeps the jump state until it lands.
			List<string> fall = null;
			// Shows without pausing, so that one listing catches the avatar above 0.5 while
			// falling faster than 1.
			for (int i = 0; i < 100 && fall == null; i++)
			{
				List<string> shown = a.Show("player_3D");
				if (Bodies(shown).Any(x => x[1] > 0.5f && x[3] < -1)) fall = shown;
			}
			Assert.Contains(fall, l => l.Contains("State=1"));
			BodiesSoon(a, l => l.Count == 2 && l.All(x => x[1] == 0), "a landed again");
			// On b the state returns to 0 while Blend keeps the emote's 3.
			b.ShownSoon("player_3D", "State=0 Blend=3");
		}
	}

	[Fact]
	public void ExitReturnsToTheLobbyAndTheAvatarLeavesTheOther()
	{
		var (a, b, an, bn) = Plaza(server);
		using (a) using (b)
		{
			TextsSoon(b, "Manager_3D/names/", an, bn);
			a.Send("click Exit.exit");
			a.Expect("Message: 방을 나가는 중입니다.");
			a.Expect("scene: Main");
			TextsSoon(b, "Manager_3D/names/", bn);
			TextsSoon(b, "playerList_3D/grid/", bn);
			Assert.Single(BodiesSoon(b, l => l.Count == 1, "one avatar"));
		}
	}
}
