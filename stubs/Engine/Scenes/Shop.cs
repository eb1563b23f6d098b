// The scene table's shop area: in "Main" the my-info header, the shop (Gem hub, pink-diamond exchange, item store,
// label store, nickname and colour change), the inventory and the ranking; in "Play" the jury trial; their row prefabs.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	static partial void ShopTables(Dictionary<string, int> lengths, Dictionary<string, Func<GameObject>> prefabs)
	{
		var n = new Dictionary<string, int>
		{
			["myInfo.infoLabel"] = 7, ["myInfo.infoSprite"] = 5, ["myInfo.infoBar"] = 1,
			["Gem.objList"] = 0, ["Currency_buy.obj"] = 1, ["Currency_buy.label"] = 3, ["Currency_buy.input"] = 2,
			["Currency_buy.answerObj"] = 3, ["Currency_buy.answer_buy"] = 2, ["Currency_buy.answer_sell"] = 2,
			["Item_store.isl"] = 0, ["Item_store.obj"] = 4, ["Item_store_list.sprite"] = 1, ["Item_store_list.label"] = 1,
			["Item_store_answer.label"] = 4, ["Item_store_answer.sprite"] = 2,
			["Label_store.listObj"] = 3, ["Label_store.label_list"] = 0, ["Label_store_list.listSprite"] = 1, ["Label_store_list.listLabel"] = 2,
			["Label_store_answer.closeObj"] = 0, ["Label_store_answer.sprite"] = 1, ["Label_store_answer.label"] = 2,
			["name_Change.obj"] = 1, ["name_Change.label"] = 1, ["name_Change.input"] = 1,
			["name_Color_Change.obj"] = 1, ["name_Color_Change.label"] = 5, ["name_Color_Change.sprite"] = 1, ["name_Color_Change.slider"] = 3,
			["Inventory.obj"] = 1,
			["inven_item.iil"] = 0, ["inven_item.obj"] = 3, ["inven_item.e_label"] = 1, ["inven_item.e_count"] = 0, ["inven_item.e_price"] = 0,
			["inven_item_list.sprite"] = 2, ["inven_item_list.label"] = 1,
			["inven_label.ill"] = 0, ["inven_label.label"] = 2, ["inven_label.obj"] = 2, ["inven_label.e_count"] = 0, ["inven_label.e_price"] = 0,
			["inven_label.e_label"] = 1, ["inven_label.e_obj"] = 1, ["inven_label.s_obj"] = 1,
			["inven_label_list.label"] = 1, ["inven_label_list.sprite"] = 1,
			["Ranking.listObj"] = 0, ["Ranking.pageBtn"] = 2, ["Ranking.tabObj"] = 5,
			["Ranking_list.rankLabel"] = 2, ["Ranking_list.rankSprite"] = 5, ["Ranking_list.rankObj"] = 5, ["Ranking_list.guild_obj"] = 4,
			["Trial.obj"] = 3, ["Trial.grid"] = 2, ["Trial.label"] = 4, ["Trial.sprite"] = 2, ["Trial.input"] = 1, ["Trial.jLabel"] = 2,
			["Trial.jurorObj"] = 3, ["Trial.tabObj"] = 2, ["Trial.tabBtnObj"] = 2,
			["Trial_List.sprite"] = 1, ["Trial_List.label"] = 2,
		};
		foreach (var p in n) lengths[p.Key] = p.Value;

		prefabs["Ranking_row"] = () =>
		{
			GameObject row = Obj("Ranking_row", typeof(Ranking_list));
			Ranking_list rl = row.GetComponent<Ranking_list>();
			rl.rankSprite[1].gameObject.AddComponent<nameLabel>();
			foreach (GameObject v in rl.rankObj) v.AddComponent<UILabel>();
			return row;
		};
		prefabs["Trial_row"] = () =>
		{
			GameObject row = Obj("Trial_row", typeof(Trial_List), typeof(BoxCollider));
			row.tag = "Trial_List";
			return row;
		};
	}

	static partial void Shop(string scene, List<GameObject> roots)
	{
		// Where Unity would load these screens from the scene asset, they are built here instead.
		// In "Main" the five shop screens hang under the Gem panel, in "Play" only the trial is
		// added, and any other scene adds nothing.
		if (scene == "Main")
		{
			roots.Add(MyInfo());
			GameObject gem = Obj("Gem", typeof(Gem));
			Gem g = gem.GetComponent<Gem>();
			g.obj.AddComponent<UIPanel>();
			GameObject hub = Under(g.obj, "hub");
			// objList keeps this order: index 0 is the hub, then Currency_buy's, Item_store's,
			// Label_store's, name_Change's and name_Color_Change's panels at 1 to 5. Each builder
			// after the hub returns its own panel already hidden.
			g.objList = new[] { hub, CurrencyBuy(g.obj), ItemStore(g.obj), LabelStore(g.obj), NameChange(g.obj), ColorChange(g.obj) };
			g.obj.SetActive(false);
			roots.Add(gem);
			roots.Add(Inventory());
			roots.Add(Ranking());
		}
		else if (scene == "Play")
			roots.Add(Trial());
	}

	// A new object under parent (its name is its path's last part).
	static GameObject Under(GameObject parent, string name, params Type[] types)
	{
		GameObject o = Obj(name, types);
		o.transform.parent = parent.transform;
		return o;
	}

	static GameObject MyInfo()
	{
		GameObject o = Obj("myInfo", typeof(myInfo));
		o.GetComponent<myInfo>().infoSprite[2].gameObject.AddComponent<nameLabel>();
		return o;
	}

	// Each shop screen: its component under the shop panel, its panel (the returned object) hidden.
	static GameObject CurrencyBuy(GameObject shop)
	{
		Currency_buy c = Under(shop, "Currency_buy", typeof(Currency_buy)).GetComponent<Currency_buy>();
		GameObject panel = c.obj[0];
		panel.AddComponent<UIPanel>();
		Put(panel, c.label);
		Put(panel, c.input);
		Put(panel, c.answerObj[0].transform);
		Put(c.answerObj[0], c.answerObj[1].transform, c.answerObj[2].transform);
		Put(c.answerObj[1], c.answer_buy);
		Put(c.answerObj[2], c.answer_sell);
		foreach (GameObject a in c.answerObj) a.SetActive(false);
		panel.SetActive(false);
		return panel;
	}

	static GameObject ItemStore(GameObject shop)
	{
		Item_store s = Under(shop, "Item_store", typeof(Item_store)).GetComponent<Item_store>();
		GameObject panel = s.obj[2];
		panel.AddComponent<UIPanel>();
		Put(panel, s.obj[0].transform, s.obj[1].transform, s.obj[3].transform);
		// The lengths table lists isl as 0, and here it is replaced by eight slots, each under
		// obj[0]. The inventory's 12 item slots and 12 label rows, and the label store's 6 rows,
		// are made the same way.
		s.isl = new Item_store_list[8];
		for (int i = 0; i < s.isl.Length; i++) s.isl[i] = Under(s.obj[0], "slot" + i, typeof(Item_store_list)).GetComponent<Item_store_list>();
		s.obj[3].AddComponent<Item_store_answer>();
		s.obj[3].SetActive(false);
		panel.SetActive(false);
		return panel;
	}

	static GameObject LabelStore(GameObject shop)
	{
		Label_store s = Under(shop, "Label_store", typeof(Label_store)).GetComponent<Label_store>();
		GameObject panel = s.listObj[2];
		panel.AddComponent<UIPanel>();
		Put(panel, s.listObj[0].transform, s.listObj[1].transform, s.updateLabel);
		GameObject answer = Under(panel, "answer", typeof(Label_store_answer));
		answer.GetComponent<Label_store_answer>().sprite[0].gameObject.AddComponent<nameLabel>();
		answer.SetActive(false);
		s.label_list = new Label_store_list[6];
		for (int i = 0; i < s.label_list.Length; i++)
		{
			Label_store_list row = Under(s.listObj[0], "row" + i, typeof(Label_store_list)).GetComponent<Label_store_list>();
			row.listSprite[0].gameObject.AddComponent<nameLabel>();
			row.answerObj = answer;
			s.label_list[i] = row;
		}
		panel.SetActive(false);
		return panel;
	}

	static GameObject NameChange(GameObject shop)
	{
		name_Change c = Under(shop, "name_Change", typeof(name_Change)).GetComponent<name_Change>();
		c.obj[0].AddComponent<UIPanel>();
		Put(c.obj[0], c.label);
		Put(c.obj[0], c.input);
		c.obj[0].SetActive(false);
		return c.obj[0];
	}

	static GameObject ColorChange(GameObject shop)
	{
		name_Color_Change c = Under(shop, "name_Color_Change", typeof(name_Color_Change)).GetComponent<name_Color_Change>();
		c.obj[0].AddComponent<UIPanel>();
		Put(c.obj[0], c.label);
		Put(c.obj[0], c.sprite);
		Put(c.obj[0], c.slider);
		c.sprite[0].gameObject.AddComponent<nameLabel>();
		c.obj[0].SetActive(false);
		return c.obj[0];
	}

	// The inventory panel: items and labels side by side; each loads when the panel opens.
	static GameObject Inventory()
	{
		GameObject o = Obj("Inventory", typeof(Inventory));
		GameObject panel = o.GetComponent<Inventory>().obj[0];
		panel.AddComponent<UIPanel>();

		inven_item it = Under(panel, "inven_item", typeof(inven_item)).GetComponent<inven_item>();
		Put(it.obj[2], it.e_label);
		it.obj[2].SetActive(false);
		it.iil = new inven_item_list[12];
		for (int i = 0; i < it.iil.Length; i++) it.iil[i] = Under(it.obj[1], "slot" + i, typeof(inven_item_list)).GetComponent<inven_item_list>();

		inven_label lb = Under(panel, "inven_label", typeof(inven_label)).GetComponent<inven_label>();
		Put(lb.obj[1], lb.label);
		Put(lb.e_obj[0], lb.e_label);
		lb.e_obj[0].SetActive(false);
		lb.myLabel = LabelRow(lb.gameObject, "myLabel");
		lb.s_label = LabelRow(lb.s_obj[0], "s_label");
		lb.s_obj[0].SetActive(false);
		lb.ill = new inven_label_list[12];
		for (int i = 0; i < lb.ill.Length; i++) lb.ill[i] = LabelRow(lb.obj[1], "row" + i);
		lb.ill[0].sprite[0].GetComponent<nameLabel>().lc = "1";
		panel.SetActive(false);
		return o;
	}

	static inven_label_list LabelRow(GameObject parent, string name)
	{
		inven_label_list row = Under(parent, name, typeof(inven_label_list)).GetComponent<inven_label_list>();
		row.sprite[0].gameObject.AddComponent<nameLabel>();
		return row;
	}

	static GameObject Ranking()
	{
		GameObject o = Obj("Ranking", typeof(Ranking));
		Ranking r = o.GetComponent<Ranking>();
		// listObj is replaced by 30 null entries. The rows come from the Ranking_row prefab, not
		// from here.
		r.listObj = new GameObject[30];
		r.rObj = Prefab("Ranking_row");
		r.rankObj.AddComponent<UIPanel>();
		Put(r.rankObj, r.loadingObj.transform, r.pageInfo, r.pageSlider, r.grid, r.searchObj.transform);
		Put(r.rankObj, Array.ConvertAll(r.pageBtn, b => b.transform));
		foreach (GameObject t in r.tabObj) { t.AddComponent<UISprite>(); t.transform.parent = r.rankObj.transform; }
		Put(r.searchObj, r.searchInput);
		r.searchObj.SetActive(false);
		r.rankObj.SetActive(false);
		return o;
	}

	// The jury trial in the play room: each tab's rows sit in tabObj[k] / scroll / grid[k].
	static GameObject Trial()
	{
		GameObject o = Obj("Trial", typeof(Trial));
		Trial t = o.GetComponent<Trial>();
		GameObject panel = t.obj[0];
		panel.AddComponent<UIPanel>();
		Put(panel, t.obj[1].transform, t.obj[2].transform);
		Put(t.obj[2], t.label);
		Put(t.obj[2], t.sprite);
		Put(t.obj[2], t.input);
		Put(t.obj[2], t.jLabel);
		Put(t.obj[2], t.tabBtnObj);
		foreach (GameObject j in t.jurorObj) { j.AddComponent<UISprite>(); j.transform.parent = t.obj[2].transform; } // juror buttons
		for (int k = 0; k < 2; k++)
		{
			t.tabObj[k].transform.parent = t.obj[2].transform;
			GameObject scroll = Under(t.tabObj[k].gameObject, "scroll");
			t.grid[k].transform.parent = scroll.transform;
		}
		t.sprite[1].gameObject.AddComponent<nameLabel>();
		t.listObj = Prefab("Trial_row");
		panel.SetActive(false);
		return o;
	}
}
