using System;
using System.Linq;
using System.Threading;
using Xunit;

// Issue 3 through the game's own classes: two players on one relay. A room made with roomMake shows in the other's
// roomList with its lobby-listed properties; the other joins with roomList_public; Chat's Send_All_Wait RPC reaches
// Chat_wait on both.
[Collection("server")]
public class RoomTests
{
	readonly ServerFixture server;
	public RoomTests(ServerFixture server) { this.server = server; }

	static PlayerProcess ToLobby(ServerFixture server, string nick)
	{
		var p = new PlayerProcess(server, google: "g" + Guid.NewGuid().ToString("N"));
		p.Expect("scene: Login");
		p.Send("click connect_server.connectBtn", "wait 1", "click channel.select", "wait 1", "set nameSetObj/name " + nick, "click connect_server.nameSet");
		p.Expect("scene: Main");
		return p;
	}

	// Shows until a line with text appears (the lobby list refreshes once a second).
	static string ShownSoon(PlayerProcess p, string filter, string text)
	{
		for (int i = 0; i < 20; i++)
		{
			string line = p.Show(filter).FirstOrDefault(l => l.Contains(text));
			if (line != null) return line;
			Thread.Sleep(500);
		}
		throw new Xunit.Sdk.XunitException("never shown: " + text);
	}

	[Fact]
	public void TwoPlayersMeetInARoomAndChat()
	{
		string tag = Guid.NewGuid().ToString("N").Substring(0, 6), room = "방" + tag;
		using var a = ToLobby(server, "a" + tag);
		using var b = ToLobby(server, "b" + tag);
		a.Send("click roomMake.roomMakeOpen roomMake/dialog", "set titleInput " + room, "click roomMake.roomMakeBtn");
		a.Expect("scene: Play");

		ShownSoon(b, "roomRow", "[label] " + room);
		Assert.EndsWith("[label] a" + tag, ShownSoon(b, "roomRow", "infoLabel[3]"));
		Assert.EndsWith("[label] (1/7)", ShownSoon(b, "roomRow", "infoLabel[1]"));
		b.Send("click roomList_public.publicRoomEnter 7_0");
		b.Expect("scene: Play");

		b.Send("set chatInput 안녕하세요", "click Chat.Send_All_Btn");
		Assert.EndsWith("[label] 안녕하세요", ShownSoon(a, "Chat_wait/grid", "안녕하세요"));
		Assert.EndsWith("[label] b" + tag, ShownSoon(a, "Chat_wait/grid", "chatLabel[0]"));
		ShownSoon(b, "Chat_wait/grid", "안녕하세요");
	}
}
