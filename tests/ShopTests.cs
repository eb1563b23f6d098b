/*
 * Plays each shop, inventory, ranking, trial and header screen on a lobby player process. It sends
 * click, set and wait commands and reads back the labels and sprites shown under a path. Account
 * state is set up or checked directly on the backend, through TestData.OnAccount or under
 * Backend.Lock. Each test uses freshly tagged nicknames, so tests can share the server. A new
 * account starts with 1,000 gold and 10 pink diamonds, as the header and exchange numbers below
 * show.
 */
using System;
using System.Linq;
using StandInServer;
using Xunit;

// Through the game's own classes: the shop (Gem, Currency_buy, Item_store, Label_store, name_Change,
// name_Color_Change), the inventory (inven_item, inven_label), Ranking, the jury Trial and the myInfo header, each
// driven by typed commands on a player process against the stand-in server.
[Collection("server")]
public class ShopTests
{
	readonly ServerFixture server;
	public ShopTests(ServerFixture server) { this.server = server; }

	/// <summary>
	/// Discards the line ShownSoon returns, for steps that only wait for text to appear.
	/// </summary>
	static void Shown(PlayerProcess p, string filter, string text) { p.ShownSoon(filter, text); }

	[Fact]
	public void ExchangeBuysAndSellsPinkDiamonds()
	{
		string nick = "ex" + TestData.Tag();
		using var p = PlayerProcess.ToLobby(server, nick);
		p.Send("click Gem.open", "wait 1", "click Currency_buy.currencyOpen");
		// The unit price is 100 gold, and 10% is the fee taken when selling.
		Assert.EndsWith("[label] 100", p.ShownSoon("Currency_buy/obj[0]/label[1]", "label"));
		Shown(p, "Currency_buy/obj[0]/label[2]", "10%");

		p.Send("click Currency_buy.buyOpen");
		// Opening the buy confirmation with no quantity entered is refused.
		p.Expect("Message: 구매 수량을 입력해주세요.");
		p.Send("set Currency_buy/obj[0]/input[0] 4", "click Currency_buy.buyOpen");
		// The confirmation shows 4 × 100 = 400 gold.
		Shown(p, "answer_buy[1]", "[label] 400");
		p.Send("click Currency_buy.buyDiaBtn");
		p.Expect("Message: 핑크 다이아 구매 완료.");
		// Pink goes from 10 to 14 and gold from 1,000 to 600.
		Shown(p, "myInfo/infoLabel[3]", "[label] 14");
		Shown(p, "myInfo/infoLabel[2]", "[label] 600");

		p.Send("set Currency_buy/obj[0]/input[0] 10", "click Currency_buy.buyOpen", "click Currency_buy.buyDiaBtn");
		// 10 × 100 = 1,000 gold against the 600 held, so the message names the 400 missing.
		p.Expect("Message: 400 골드가 부족 합니다.");

		p.Send("set Currency_buy/obj[0]/input[1] 15", "click Currency_buy.sellOpen", "click Currency_buy.sellDiaBtn");
		// 15 is more than the 14 held.
		p.Expect("Message: 소지하신 핑크 다이아보다 판매량이 더 많습니다.");
		p.Send("set Currency_buy/obj[0]/input[1] 4", "click Currency_buy.sellOpen", "click Currency_buy.sellDiaBtn");
		p.Expect("Message: 핑크 다이아 판매 완료.");
		// 4 × 100 = 400, less the 10% fee, is 360, so gold goes from 600 to 960 and pink from 14
		// to 10.
		Shown(p, "myInfo/infoLabel[2]", "[label] 960");
		Shown(p, "myInfo/infoLabel[3]", "[label] 10");
	}

	[Fact]
	public void ItemStoreListsItemsAndShowsDetail()
	{
		using var p = PlayerProcess.ToLobby(server, "is" + TestData.Tag());
		p.Send("click Gem.open", "click Item_store.open");
		Shown(p, "Item_store/obj[2]/obj[0]/slot0", "[sprite] it1");
		Shown(p, "Item_store/obj[2]/obj[0]/slot0", "[label] 확성기");
		string empty = p.Show("Item_store/obj[2]/obj[0]/slot5/sprite[0]")[0];   // slots after the list are cleared
		// The text after "[sprite]" is "[sprite] " alone, meaning the cleared slot has no sprite
		// name.
		Assert.Equal("[sprite] ", empty.Substring(empty.IndexOf("[sprite]")));

		p.Send("click slot4/Item_store_list.brOpen");   // the empty slot "it0" opens nothing
		p.Send("click slot0/Item_store_list.brOpen");
		// Slot 0's detail panel shows the item line, its price of 300 and the gold sprite as its
		// currency.
		Shown(p, "Item_store/obj[2]/obj[3]/label[2]", "[label] 확성기 5개");
		Shown(p, "Item_store/obj[2]/obj[3]/label[3]", "[label] 300");
		Shown(p, "Item_store/obj[2]/obj[3]/sprite[1]", "[sprite] gold");
		p.Send("click Item_store_answer.br");
		// Buying is refused with a not-on-sale message.
		p.Expect("Message: 현재 판매중이 아닙니다");
	}

	[Fact]
	public void LabelStoreSellsALabelOnce()
	{
		string nick = "ls" + TestData.Tag();
		using var p = PlayerProcess.ToLobby(server, nick);
		// 20 pink is enough for the purchase below.
		TestData.OnAccount(nick, a => a.Pink = 20);
		p.Send("click Gem.open", "click Label_store.label_list_Open");
		string plate = p.ShownSoon("Label_store/listObj[2]/listObj[0]/row0/listSprite[0]", "label_");
		// Keeps what follows the last "label_" in the row's sprite line; for example, "[sprite]
		// label_12" gives "12".
		string id = plate.Substring(plate.LastIndexOf("label_") + 6);
		Shown(p, "Label_store/listObj[2]/updateLabel", " 분");
		Shown(p, "row0/listLabel[0]", "[label] " + nick);

		p.Send("click row0/Label_store_list.requestBtn");
		Shown(p, "answer/sprite[0]", "[sprite] label_" + id);
		p.Send("click Label_store_answer.change_label");
		p.Expect("Message: 라벨 구입 완료.");
		TestData.OnAccount(nick, a => Assert.Contains(id, a.Labels));
		// The short wait lets the previous reply land. The same row is then refused because that
		// label is already stored.
		p.Send("wait 0.5", "click row0/Label_store_list.requestBtn", "click Label_store_answer.change_label");
		p.Expect("Message: 보관함에 있는 라벨은 구입할 수 없습니다.");

		TestData.OnAccount(nick, a => a.LabelSlots = 2);   // the basic label and the one bought fill two slots
		p.Send("wait 0.5", "click row1/Label_store_list.requestBtn", "click Label_store_answer.change_label");
		p.Expect("Message: 보관함이 가득 찼습니다.");
		// With free slots but no pink, the refusal moves on to the missing diamonds.
		TestData.OnAccount(nick, a => { a.LabelSlots = 5; a.Pink = 0; });
		p.Send("wait 0.5", "click row1/Label_store_list.requestBtn", "click Label_store_answer.change_label");
		p.Expect("Message: 핑크 다이아가 부족합니다.");
	}

	[Fact]
	public void NicknameAndColourChangeArePaidInGold()
	{
		string tag = TestData.Tag(), nick = "nc" + tag, other = "nd" + tag;
		// q's login makes the nickname in other exist, so p's change to it is refused.
		using var q = PlayerProcess.ToLobby(server, other);
		using var p = PlayerProcess.ToLobby(server, nick);
		p.Send("click Gem.open", "click name_Change.open");
		Shown(p, "name_Change/obj[0]/label[0]", "[label] 500");
		p.Send("set name_Change/obj[0]/input[0] " + other, "click name_Change.nameChange");
		p.Expect("Message: 이미 있는 닉네임 입니다.");
		p.Send("set name_Change/obj[0]/input[0] ne" + tag, "click name_Change.nameChange");
		p.Expect("Message: 닉네임 변경 완료.");
		Shown(p, "myInfo/infoLabel[0]", "[label] ne" + tag);
		// 1,000 gold less the 500 fee leaves 500.
		Shown(p, "myInfo/infoLabel[2]", "[label] 500");

		p.Send("click name_Change.close", "click name_Color_Change.open");
		Shown(p, "name_Color_Change/obj[0]/label[4]", "[label] 300");
		p.Send("click name_Color_Change.colorChange");
		// Confirming without moving a slider keeps the colour, which is refused.
		p.Expect("Message: 같은 색상으로 변경하실 수 없습니다.");
		p.Send("set name_Color_Change/obj[0]/slider[0] 0.5", "click name_Color_Change.colorChange");
		p.Expect("Message: 색상 변경 완료.");
		// The 300 colour fee takes gold from 500 to 200.
		Shown(p, "myInfo/infoLabel[2]", "[label] 200");
		for (int i = 0; i < 20 && !p.Show("name_Color_Change/obj[0]/label[1]").Any(l => l.EndsWith("[label] 128")); i++)
			p.Send("click name_Color_Change.open", "wait 0.3");   // the window takes the colour the header has reloaded
		Shown(p, "name_Color_Change/obj[0]/label[1]", "[label] 128");
		p.Send("set name_Color_Change/obj[0]/slider[1] 0.5", "click name_Color_Change.colorChange");
		// Another 300 against the 200 left is refused.
		p.Expect("Message: 골드가 부족 합니다.");
	}

	[Fact]
	public void InventoryShowsItemsAndLabelsExpandsEquipsAndDiscards()
	{
		string nick = "iv" + TestData.Tag();
		using var p = PlayerProcess.ToLobby(server, nick);
		// Together with the basic label "1", the account now holds 3 labels.
		TestData.OnAccount(nick, a => a.Labels.AddRange(new[] { "5", "8" }));
		p.Send("click Inventory.open Gem/obj");
		Shown(p, "inven_item/obj[1]/slot0/sprite[0]", "[sprite] it1");
		Shown(p, "inven_item/obj[1]/slot0/label[0]", "[label] 3");
		Shown(p, "inven_item/obj[1]/slot4/sprite[1]", "[sprite]");   // slot 5 is locked
		p.Send("click slot4/inven_item_list.expandOpen");
		// Unlocking slot 5 costs 300 gold, which takes 1,000 to 700 below.
		Shown(p, "inven_item/obj[2]/e_label[0]", "[label] 300");
		p.Send("click inven_item.expandBtn");
		p.Expect("Message: 확장 완료.");
		Shown(p, "myInfo/infoLabel[2]", "[label] 700");
		// Waits up to 20 × 300 ms for the lock sprite to go.
		for (int i = 0; i < 20 && p.Show("inven_item/obj[1]/slot4/sprite[1]").Count > 0; i++) System.Threading.Thread.Sleep(300);
		Assert.Empty(p.Show("inven_item/obj[1]/slot4/sprite[1]"));

		Shown(p, "inven_label/obj[1]/label[0]", "[label] 3");
		// The storage holds 5 labels. Rows list labels 1, 5 and 8 in order, so row2 is label 8 and
		// row1 is label 5.
		Shown(p, "inven_label/obj[1]/label[1]", "[label] / 5");
		Shown(p, "inven_label/obj[1]/row2/sprite[0]", "[sprite] label_8");
		p.Send("click row1/inven_label_list.setLabel");
		p.Expect("Message: 착용 완료.");
		Shown(p, "inven_label/myLabel/sprite[0]", "[sprite] label_5");
		Shown(p, "myInfo/infoSprite[2]", "[sprite] label_5");

		p.Send("click row0/inven_label_list.sellOpen", "click inven_label.sellBtn");
		// Row0 is the basic label, which is refused.
		p.Expect("Message: 기본 라벨은 버리실 수 없습니다.");
		p.Send("click inven_label.sellClose", "click row1/inven_label_list.sellOpen", "click inven_label.sellBtn");
		// Discarding the worn label 5 puts the basic label 1 back on and leaves 2. The account
		// then keeps Label "1" and Labels { "8" }, so the basic label is not stored in Labels.
		p.Expect("Message: 제거 완료.");
		Shown(p, "inven_label/myLabel/sprite[0]", "[sprite] label_1");
		Shown(p, "inven_label/obj[1]/label[0]", "[label] 2");
		TestData.OnAccount(nick, a => { Assert.Equal("1", a.Label); Assert.Equal(new[] { "8" }, a.Labels); });

		p.Send("click inven_label.expandOpen");
		// A sixth label slot costs 200, so gold goes from 700 to 500 before it is set to 100 for
		// the refusal below.
		Shown(p, "inven_label/e_obj[0]/e_label[0]", "[label] 200");
		p.Send("click inven_label.expandBtn");
		p.Expect("Message: 확장 완료.");
		Shown(p, "inven_label/obj[1]/label[1]", "[label] / 6");
		TestData.OnAccount(nick, a => a.Gold = 100);
		p.Send("click inven_label.expandOpen", "click inven_label.expandBtn");
		p.Expect("Message: 골드가 부족 합니다.");
	}

	[Fact]
	public void RankingTabsPagesAndSearch()
	{
		string tag = TestData.Tag(), top = "rt" + tag, second = "rs" + tag;
		using var p = PlayerProcess.ToLobby(server, top);
		using var q = PlayerProcess.ToLobby(server, second);
		// top has one more XP than second, so top leads the XP tab; second has far more gold, so
		// second leads the gold tab.
		TestData.OnAccount(top, a => { a.Xp = 2000000000; a.Gold = 5; a.Label = "7"; });
		TestData.OnAccount(second, a => { a.Xp = 1999999999; a.Gold = 900000000; });
		// The guild tab pressed while the first page loads: that reply is still laid out as players (Ranking.rr's type).
		p.Send("click Ranking.rankOpen", "click Ranking.tab_swap 4");
		Shown(p, "Ranking/rankObj/pageInfo", "[label] 1위 - 30위");
		Shown(p, "Ranking/rankObj/grid", "[label] " + second);
		var rows = p.Show("Ranking/rankObj/grid/Ranking_row(Clone)").Where(l => l.Contains("/rankLabel")).ToList();
		Assert.Contains(rows, l => l.EndsWith("[label] " + top));
		// Each row carries rankLabel[0] (rank) and rankLabel[1] (name). rows[1] is therefore the
		// first row's name and rows[3] the second row's.
		Assert.Equal("[label] 1 위.", rows[0].Substring(rows[0].IndexOf("[label]")));
		Assert.EndsWith("[label] " + top, rows[1]);
		Assert.EndsWith("[label] " + second, rows[3]);
		// The first rank shows merit1, and the row shows top's equipped label 7.
		Shown(p, "Ranking_row(Clone)/rankSprite[0]", "[sprite] merit1");
		Shown(p, "Ranking_row(Clone)/rankSprite[1]", "[sprite] label_7");
		Shown(p, "Ranking_row(Clone)/rankObj[0]", "[label] 2,000,000,000");

		p.Send("click Ranking.tab_swap 1");
		// Tab 1 ranks by gold, so second, with 900,000,000, comes first.
		p.ShownSoon("Ranking_row(Clone)/rankObj[1]", "[label] 900,000,000");
		Assert.EndsWith("[label] " + second, p.Show("Ranking/rankObj/grid/Ranking_row(Clone)/rankLabel[1]")[0]);

		p.Send("click Ranking.pageUp");
		// The next page covers ranks 31 to 60.
		Shown(p, "Ranking/rankObj/pageInfo", "[label] 31위 - 60위");

		p.Send("click Ranking.openSearch", "set searchInput " + second, "click Ranking.searchExcute");
		// Searching shows the found player alone at rank 2 with merit2.
		Shown(p, "Ranking/rankObj/grid/Ranking_row(Clone)/rankLabel[0]", "[label] 2 위.");
		Assert.EndsWith("[label] " + second, p.Show("Ranking/rankObj/grid/Ranking_row(Clone)/rankLabel[1]")[0]);
		Shown(p, "Ranking_row(Clone)/rankSprite[0]", "[sprite] merit2");
		p.Send("click Ranking.openSearch", "set searchInput zz" + tag, "click Ranking.searchExcute");
		p.Expect("Message: 검색된 내용이 없습니다.");
	}

	[Fact]
	public void TrialJudgedOnceFromLevel30AfterTheWait()
	{
		string tag = TestData.Tag(), judge = "tj" + tag, young = "ty" + tag, accused = "ta" + tag;
		using var p = PlayerProcess.ToLobby(server, judge);
		using var q = PlayerProcess.ToLobby(server, young);
		lock (Backend.Lock)
		{
			// The accused gets seven reports: one of kind 1, one of kind 3 and five of kind 2.
			Backend.Reports.Add(new Report { From = "r1" + tag, To = accused, Kind = 1, Text = "밤마다 욕설을 합니다. 계속해서 방해합니다." });
			Backend.Reports.Add(new Report { From = "r2" + tag, To = accused, Kind = 3, Text = "잠수" });
			for (int i = 0; i < 5; i++) Backend.Reports.Add(new Report { From = "r" + i + tag, To = accused, Kind = 2, Text = "도배" });
		}
		// 50 × 30 × 31 = 46,500 XP, which the header then shows as level 30.
		TestData.OnAccount(judge, a => a.Xp = 50L * 30 * 31);
		p.Send("click myInfo.updateBtn 1");
		Shown(p, "myInfo/infoSprite[0]", "[sprite] 30");
		foreach (PlayerProcess x in new[] { p, q })
		{
			// Each player makes its own room, because the jury window is opened from the room
			// screen.
			x.Send("click roomMake.roomMakeOpen roomMake/dialog", "set titleInput 재판" + (x == p ? "a" : "b") + tag, "click roomMake.roomMakeBtn");
			x.Expect("scene: Play");
			x.Send("click Trial.open");
		}
		q.Send("click Trial.jjBtn 1");
		q.ShownSoon("Chat_wait/grid", "30레벨 부터 판결하실 수 있습니다.");

		Shown(p, "Trial/obj[0]/obj[2]/label[0]", "[label] " + accused);
		Shown(p, "Trial/obj[0]/obj[2]/label[1]", "[label] [ffffff]1[-]건");
		Shown(p, "Trial/obj[0]/obj[2]/label[2]", "[label] [ffff00]5[-]건");
		// The longer report text is cut and ends in "...".
		Shown(p, "tabObj[0]/scroll/grid[0]/Trial_row(Clone)/label[1]", "[label] 밤마다 욕설을 합니다. 계속해서 방해...");
		Shown(p, "Trial/obj[0]/obj[2]/jurorObj", "jurorObj[0] [sprite]");
		p.Send("click Trial.jjBtn 1");
		// A verdict right after opening is refused, with the seconds still to wait.
		p.Expect("초 후 판결하실 수 있습니다. 신중히 판단해주세요.");
		p.Send("wait 15", "set Trial/obj[0]/obj[2]/input[0] 짧은의견", "click Trial.jjBtn 1");
		// The timeout is 40 seconds because the queued "wait 15" runs before this message can
		// appear.
		p.Expect("Message: 의견을 10자 이상 작성해 주세요.", 40);
		p.Send("set Trial/obj[0]/obj[2]/input[0] 채팅 기록을 보니 [유죄] 입니다", "click Trial.jjBtn 1");
		p.Expect("Message: 배심원 판결이 등록되었습니다.");

		p.Send("click Trial.open");
		Shown(p, "Trial/obj[0]/obj[2]/jLabel[0]", "[label] 유죄 1");
		// The square brackets typed in the opinion come back as full-width brackets.
		Shown(p, "tabObj[1]/scroll/grid[1]/Trial_row(Clone)/label[1]", "[label] 채팅 기록을 보니 ［유죄］ 입니다");
		// The juror marker moves from jurorObj[0] to jurorObj[1].
		Shown(p, "Trial/obj[0]/obj[2]/jurorObj", "jurorObj[1] [sprite]");
		Assert.DoesNotContain(p.Show("Trial/obj[0]/obj[2]/jurorObj"), l => l.Contains("jurorObj[0]"));
		lock (Backend.Lock) Assert.Single(Backend.Verdicts, v => v.Defendant == accused);
	}

	[Fact]
	public void MyInfoHeaderShowsAndRefreshesEachPart()
	{
		string nick = "mi" + TestData.Tag();
		using var p = PlayerProcess.ToLobby(server, nick);
		Shown(p, "myInfo/infoLabel[0]", "[label] " + nick);
		// A new account shows 0 XP at 0%, 1,000 gold, no wins or losses, and level 0.
		Shown(p, "myInfo/infoLabel[1]", "[label] 0 XP [sub](0%)[-]");
		Shown(p, "myInfo/infoLabel[2]", "[label] 1,000");
		Shown(p, "myInfo/infoLabel[4]", "[label] 0 승 0 패");
		Shown(p, "myInfo/infoSprite[0]", "[sprite] 0");

		TestData.OnAccount(nick, a => { a.Xp = 150; a.Gold = 123456; a.Pink = 77; a.Fame = 9; a.Label = "4"; a.Win7 = 3; a.Lose7 = 2; a.Win11 = 1; });
		p.Send("click myInfo.updateBtn 1");
		// 150 XP is level 1, which starts at 100; level 2 starts at 300. So (150 − 100) / (300 −
		// 100) = 25%.
		Shown(p, "myInfo/infoLabel[1]", "[label] 150 XP [sub](25%)[-]");
		Shown(p, "myInfo/infoSprite[0]", "[sprite] 1");
		// Part 1 refreshes only XP and level, so gold still shows the old 1,000.
		Assert.EndsWith("[label] 1,000", p.Show("myInfo/infoLabel[2]")[0]);
		// Part 2 refreshes gold, pink and fame.
		p.Send("click myInfo.updateBtn 2");
		Shown(p, "myInfo/infoLabel[2]", "[label] 123,456");
		Shown(p, "myInfo/infoLabel[3]", "[label] 77");
		Shown(p, "myInfo/infoLabel[6]", "[label] 9");
		p.Send("click myInfo.updateBtn 3");
		Shown(p, "myInfo/infoSprite[2]", "[sprite] label_4");
		// Part 4 refreshes the records: 3 wins and 2 losses in 7-seat rooms, and 1 win and 0
		// losses in 11-seat rooms.
		p.Send("click myInfo.updateBtn 4");
		Shown(p, "myInfo/infoLabel[4]", "[label] 3 승 2 패");
		Shown(p, "myInfo/infoLabel[5]", "[label] 1 승 0 패");
	}
}
