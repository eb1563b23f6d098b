using System;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

// Lobby rooms and the 2D waiting room, players driven by typed commands.
[Collection("server")]
public class RoomsTests
{
	readonly ServerFixture server;
	public RoomsTests(ServerFixture server) { this.server = server; }

	/// <summary>
	/// Lobby.Enter takes these as the account's xp. For example, Lv6 = 50*6*7 = 2100, and Lv31 =
	/// 50*31*32 = 49600.
	/// </summary>
	const long Lv6 = 2100, Lv10 = 5500, Lv20 = 21000, Lv31 = 49600; // xp of level L: 50*L*(L+1)

	static void Make(PlayerProcess p, string title, string secret = "", string limit = "0")
	{
		// By default the room has no password and its level is listed as "Lv.0".
		p.Send("click roomMake.roomMakeOpen roomMake/dialog", "set titleInput " + title, "set secretInput " + secret,
			"set limitInput " + limit, "click roomMake.roomMakeBtn");
	}

	// Join by the room's row (the only room listed) and its info popup.
	static void JoinByRow(PlayerProcess p, string title, string password)
	{
		p.ShownSoon("roomRow", "[label] " + title);
		// Clicks roomRow(Clone), which presumes the room is the only one listed.
		p.Send("click roomRow(Clone)/roomList_list.enterRoom");
		p.ShownSoon("roomInfo/obj[0]/label[0]", title);
		p.Send("set roomInfo/obj[0]/obj[1] " + password, "click roomInfo.enter");
	}

	// The seat row (1..11) where p sees nick.
	static int RowOf(PlayerProcess p, string nick)
	{
		// The third part of the row's path is the seat row, the number used in list_7/<row>/
		// paths.
		return int.Parse(p.ShownSoon("waitLabel[0]", "[label] " + nick).Split('/')[2]);
	}

	[Fact]
	public void RoomListShowsAMadeRoomAndTheDialogRefuses()
	{
		string tag = TestData.Tag(), room = "목록" + tag;
		using var a = Lobby.Enter(server, "a" + tag);
		using var b = Lobby.Enter(server, "b" + tag);
		Make(a, room);
		a.Expect("Message: 방 만드는 중입니다.");
		a.Expect("scene: Play");

		b.ShownSoon("roomRow", "[label] " + room);
		foreach (string text in new[] { "(1/7)", "대기", "a" + tag, "7인 일반", "Lv.0" }) b.ShownSoon("roomRow", "[label] " + text);
		b.ShownSoon("tabLabel[0]", "7 인 (1)");
		b.ShownSoon("autoEnterLabel[0]", "현재 1개 방이 존재합니다.");
		b.ShownSoon("tabLabel[2]", "게임중 (0)");

		// More waiting rooms than the list's 10 rows (10 more, made by bare relay peers): the first 10 show and the counts
		// go on.
		var peers = Enumerable.Range(0, 10).Select(i => new RelayPeer(server, "/photon")).ToList();
		try
		{
			foreach (RelayPeer peer in peers)
			{
				peer.Send(new JsonObject { ["op"] = "hello", ["name"] = "m" + tag });
				peer.Expect("welcome");
				// Each peer's room carries every key the lobby list reads, so it counts as a
				// 7-seat waiting room.
				var props = new JsonObject { ["roomState"] = new JsonArray("i", 0), ["roomMax"] = new JsonArray("i", 7), ["roomMode"] = new JsonArray("i", 0),
					["roomMaker"] = new JsonArray("s", "m" + tag), ["roomSecret"] = new JsonArray("s", ""), ["roomLimit"] = new JsonArray("s", "0"), ["PO"] = new JsonArray("s", "") };
				peer.Send(new JsonObject { ["op"] = "create", ["room"] = TestData.Tag(), ["visible"] = true, ["open"] = true, ["max"] = 7,
					["props"] = props, ["lobby"] = new JsonArray(props.Select(x => (JsonNode)x.Key).ToArray()) });
				peer.Expect("joined");
			}
			// a's room plus the 10 made here.
			b.ShownSoon("tabLabel[0]", "7 인 (11)");
			// Only 10 rows are drawn even though the count reads 11.
			Assert.Equal(10, b.Show("roomRow").Count(l => l.Contains("/infoLabel[0] [label] ")));
		}
		finally { peers.ForEach(p => p.Dispose()); }

		// Level 0: the 11-player tab and room are refused; a title in use makes no room.
		b.Send("click roomList.tabSwap 1");
		// b is level 0 and the 11-player tab starts at level 15.
		b.Expect("Message: '11인'방은 15레벨 부터 입장 가능합니다.");
		b.Send("click roomMake.roomMakeOpen roomMake/dialog", "click roomMake.countSet 11", "set titleInput x" + tag, "click roomMake.roomMakeBtn");
		b.Expect("Message: '11인'방은 15레벨 부터 만드실 수 있습니다.");
		// The title is already a's room, so no room is made. After 2 s the scene command must
		// still report Main.
		b.Send("click roomMake.countSet 7", "set titleInput " + room, "click roomMake.roomMakeBtn", "wait 2", "scene");
		Assert.Equal("scene: Main", b.Expect("scene: "));
	}

	[Fact]
	public void JoinByRowChecksPasswordThenLevel()
	{
		string tag = TestData.Tag(), room = "비번" + tag;
		using var a = Lobby.Enter(server, "a" + tag, Lv10);
		using var b = Lobby.Enter(server, "b" + tag);
		// c at level 6 clears the room's limit of 5, while b at level 0 does not.
		using var c = Lobby.Enter(server, "c" + tag, Lv6);
		Make(a, room, "pw1", "5");
		a.Expect("scene: Play");

		b.ShownSoon("roomRow", "[label] 비밀");
		b.ShownSoon("roomRow", "[label] Lv.5");
		JoinByRow(b, room, "nope");
		b.Expect("Message: 비밀번호가 일치하지 않습니다.");
		// The wrong password keeps the info popup open, with the level limit marked.
		Assert.Contains(b.Show("roomInfo/obj[0]/label"), l => l.EndsWith("[label] Lv.5 ▲"));
		b.Send("set roomInfo/obj[0]/obj[1] pw1", "click roomInfo.enter");
		// The right password is accepted first and only then is the level refused: the password is
		// checked before the level.
		b.Expect("Message: 입장 가능한 레벨이 부족합니다..");

		JoinByRow(c, room, "pw1");
		c.Expect("Message: 방 입장 중입니다.");
		c.Expect("scene: Play");
		RowOf(a, "c" + tag);
	}

	[Fact]
	public void AutoEnterAndQuickJoin()
	{
		string tag = TestData.Tag(), room = "빠른" + tag;
		using var a = Lobby.Enter(server, "a" + tag);
		using var b = Lobby.Enter(server, "b" + tag);
		using var c = Lobby.Enter(server, "c" + tag);
		Make(a, room);
		a.Expect("scene: Play");

		b.ShownSoon("autoEnterLabel[0]", "현재 1개 방이 존재합니다.");
		b.Send("click roomList.imme_enter roomList/0/7");
		b.Expect("scene: Play");
		c.ShownSoon("roomRow", "[label] " + room);
		c.Send("click roomList_public.publicRoomEnter 7_0");
		c.Expect("scene: Play");
		RowOf(a, "b" + tag);
		RowOf(a, "c" + tag);
	}

	[Fact]
	public void RankEnterMakesARankRoomThatOthersListAndJoin()
	{
		string tag = TestData.Tag();
		using var a = Lobby.Enter(server, "a" + tag, Lv31);
		using var b = Lobby.Enter(server, "b" + tag);
		a.Send("click roomList.rank_enter");
		a.Expect("Message: 랭크 게임 입장중 입니다.");
		a.Expect("scene: Play");

		// The rank room has every key the lobby reads: the list keeps running and shows it.
		b.ShownSoon("roomRow", "[label] rank#");
		b.ShownSoon("roomRow", "[label] (1/11)");
		b.Send("click roomList.rank_enter");
		b.Expect("scene: Play");
		// Rank rooms hide who is who: two rows of unknown players, the rank bar instead of the waiting bar.
		for (int i = 0; i < 20 && b.Show("rankLabel").Count < 2; i++) System.Threading.Thread.Sleep(500);
		Assert.Equal(2, b.Show("rankLabel").Count);
		Assert.Empty(b.Show("waitLabel[0]"));
		b.ShownSoon("TopBar/barObj[4]", "[panel]");
	}

	[Fact]
	public void WaitingRoomBarChatKickAndLeave()
	{
		string tag = TestData.Tag(), room = "대기" + tag, an = "a" + tag, bn = "b" + tag;
		using var a = Lobby.Enter(server, an, Lv20);
		using var b = Lobby.Enter(server, bn);
		using var c = Lobby.Enter(server, "c" + tag);
		Make(a, room, "pw");
		a.Expect("scene: Play");
		JoinByRow(b, room, "pw");
		b.Expect("scene: Play");

		// Wait bar: title, maker, master, mode, secret; only the master of a secret room may open it.
		foreach (string text in new[] { room, an, "일반", "비밀방 - pw" }) b.ShownSoon("waitBarLabel", "[label] " + text);
		// Only the master sees the button that opens a secret room.
		Assert.Single(a.Show("publicBtn"));
		Assert.Empty(b.Show("publicBtn"));
		a.Send("click TopBar.secretTopublic");
		b.ShownSoon("waitBarLabel[4]", "[label] 공개방");

		b.Send("set chatInput 반갑습니다", "click Chat.Send_All_Btn");
		a.ShownSoon("Chat_wait/grid", "반갑습니다");

		// Kick: level 20 and up only, never the master; the master's menu shows the kick button.
		int aRow = RowOf(b, an);
		b.Send("click list_7/" + aRow + "/playerMenu.menuOpen");
		// A player who isn't master sees no kick panel in the menu.
		Assert.Empty(b.Show("menuObj[0]"));
		b.Send("click list_7/" + aRow + "/playerMenu.po");
		// b is refused for level before any check that a is the master.
		b.ShownSoon("Chat_wait/grid", "20레벨 부터 사용하실 수 있습니다.");
		a.Send("click list_7/" + RowOf(a, an) + "/playerMenu.po");
		// a passes the level check but can't kick itself as master.
		a.ShownSoon("Chat_wait/grid", "방장은 강제 퇴장시킬 수 없습니다.");
		int bRow = RowOf(a, bn);
		a.Send("click list_7/" + bRow + "/playerMenu.menuOpen");
		a.ShownSoon("list_7/" + bRow + "/menuDisplay/menuObj[0]", "[panel]");
		a.Send("click list_7/" + bRow + "/playerMenu.po");

		// The kicked player leaves at once and is told; the master stays and sees the seat freed. The notice's ok goes to
		// the lobby, where the kicked player no longer sees the room that others see.
		b.ShownSoon("OutNotice/noticeObj", "[panel]");
		a.GoneSoon("waitLabel[0]", bn);
		b.Send("click OutNotice.ok");
		b.Expect("scene: Main");
		c.ShownSoon("roomRow", "[label] " + room);
		// The 2 s let b's list refresh, so the room's absence is checked after the list updates,
		// while c still lists it.
		b.Send("wait 2");
		Assert.DoesNotContain(b.Show("roomRow"), l => l.Contains(room));
	}
}
