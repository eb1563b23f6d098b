using System;
using System.Linq;
using System.Threading;
using Xunit;

// Through the game's own classes: two players on one relay. A room made with roomMake shows in the other's
// roomList with its lobby-listed properties; the other joins with roomList_public; Chat's Send_All_Wait RPC reaches
// Chat_wait on both.
[Collection("server")]
public class RoomTests
{
	readonly ServerFixture server;
	public RoomTests(ServerFixture server) { this.server = server; }

	[Fact]
	public void TwoPlayersMeetInARoomAndChat()
	{
		// The tag keeps the nicks and room title apart from other tests on the shared server.
		string tag = Guid.NewGuid().ToString("N").Substring(0, 6), room = "방" + tag;
		using var a = PlayerProcess.ToLobby(server, "a" + tag);
		using var b = PlayerProcess.ToLobby(server, "b" + tag);
		a.Send("click roomMake.roomMakeOpen roomMake/dialog", "set titleInput " + room, "click roomMake.roomMakeBtn");
		a.Expect("scene: Play");

		b.ShownSoon("roomRow", "[label] " + room);
		Assert.EndsWith("[label] a" + tag, b.ShownSoon("roomRow", "infoLabel[3]"));
		// A default room seats 7, and its maker is the one player in it.
		Assert.EndsWith("[label] (1/7)", b.ShownSoon("roomRow", "infoLabel[1]"));
		b.Send("click roomList_public.publicRoomEnter 7_0");
		b.Expect("scene: Play");

		b.Send("set chatInput 안녕하세요", "click Chat.Send_All_Btn");
		Assert.EndsWith("[label] 안녕하세요", a.ShownSoon("Chat_wait/grid", "안녕하세요"));
		// chatLabel[0] holds the sender's nickname.
		Assert.EndsWith("[label] b" + tag, a.ShownSoon("Chat_wait/grid", "chatLabel[0]"));
		// The sender sees its own message too.
		b.ShownSoon("Chat_wait/grid", "안녕하세요");
	}
}
