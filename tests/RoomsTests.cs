using System;
using System.Linq;
using System.Threading;
using Xunit;
using Xunit.Abstractions;

// Issue 7: lobby rooms and the 2D play room up to the start, players driven by typed commands.
[Collection("server")]
public class RoomsTests
{
	readonly ServerFixture server;
	readonly ITestOutputHelper output;
	public RoomsTests(ServerFixture server, ITestOutputHelper output) { this.server = server; this.output = output; }

	static string Tag() { return Guid.NewGuid().ToString("N").Substring(0, 6); }

	[Fact]
	public void SeatRowsAndTooFewToStart()
	{
		string tag = Tag(), room = "방" + tag;
		using var a = Lobby.Enter(server, "a" + tag);
		using var b = Lobby.Enter(server, "b" + tag);
		a.Send("click roomMake.roomMakeOpen roomMake/dialog", "set titleInput " + room, "click roomMake.roomMakeBtn");
		a.Expect("scene: Play");
		b.ShownSoon("roomRow", "[label] " + room);
		b.Send("click roomList_public.publicRoomEnter 7_0");
		b.Expect("scene: Play");
		a.ShownSoon("list_7/2/", "b" + tag);
		foreach (string l in a.Show("")) output.WriteLine(l);
		a.Send("click play_exit_button.startBtn");
		a.ShownSoon("Chat_wait/grid", "방 인원이 부족해서 시작할 수 없습니다.");
	}
}
