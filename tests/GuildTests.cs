/*
 * Exercises the guild window and the info window's job enchant end to end, with each step sent as
 * typed commands to real player processes connected to the in-process server. Each test makes its
 * own accounts and guild names from a fresh tag, so the tests can share one server. Shortcuts such
 * as granting xp, gold or diamonds go straight into the server's account records through TestData.
 * A step's message must be awaited with Expect before any Show or ShownSoon that follows it,
 * because Show reads through the same cursor and passes over the message line.
 */
using System;
using System.Linq;
using System.Threading;
using StandInServer;
using Xunit;

// The guild window (create, apply, invitations, admin, leave, donate, store, guild chat) and the info window
// with job enchant, driven through the players' typed commands against the stand-in server.
[Collection("server")]
public class GuildTests
{
	/// <summary>
	/// The server is shared by every test class in the "server" collection, so whatever one test
	/// leaves in Backend stays there for the tests that run after it.
	/// </summary>
	readonly ServerFixture server;
	public GuildTests(ServerFixture server) { this.server = server; }

	// Guild creation needs Lv.50 (50*50*51 xp); the player's own guild window then shows the guild.
	static void MakeGuild(PlayerProcess p, string nick, string name)
	{
		// Setting xp on the account record takes effect without any game being played; the
		// player's next request reads the new level.
		TestData.OnAccount(nick, x => x.Xp = 127500);
		p.Send("click Guild.open");
		p.ShownSoon("obj[2]", "input[0]");
		p.Send("set obj[2]/input[0] " + name, "click Guild.create_check_open", "click Guild.create");
		p.Expect("Message: 축하합니다! 길드 생성이 완료되었습니다.");
		p.ShownSoon("obj[3]/label[0]", name);
	}


	/// <summary>
	/// Closes any open message and reopens the window before typing the guild name into the second
	/// input, which is the apply field, not the create field.
	/// </summary>
	static void Apply(PlayerProcess p, string guild)
	{
		p.Send("click Manager.closeMessage", "click Guild.open");
		p.ShownSoon("obj[2]", "input[1]");
		p.Send("set obj[2]/input[1] " + guild, "click Guild.applicant");
		p.Expect("Message: 길드 가입 신청 완료.");
	}

	// The master's admin tab lists the applicant; accept or reject the first one.
	static void Decide(PlayerProcess master, string applicant, string method)
	{
		master.Send("click Manager.closeMessage", "click Guild.tabSwap 3");
		master.ShownSoon("grid5", applicant);
		master.Send("click Admin_guild_applicant_list." + method);
	}

	[Fact]
	public void CreateAGuildFromLevel50WithAFreeName()
	{
		// The tag keeps the nicks and the guild name unique on the shared server, so later tests
		// never hit these names as duplicates.
		string tag = TestData.Tag(), name = "길드" + tag;
		using var a = PlayerProcess.ToLobby(server, "a" + tag);
		using var b = PlayerProcess.ToLobby(server, "b" + tag);
		// A fresh account is below Lv.50, so this first attempt is refused before MakeGuild raises
		// the level and retries with the same name.
		a.Send("click Guild.open");
		a.ShownSoon("obj[2]", "input[0]");
		a.Send("set obj[2]/input[0] " + name, "click Guild.create_check_open", "click Guild.create");
		a.Expect("Message: Lv.50 이상 부터 길드 생성이 가능합니다.");

		MakeGuild(a, "a" + tag, name);
		// After creation, label[2] holds the master's nick, and the member grid has one row for
		// the master with the online state in label[3].
		Assert.EndsWith("[label] a" + tag, a.ShownSoon("obj[3]/label[2]", "label"));
		Assert.EndsWith("[label] 1명 [sub]/ 20명", a.ShownSoon("member_count", "명"));
		Assert.EndsWith("[label] a" + tag, a.ShownSoon("grid/a/label[0]", "label"));
		Assert.EndsWith("[label] 접속중", a.ShownSoon("grid/a/label[3]", "label"));

		// Raising b to Lv.50 as well means the refusal that follows can only come from the
		// duplicate name, not from b's level.
		TestData.OnAccount("b" + tag, x => x.Xp = 127500);
		b.Send("click Guild.open");
		b.ShownSoon("obj[2]", "input[0]");
		// b skips create_check_open and clicks create directly; the duplicate-name refusal is
		// still expected.
		b.Send("set obj[2]/input[0] " + name, "click Guild.create");
		b.Expect("Message: 이미 있는 길드명 입니다.");
	}

	[Fact]
	public void ApplyCancelAndTheMasterRejectsOrAccepts()
	{
		string tag = TestData.Tag(), name = "길드" + tag;
		using var a = PlayerProcess.ToLobby(server, "a" + tag);
		using var b = PlayerProcess.ToLobby(server, "b" + tag);
		MakeGuild(a, "a" + tag, name);

		b.Send("click Guild.open");
		b.ShownSoon("obj[2]", "input[1]");
		// An unknown guild name is rejected before any application is stored, so grid3 stays empty
		// for the cancel check below.
		b.Send("set obj[2]/input[1] 없는길드" + tag, "click Guild.applicant");
		b.Expect("Message: 길드를 찾을 수 없습니다.");
		Apply(b, name);
		// grid3 is b's list of pending applications; cancelling removes the row, and GoneSoon
		// polls because the list refreshes on its own.
		b.ShownSoon("grid3", name);
		b.Send("click Guild_applicant_list.cancel");
		b.Expect("Message: 가입 신청 삭제 완료");
		b.GoneSoon("grid3", name);

		// Each Apply makes a new application, so the reject path and then the accept path each
		// work on a fresh one.
		Apply(b, name);
		Decide(a, "b" + tag, "reject");
		a.Expect("Message: 길드 가입 신청 거절 완료.");
		a.GoneSoon("grid5", "b" + tag);

		Apply(b, name);
		Decide(a, "b" + tag, "accept");
		a.Expect("Message: 길드 가입 신청 수락 완료.");
		a.Send("click Guild.tabSwap 0");
		// The count only shows on tab 0; after accepting, the guild holds 2 of 20 members.
		Assert.EndsWith("[label] 2명 [sub]/ 20명", a.ShownSoon("member_count", "2명"));

		b.Send("click Guild.open");
		b.ShownSoon("obj[3]/label[0]", name);
		b.Send("click Guild.tabSwap 3");
		// b is now an ordinary member, so the admin tab is refused with a message.
		b.Expect("Message: 길드장만 볼 수 있습니다.");
	}

	[Fact]
	public void InviteKickHandOverAndLeave()
	{
		string tag = TestData.Tag(), name = "길드" + tag, bn = "b" + tag;
		using var a = PlayerProcess.ToLobby(server, "a" + tag);
		using var b = PlayerProcess.ToLobby(server, bn);
		MakeGuild(a, "a" + tag, name);
		// The second admin input is the invite field; an unknown nick is refused.
		a.Send("click Guild.tabSwap 3", "set tabObj[3]/input[1] 없는사람" + tag, "click Guild_admin.admin_invite");
		a.Expect("Message: 플레이어를 찾을 수 없습니다.");

		// The same invite sequence runs three times, and each run clears the message on both
		// players before the next step.
		Action invite = () =>
		{
			a.Send("click Manager.closeMessage", "click Guild.tabSwap 3", "set tabObj[3]/input[1] " + bn, "click Guild_admin.admin_invite");
			a.Expect("Message: 초대장을 보냈습니다.");
			b.Send("click Manager.closeMessage", "click Guild.open");
			b.ShownSoon("grid2", name);
		};
		invite();
		b.Send("click Guild_invite_list.reject");
		b.Expect("Message: 초대 거절 완료.");
		b.GoneSoon("grid2", name);
		invite();
		b.Send("click Guild_invite_list.accept");
		b.Expect("Message: 길드 가입 완료.");
		b.ShownSoon("obj[3]/label[0]", name);

		// b has just joined, so a second invite is refused because b already has a guild.
		a.Send("set tabObj[3]/input[1] " + bn, "click Guild_admin.admin_invite");
		a.Expect("Message: 길드가 있는 플레이어 입니다.");
		// The third input is the kick field; kicking the master is refused, while kicking b drops
		// the member count back to 1.
		a.Send("set tabObj[3]/input[2] a" + tag, "click Guild_admin.admin_out");
		a.Expect("Message: 길드장을 강퇴할 수 없습니다.");
		a.Send("set tabObj[3]/input[2] " + bn, "click Guild_admin.admin_out");
		a.Expect("Message: 길드원을 강퇴하였습니다.");
		a.Send("click Guild.tabSwap 0");
		a.ShownSoon("member_count", "1명");

		invite();
		b.Send("click Guild_invite_list.accept");
		b.Expect("Message: 길드 가입 완료.");
		// Handing the guild over needs the fourth input plus a confirm phrase typed into the
		// confirm box before admin_delegate.
		a.Send("click Guild.tabSwap 3", "set tabObj[3]/input[3] " + bn, "click Guild_admin.admin_delegate_comfirm_open",
			"set comfirmObj[0]/comfirmInput[0] 길드장위임", "click Guild_admin.admin_delegate");
		a.Expect("Message: 길드장을 위임하였습니다.");
		Assert.EndsWith("[label] " + bn, a.ShownSoon("obj[3]/label[2]", bn));

		b.Send("click Guild.open");
		b.ShownSoon("obj[3]/label[2]", bn);
		// b is master now, so b's withdrawal is refused, while a, now a plain member, can leave.
		b.Send("click Guild.withdraw_comfirm_open", "set comfirmObj[1]/comfirmInput[1] 길드탈퇴", "click Guild.withdraw");
		b.Expect("Message: 길드장은 탈퇴하실 수 없습니다.");
		a.Send("click Guild.withdraw_comfirm_open", "set comfirmObj[1]/comfirmInput[1] 길드탈퇴", "click Guild.withdraw");
		a.Expect("Message: 길드 탈퇴 완료.");
		// Seeing the create input again shows that a no longer has a guild.
		a.ShownSoon("obj[2]", "input[0]");
		// The server runs in this process, so its guild list can be read directly under
		// Backend.Lock; only bn should be left.
		lock (Backend.Lock) Assert.Equal(new[] { bn }, Backend.Guilds.Find(g => g.Name == name).Members.Select(m => m.Nick));
	}

	[Fact]
	public void NoticeDonateEmblemAndMemberSlots()
	{
		string tag = TestData.Tag(), name = "길드" + tag, an = "a" + tag;
		using var a = PlayerProcess.ToLobby(server, an);
		MakeGuild(a, an, name);

		// Saving the notice while the notice input is still unchanged is refused.
		a.Send("click Guild.tabSwap 3", "click Guild_admin.noticeModify");
		a.Expect("Message: 수정된 내용이 없습니다.");
		a.Send("set tabObj[3]/input[0] 매주 토요일 모임", "click Guild_admin.noticeModify");
		a.Expect("Message: 길드 공지가 수정되었습니다.");
		a.ShownSoon("obj[3]/label[1]", "매주 토요일 모임");

		// Donations: gold 1000 and pink diamonds 10 owned, Lv.30 needed.
		a.Send("click Guild_donate.open", "click Guild_donate.donate_gold");
		// Each donation outcome below produces its own new message line, and Expect only matches
		// lines after the ones already read, so two identical success messages need two separate
		// Expects.
		a.Expect("Message: 기부 금액을 입력해 주세요.");
		a.Send("set donateObj/input[0] 1001", "click Guild_donate.donate_gold");
		a.Expect("Message: 소지금 보다 큰 금액을 기부할 수 없습니다.");
		// With xp at 0 the account is below Lv.30; the amount input still holds 1001 from the
		// previous step. Xp is restored to 127500 before the valid donation.
		TestData.OnAccount(an, x => x.Xp = 0);
		a.Send("click Guild_donate.donate_gold");
		a.Expect("Message: Lv.30 이상 부터 기부가 가능 합니다.");
		TestData.OnAccount(an, x => x.Xp = 127500);
		a.Send("set donateObj/input[0] 1000", "click Guild_donate.donate_gold");
		a.Expect("Message: 기부가 완료되었습니다.");
		// label[3] is the guild's gold, shown with a thousands separator; label[4] is its
		// diamonds.
		a.ShownSoon("obj[3]/label[3]", "1,000");
		a.Send("click Guild_donate.open", "set donateObj/input[1] 10", "click Guild_donate.donate_gem");
		a.Expect("Message: 기부가 완료되었습니다.");
		a.ShownSoon("obj[3]/label[4]", "10");
		a.Send("click Guild.tabSwap 0");
		// On tab 0, the member row's label[1] shows what that member has donated.
		a.ShownSoon("grid/a/label[1]", "1,000");
		TestData.OnAccount(an, x => { Assert.Equal(0, x.Gold); Assert.Equal(0, x.Pink); });

		// Emblem 1 costs 500 of the guild's 1000 gold; wearing it makes it the guild's emblem.
		a.Send("click Guild.tabSwap 2", "click Guild.store_emblem_open");
		// Emblem list entry 1 is clicked to open the buy confirmation; after buying, 1000 - 500
		// leaves 500 guild gold.
		a.ShownSoon("grid6", "[sprite] 1");
		a.Send("click Guild_emblem_list.click");
		a.ShownSoon("emblem_comfirm_obj", "emblem_sprite");
		a.Send("click Guild.store_emblem_buy");
		a.Expect("Message: 길드 엠블렘 구입 완료.");
		a.ShownSoon("obj[3]/label[3]", "500");
		// Clicking the same list entry again, now that the emblem is owned, wears it; the wear is
		// checked on the server's guild record.
		a.Send("click Guild.store_emblem_open", "wait 1", "click Guild_emblem_list.click");
		a.Expect("Message: 엠블렘 착용 완료.");
		lock (Backend.Lock) Assert.Equal("1", Backend.Guilds.Find(g => g.Name == name).Emblem);

		// Member slots: 300 gold each in the first row; 200 gold left is not enough for the second.
		a.Send("click Guild.store_member_open");
		// Expansion level 0 matches the default maximum of 20 members; one expansion raises this
		// to level 1 and 21 members.
		Assert.EndsWith("[label] 확장 레벨 0 [sub][길드 최대 인원 20명]", a.ShownSoon("member_count_label", "확장"));
		a.Send("click slot0/Guild_store_member_count_list.expandOpen");
		a.ShownSoon("member_comfirm_obj/member_price", "300");
		a.Send("click Guild.store_member_expand");
		a.Expect("Message: 길드원 확장 완료.");
		a.ShownSoon("member_count_label", "확장 레벨 1 [sub][길드 최대 인원 21명]");
		a.Send("click Guild.tabSwap 0");
		a.ShownSoon("member_count", "1명 [sub]/ 21명");
		// 500 - 300 = 200 gold is left, so the second slot's expansion is refused for lack of
		// funds.
		a.Send("click Guild.tabSwap 2", "click Guild.store_member_open", "wait 1", "click slot1/Guild_store_member_count_list.expandOpen", "click Guild.store_member_expand");
		a.Expect("Message: 길드 자금이 부족합니다.");
	}

	[Fact]
	public void GuildChatReachesTheOtherMemberAndStaysInTheHistory()
	{
		string tag = TestData.Tag(), name = "길드" + tag, bg;
		using var a = PlayerProcess.ToLobby(server, "a" + tag);
		// b is not under using, because it is disposed partway through the test to sign that
		// player out before the account signs in again.
		var b = PlayerProcess.ToLobby(server, "b" + tag);
		try
		{
			// The Google id is read before b exits, so the same account can sign in again later.
			lock (Backend.Lock) bg = Backend.Accounts.Find(x => x.Nick == "b" + tag).GoogleId;
			MakeGuild(a, "a" + tag, name);
			Apply(b, name);
			Decide(a, "b" + tag, "accept");
			a.Expect("Message: 길드 가입 신청 수락 완료.");
			b.Send("click Guild.open");
			b.ShownSoon("obj[3]/label[0]", name);
			b.Send("click Guild.tabSwap 1");
			b.ShownSoon("tabObj[1]", "chatInput");

			a.Send("click Guild.tabSwap 1", "set tabObj[1]/chatInput 모두 안녕", "click Guild.ok");
			// The chat line reaches b's grid4, and the entry's label[0] names the sender.
			Assert.EndsWith("[label] 모두 안녕", b.ShownSoon("grid4", "모두 안녕"));
			Assert.Contains(b.Show("grid4"), l => l.EndsWith("label[0] [label] a" + tag));
			a.ShownSoon("grid4", "모두 안녕");
		}
		finally { b.Dispose(); }

		// The same account signs in again: the board brings the line back.
		using var b2 = PlayerProcess.ToLobby(server, null, bg);
		b2.Send("click Guild.open", "wait 1", "click Guild.tabSwap 1");
		Assert.Contains("모두 안녕 [sub]", b2.ShownSoon("grid4", "모두 안녕"));
	}

	[Fact]
	public void InfoWindowShowsJobStatsAndEnchantSucceedsFailsOrLacksDiamonds()
	{
		string tag = TestData.Tag(), an = "a" + tag;
		using var a = PlayerProcess.ToLobby(server, an);
		// Job 4 gets 350 xp, 3 wins and 2 losses; job 1 gets gem 9, which the last step expects to
		// be refused further enchanting.
		TestData.OnAccount(an, x => { x.JobRecs[4].Xp = 350; x.JobRecs[4].Win = 3; x.JobRecs[4].Lose = 2; x.JobRecs[1].Gem = 9; });
		a.Send("click info.infoOpen");
		Assert.EndsWith("[label] Lv.2", a.ShownSoon("iobj[2]/4/label[0]", "Lv."));
		Assert.EndsWith("[label] 350 xp", a.ShownSoon("iobj[2]/4/label[1]", "xp"));
		Assert.EndsWith("[label] 3 승 2 패", a.ShownSoon("iobj[2]/4/label[2]", "승"));
		Assert.EndsWith("[sprite] gem_0", a.ShownSoon("iobj[2]/4/sprite[2]", "gem"));
		// With gem 0 the row shows +4%; after one successful enchant it shows +6%.
		Assert.EndsWith("[label] 추가 보상 +4%", a.ShownSoon("iobj[2]/4/label[3]", "보상"));

		// Success: 10 pink diamonds for gem 1; the row refreshes; the exit button comes back, enhance does not.
		a.Send("click iobj[2]/4/job_master.job_enchant");
		Assert.EndsWith("[label] ［예언자］ 직업 강화", a.ShownSoon("iobj[3]/label[0]", "강화"));
		a.Send("click job_enchant.enchant");
		// After a success the exit button is shown again and the enhance button has no sprite.
		a.ShownSoon("iobj[3]/exitBtn", "sprite");
		Assert.EndsWith("[sprite] gem_1", a.ShownSoon("iobj[3]/Result", "gem"));
		Assert.DoesNotContain(a.Show("iobj[3]/eBtn"), l => l.Contains("sprite"));
		Assert.EndsWith("[label] 추가 보상 +6%", a.ShownSoon("iobj[2]/4/label[3]", "+6%"));

		// Not enough: gem 2 costs 20.
		a.Send("click job_enchant.exit", "click iobj[2]/4/job_master.job_enchant", "click job_enchant.enchant");
		a.Expect("Message: '핑크 다이아'가 부족 합니다.");

		// Failure: the diamonds are spent, the gem stays, enhance may be pressed again.
		Func<double> roll = Backend.JobEnchantRoll;
		try
		{
			// A roll of 0.99 is the value this test expects to fail; 100 pink diamonds cover the
			// gem 2 cost of 20.
			Backend.JobEnchantRoll = () => 0.99;
			TestData.OnAccount(an, x => x.Pink = 100);
			a.Send("click Manager.closeMessage", "click job_enchant.exit", "click iobj[2]/4/job_master.job_enchant", "click job_enchant.enchant");
			a.ShownSoon("iobj[3]/eBtn", "sprite");
			Assert.EndsWith("[sprite] gem_1", a.ShownSoon("iobj[3]/Result", "gem"));
			// After the failure 100 - 20 = 80 diamonds remain and the gem stays at 1.
			TestData.OnAccount(an, x => { Assert.Equal(80, x.Pink); Assert.Equal(1, x.JobRecs[4].Gem); });
		}
		finally { Backend.JobEnchantRoll = roll; }

		a.Send("click job_enchant.exit", "click iobj[2]/1/job_master.job_enchant");
		a.Expect("Message: 더 이상 강화하실 수 없습니다.");
	}
}
