using System;
using System.Linq;
using Xunit;

// Through the game's own classes: the lobby's social panels (Messenger, Community, Player_detail, Post,
// Quest, Attend, Email_Manager, Notice) driven by typed commands against the stand-in server, two or three players
// where another person is involved.
[Collection("server")]
public class SocialTests
{
	readonly ServerFixture server;
	public SocialTests(ServerFixture server) { this.server = server; }

	static void Ask(PlayerProcess from, string to, string text = "같이 해요")
	{
		// Fills in the target nickname and the greeting, then sends the request.
		from.Send("click Messenger.open", "click Messenger.addOpen", "set requestInput[0] " + to, "set requestInput[1] " + text, "click Messenger.addRequest");
	}

	static void Befriend(PlayerProcess a, PlayerProcess b, string bNick, string aNick)
	{
		Ask(a, bNick);
		a.Expect("Message: 친구 추가 요청 완료.");
		b.Send("click Messenger.tabSwap 1");
		b.ShownSoon("grid2", "[label] " + aNick);
		b.Send("click Messenger_request_list.request_ok");
		b.Expect("Message: 친구 요청 수락 완료.");
	}

	// The board takes posts once Photon Chat is connected (its input shows).
	static void Connected(PlayerProcess p) { p.ShownSoon("Community/obj/limitObj[0]", "chatInput [input]"); }

	// A board post, seen on the poster's own board.
	static void Post(PlayerProcess p, string text)
	{
		Connected(p);
		p.Send("click Community.reg_check", "set Community/obj/limitObj[0]/chatInput " + text, "click Community.ok");
		p.ShownSoon("Community/obj/grid", "[label] " + text);
	}

	[Fact]
	public void FriendRequestAcceptListAndRemove()
	{
		string t = TestData.Tag(), an = "fa" + t, bn = "fb" + t;
		using var a = PlayerProcess.ToLobby(server, an);
		using var b = PlayerProcess.ToLobby(server, bn);
		Ask(a, "nobody" + t);
		a.Expect("Message: 해당 플레이어를 찾을 수 없습니다.");
		Ask(a, bn, "친구 해요");
		a.Expect("Message: 친구 추가 요청 완료.");

		b.Send("click Messenger.tabSwap 1");
		b.ShownSoon("grid2", "[label] " + an);
		b.ShownSoon("grid2", "[label] 친구 해요");
		b.Send("click Messenger_request_list.request_ok");
		b.Expect("Message: 친구 요청 수락 완료.");
		// An accepted request leaves the request list.
		Assert.DoesNotContain(b.Show("grid2"), l => l.EndsWith("[label] " + an));
		b.Send("click Messenger.tabSwap 0");
		b.ShownSoon("grid3", "[label] " + an);
		b.ShownSoon("grid3", "[label] 접속중");

		a.Send("click Messenger.tabSwap 0");
		a.ShownSoon("grid3", "[label] " + bn);
		// The row's button opens the confirmation, and the second click removes the friend.
		a.Send("click Messenger_list.friend_remove", "click Messenger.friend_remove");
		a.Expect("Message: 친구 제거 완료.");
		a.Send("wait 1");
		Assert.DoesNotContain(a.Show("grid3"), l => l.EndsWith("[label] " + bn));
	}

	[Fact]
	public void FriendRequestRulesAndReject()
	{
		string t = TestData.Tag(), an = "ra" + t, bn = "rb" + t;
		using var a = PlayerProcess.ToLobby(server, an);
		using var b = PlayerProcess.ToLobby(server, bn);
		// A player cannot ask themselves.
		Ask(a, an);
		a.Expect("Message: 본인을 친구 추가 요청하실 수 없습니다.");
		Ask(a, bn);
		a.Expect("Message: 친구 추가 요청 완료.");
		Ask(a, bn);
		a.Expect("Message: 이미 친구 요청 하였습니다.");

		b.Send("click Messenger.tabSwap 1");
		b.ShownSoon("grid2", "[label] " + an);
		b.Send("click Messenger_request_list.request_no");
		b.Expect("Message: 친구 요청 거절 완료.");
		b.Send("wait 1");
		Assert.DoesNotContain(b.Show("grid2"), l => l.EndsWith("[label] " + an));
		b.Send("click Messenger.tabSwap 0", "wait 1");
		Assert.DoesNotContain(b.Show("grid3"), l => l.EndsWith("[label] " + an));

		// Friends already: a new request is refused.
		Befriend(a, b, bn, an);
		// The refusal is worded the same as for a pending request.
		Ask(a, bn);
		a.Expect("Message: 이미 친구 요청 하였습니다.");
	}

	[Fact]
	public void DirectChatReachesTheFriendAndStaysInHistory()
	{
		string t = TestData.Tag(), an = "ca" + t, bn = "cb" + t;
		using var a = PlayerProcess.ToLobby(server, an);
		using var b = PlayerProcess.ToLobby(server, bn);
		Befriend(a, b, bn, an);
		b.Send("click Messenger.tabSwap 0");
		b.ShownSoon("grid3", "[label] " + an);
		// Empty replies are errors: the history loads (at the end) and the line is sent afterwards.
		using (TestData.Answer(109, _ => ""))
		{
			b.Send("click Messenger_list.friend_chat");
			b.Expect("Message: Error(board_list_friend)");
		}
		a.Send("click Messenger.tabSwap 0");
		a.ShownSoon("grid3", "[label] " + bn);
		a.Send("click Messenger_list.friend_chat", "wait 1");
		// Request code 108 (the line being sent) answers empty for this block only.
		using (TestData.Answer(108, _ => ""))
		{
			a.Send("set Messenger/obj[0]/obj[3]/chatInput 못 간 말", "click Messenger.ok");
			a.Expect("Message: Error(board_reg_friend)");
		}
		a.Send("set Messenger/obj[0]/obj[3]/chatInput 안녕 " + bn, "click Messenger.ok");

		Assert.EndsWith("[label] 안녕 " + bn, b.ShownSoon("Messenger/obj[0]/obj[3]/grid", "안녕 " + bn));
		b.ShownSoon("Messenger/obj[0]/obj[3]/grid", "[label] " + an);
		b.Send("click Messenger.chatClose", "click Messenger_list.friend_chat");
		// After reopening, the line comes from the stored history, with a "[sub]" part after the
		// text.
		b.ShownSoon("Messenger/obj[0]/obj[3]/grid", "안녕 " + bn + " [sub]");
	}

	// M_Chat makes one new-chat badge however many friends wrote; it goes when they are read.
	[Fact]
	public void OneNewChatBadgeForManyUnreadFriends()
	{
		string t = TestData.Tag(), an = "na" + t, bn = "nb" + t, cn = "nc" + t;
		using var a = PlayerProcess.ToLobby(server, an);
		using var b = PlayerProcess.ToLobby(server, bn);
		using var c = PlayerProcess.ToLobby(server, cn);
		Befriend(a, b, bn, an);
		Befriend(c, b, bn, cn);
		b.Send("click Messenger.tabSwap 0");
		b.ShownSoon("grid3", "[label] " + cn);
		// Both a and c write to b, so b has two unread friends.
		foreach (var (p, friend) in new[] { (a, bn), (c, bn) })
		{
			p.Send("click Messenger.tabSwap 0");
			p.ShownSoon("grid3", "[label] " + friend);
			p.Send("click Messenger_list.friend_chat", "wait 1", "set Messenger/obj[0]/obj[3]/chatInput 읽어줘", "click Messenger.ok");
			p.ShownSoon("Messenger/obj[0]/obj[3]/grid", "읽어줘");
		}
		b.ShownSoon("notice_new_chat", "[panel]");
		// The badge is a scene object: in a room the unread flags make it anew, once.
		b.Send("click roomMake.roomMakeOpen roomMake/dialog", "set titleInput 배지" + t, "click roomMake.roomMakeBtn");
		b.Expect("scene: Play");
		b.ShownSoon("notice_new_chat", "[panel]");
		b.Send("wait 1");
		// Two unread friends still make a single badge.
		Assert.Single(b.Show("notice_new_chat"));
	}

	[Fact]
	public void BoardPostReachesOthersAndStaysAfterRestart()
	{
		// A Google id lets the same account come back after the process has quit.
		string t = TestData.Tag(), bg = "g" + Guid.NewGuid().ToString("N");
		using var a = PlayerProcess.ToLobby(server, "ba" + t);
		using (var b = PlayerProcess.ToLobby(server, "bb" + t, bg))
		{
			Connected(b);
			Post(a, "게시판" + t);
			Assert.EndsWith("[label] ba" + t, b.ShownSoon("Community/obj/grid", "label[0] [label] ba" + t));
			b.ShownSoon("Community/obj/grid", "[label] 게시판" + t);
			b.Send("quit");
			Assert.True(b.Exited(10));
		}
		// With no nickname and the same Google id, the existing account signs in again.
		using var again = PlayerProcess.ToLobby(server, null, bg);
		again.ShownSoon("Community/obj/grid", "[label] 게시판" + t + " [sub]");
	}

	[Fact]
	public void BoardPostsCostPinkDiamonds()
	{
		string t = TestData.Tag();
		using var a = PlayerProcess.ToLobby(server, "pa" + t);
		// Ten posts go through, and the eleventh is refused for lack of pink diamonds.
		for (int i = 0; i < 10; i++) Post(a, "글" + i + t);
		a.Send("click Community.reg_check", "set Community/obj/limitObj[0]/chatInput 하나 더", "click Community.ok");
		a.Expect("Message: 핑크 다이아가 부족합니다.");
	}

	[Fact]
	public void ProfileFromABoardRowWithAddFriend()
	{
		string t = TestData.Tag(), an = "da" + t, bn = "db" + t;
		using var a = PlayerProcess.ToLobby(server, an);
		using var b = PlayerProcess.ToLobby(server, bn);
		Connected(b);
		// One post stands in the last of the rows that share a name: the player names that row (NAME#k).
		Post(a, "프로필" + t);
		// The fourth path segment is the row's name, with a "#k" suffix.
		string row = b.ShownSoon("Community/obj/grid", "[label] 프로필" + t).Split('/')[3];
		Assert.Contains("#", row);
		// An empty reply is an error: the profile opens again afterwards.
		using (TestData.Answer(34, _ => ""))
		{
			b.Send("click " + row + "/Community_list.detail");
			b.Expect("Message: Error(pir)");
		}
		b.Send("click " + row + "/Community_list.detail");
		Assert.EndsWith("[label] " + an, b.ShownSoon("Player_detail", "iobj[2]/label[0]"));
		Assert.EndsWith("[label] 0승 0패", b.ShownSoon("Player_detail", "iobj[2]/label[1]"));
		Assert.EndsWith("[label] Lv.0", b.ShownSoon("Player_detail", "/1/label[0]"));
		b.Send("click Player_detail.addRequest");
		b.Expect("Message: 친구 추가 요청 완료.");
		a.Send("click Messenger.tabSwap 1");
		a.ShownSoon("grid2", "[label] " + bn);
	}

	[Fact]
	public void MailOfEachKindIsReceivedOnce()
	{
		string t = TestData.Tag(), g = "g" + Guid.NewGuid().ToString("N");
		using var a = PlayerProcess.ToLobby(server, "ma" + t, g);
		// Unread mail shows a "new" sprite on the post button.
		a.ShownSoon("Post/obj[3]", "[sprite] new");
		a.Send("click Post.open");
		// Kinds 0 to 3 bring gold, pink diamonds, fame, and an item. Kind 4, received below,
		// brings a label.
		string[] got = { "골드를 받았습니다.", "핑크 다이아를 받았습니다.", "명성을 받았습니다.", "아이템을 받았습니다." };
		for (int k = 0; k < got.Length; k++)
		{
			FirstMail(a, k);
			a.Send("click post_list.receive " + k);
			a.Expect("Message: " + got[k]);
		}
		FirstMail(a, 4);
		// The same Google id, so this is a second process on the same account.
		using var other = PlayerProcess.ToLobby(server, null, g);
		other.Send("click Post.open");
		FirstMail(other, 4);
		a.Send("click post_list.receive 4");
		a.Expect("Message: 라벨을 받았습니다.");
		other.Send("click post_list.receive 4");
		// Mail already received by the other process cannot be received again, and the list
		// empties.
		other.Expect("Message: 이미 확인한 우편 입니다.");
		other.Send("wait 1");
		Assert.Empty(other.Show("Post/obj[0]/obj[2]/grid"));
		using var later = PlayerProcess.ToLobby(server, null, g);
		later.Send("wait 2");
		// A fresh login shows no unread badge.
		Assert.Empty(later.Show("Post/obj[3]"));
	}

	// Waits until the mailbox's first row is a mail of that kind.
	static void FirstMail(PlayerProcess p, int kind)
	{
		// Tries up to 40 × 250 ms, about 10 s.
		for (int i = 0; i < 40; i++)
		{
			string first = p.Show("Post/obj[0]/obj[2]/grid").FirstOrDefault();
			if (first != null && first.Contains("/typeList[" + kind + "]/")) return;
			System.Threading.Thread.Sleep(250);
		}
		throw new Xunit.Sdk.XunitException("no mail of kind " + kind + " first");
	}

	// Progress comes from Manager.qu (called by the game at its end; a game needs 7 players, so it is pressed here).
	[Fact]
	public void QuestListProgressRewardAndRemove()
	{
		string t = TestData.Tag(), g = "g" + Guid.NewGuid().ToString("N");
		// Request code 100 goes unanswered until down is disposed.
		using (var down = TestData.Answer(100, null))
		using (var a = PlayerProcess.ToLobby(server, "qa" + t, g))
		{
			// Opened before its list could come (the backend can't be reached): the window waits for it.
			a.Send("click Quest.open");
			// Expect throws when the error has not appeared in 3 s, which is the outcome wanted
			// here.
			Assert.ThrowsAny<Xunit.Sdk.XunitException>(() => a.Expect("error: NullReferenceException", 3));
			down.Dispose();
			a.Send("wait 1", "click Quest.open");
			a.ShownSoon("Quest", "titleLabel[0] [label] 늑대의 밤");
			Assert.EndsWith("[label] (0/2)", a.ShownSoon("Quest", "countLabel[0]"));
			a.ShownSoon("Quest", "[label] 첫날 밤의 희생");
			// Three presses, but the count stops at (2/2), and the reward mail comes once.
			a.Send("click Manager.qu wc0", "click Manager.qu wc0", "click Manager.qu wc0", "wait 2", "quit");
			Assert.True(a.Exited(10));
		}
		using var back = PlayerProcess.ToLobby(server, null, g);
		back.Send("wait 1", "click Quest.open");
		Assert.EndsWith("[label] (2/2)", back.ShownSoon("Quest", "countLabel[0]"));
		Assert.EndsWith("[label] (0/3)", back.ShownSoon("Quest", "countLabel[1]"));
		back.Send("click Post.open");
		back.ShownSoon("Post/obj[0]", "[label] 늑대의 밤 완료 보상");
		back.Send("wait 1");
		Assert.Single(back.Show("Post/obj[0]"), l => l.EndsWith("늑대의 밤 완료 보상"));

		// Opened before the removal, this list still shows the first quest.
		using var stale = PlayerProcess.ToLobby(server, null, g);
		stale.Send("wait 1", "click Quest.open");
		stale.ShownSoon("Quest", "titleLabel[0] [label] 늑대의 밤");
		back.Send("click Quest.quest_remove 0");
		back.Expect("Message: 퀘스트를 제거하였습니다.");
		back.Send("wait 1");
		// The removed quest leaves slot 0 empty, while the next quest stays in slot 1.
		Assert.Empty(back.Show("Quest/obj[0]/obj[2]/infoObj[0]"));
		Assert.EndsWith("[label] 마을의 평화", back.ShownSoon("Quest", "titleLabel[1]"));
		// A list shown before the removal names a quest the slot no longer holds.
		stale.Send("click Quest.quest_remove 0");
		stale.Expect("Message: 해당 퀘스트가 없습니다.");
	}

	[Fact]
	public void AttendanceEmailAndNotices()
	{
		string t = TestData.Tag();
		using var a = PlayerProcess.ToLobby(server, "aa" + t);
		a.ShownSoon("Notice", "nLabel[0] [label] 신규 직업 추적자 등장");
		a.Send("click Notice.noticeClick 1");
		// Clicking notice 1 opens that notice's link in the browser.
		a.Expect("log: OpenURL http://community.example/notice/2");

		a.ShownSoon("Attend", "[sprite] attend");
		a.Send("click Attend.attendBtn");
		// Attendance gives 3 pink diamonds and then hides the attend panel.
		a.Expect("Message: 핑크 다이아 3개를 받았습니다.");
		Assert.Empty(a.Show("Attend"));
		a.Send("click Attend.attendBtn");
		a.Expect("Message: 이미 출석체크를 하였습니다.");

		string email = t + "@mail.example";
		a.Send("click Email_Manager.password_find");
		// Before an email is registered, password recovery is an error.
		a.Expect("Message: Error(pf)");
		a.Send("click Email_Manager.open");
		a.ShownSoon("Email_Manager", "obj[2]/input[0]");
		a.Send("set Email_Manager/obj[1]/obj[2]/input[0] nomail", "set Email_Manager/obj[1]/obj[2]/input[1] pw", "click Email_Manager.email_register");
		a.Expect("Message: 잘못된 이메일 형식입니다.");
		// The password field keeps "pw" from the previous attempt.
		a.Send("set Email_Manager/obj[1]/obj[2]/input[0] " + email, "click Email_Manager.email_register");
		a.Expect("Message: 이메일 등록 완료.");
		Assert.EndsWith("[label] " + email, a.ShownSoon("Email_Manager", "obj[3]/label[0]"));
		a.Send("click Email_Manager.password_find");
		a.Expect("Message: 해당 이메일로 비밀번호를 전송하였습니다.");
		a.Send("click Email_Manager.password_find");
		// Password recovery is limited to once a day.
		a.Expect("Message: 하루에 한번만 비밀번호 찾기를 이용하실 수 있습니다.");
	}
}
