// The scene table's part for the lobby's social panels, standing in for their part of the Unity scenes
// "Login" (the Manager's profile-window prefab and quest codes) and "Main": friends messenger (Messenger, with the
// M_Chat prefab it makes when none lives), community board, attendance, e-mail, mail (Post), quests, notices and the
// player profile prefab (Player_detail, made by Manager.create_PlayerInfo).
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	static partial void SocialTables(Dictionary<string, int> lengths, Dictionary<string, Func<GameObject>> prefabs)
	{
		foreach (var (k, n) in new[] {
			("Manager.q_sc", 1), ("Manager.q_wc", 3), ("Manager.q_jc", 12),
			("Messenger.obj", 7), ("Messenger.titleName", 3), ("Messenger.friend_chat", 20), ("Messenger.friend_list", 20),
			("Messenger.friend_request", 10), ("Messenger.requestInput", 2), ("Messenger.removeLabel", 1),
			("Messenger.removeSprite", 2), ("Messenger.chatLabel", 1), ("Messenger.chatSprite", 2), ("Messenger.tabObj", 2),
			("Messenger_list.label", 2), ("Messenger_list.sprite", 4), ("Messenger_request_list.label", 2),
			("Messenger_request_list.sprite", 2), ("Messenger_chat_list.label", 2), ("Messenger_chat_list.sprite", 2),
			("Community.Community_list", 5), ("Community.limitObj", 4), ("Community_list.label", 2), ("Community_list.sprite", 3),
			("Attend.obj", 1), ("Email_Manager.label", 1), ("Email_Manager.input", 2), ("Email_Manager.obj", 4),
			("Post.obj", 5), ("Post.postList", 10), ("post_list.typeList", 6), ("post_list_type.label", 3), ("post_list_type.sprite", 1),
			("Quest.obj", 3), ("Quest.infoObj", 3), ("Quest.waitObj", 3), ("Quest.titleLabel", 3), ("Quest.contentLabel", 3),
			("Quest.countLabel", 3), ("Quest.rewardLabel", 3), ("Quest.rankLabel", 3), ("Quest.levelColor", 5),
			("Player_detail.iobj", 3), ("Player_detail.jobj", 15), ("Player_detail.label", 5), ("Player_detail.sprite", 3),
			("Player_detail.requestMessage", 3), ("job_master.label", 5), ("job_master.sprite", 3),
			("Notice.nObj", 5), ("Notice.nLabel", 5), ("Notice.nURL", 5), ("Notice.showBtn", 2), ("Notice.showBG", 2) })
			lengths[k] = n;

		prefabs["M_Chat"] = MChat;
		prefabs["Messenger_row"] = () => SocialRow("Messenger_row", typeof(Messenger_list), typeof(UISprite));
		prefabs["Messenger_request_row"] = () => SocialRow("Messenger_request_row", typeof(Messenger_request_list));
		prefabs["Messenger_chat_row"] = () => SocialRow("Messenger_chat_row", typeof(Messenger_chat_list));
		prefabs["Community_row"] = () => SocialRow("Community_row", typeof(Community_list));
		prefabs["post_row"] = () =>
		{
			GameObject g = Obj("post_row", typeof(post_list));
			post_list p = g.GetComponent<post_list>();
			for (int i = 0; i < p.typeList.Length; i++)
			{
				// 0 gold, 1 pink diamonds, 2 fame, 3 item, 4 label, 5 notice (deleted on receive)
				GameObject t = SocialRow("typeList[" + i + "]", typeof(post_list_type));
				t.transform.parent = g.transform;
				p.typeList[i] = t.GetComponent<post_list_type>();
			}
			return g;
		};
		prefabs["Player_detail"] = () =>
		{
			GameObject g = Obj("Player_detail", typeof(Player_detail));
			Player_detail pd = g.GetComponent<Player_detail>();
			pd.sprite[0].gameObject.AddComponent<nameLabel>();
			pd.requestMessage = new[] { "같이 게임해요!", "친구 해요.", "반가워요." };
			for (int i = 0; i < pd.jobj.Length; i++)
			{
				// job_master reads its job number from its name.
				GameObject j = Obj(i.ToString(), typeof(job_master));
				j.transform.parent = pd.iobj[2].transform;
				pd.jobj[i] = j.GetComponent<job_master>();
			}
			Put(pd.iobj[0], pd.iobj[1], pd.iobj[2]);
			Put(pd.iobj[2], pd.label, pd.sprite);
			pd.iobj[0].SetActive(false);
			return g;
		};
	}

	// A list row: its sprites may carry a name plate (nameLabel).
	static GameObject SocialRow(string name, params Type[] types)
	{
		GameObject g = Obj(name, types);
		foreach (Component c in g.components)
			if (c.GetType().GetField("sprite")?.GetValue(c) is UISprite[] s) foreach (UISprite x in s) x.gameObject.AddComponent<nameLabel>();
		return g;
	}

	static T SocialAdd<T>(List<GameObject> roots, string name) where T : Component
	{
		GameObject g = Obj(name, typeof(T));
		roots.Add(g);
		return g.GetComponent<T>();
	}

	static partial void Social(string scene, List<GameObject> roots)
	{
		if (scene == "Login")
		{
			Manager m = roots.Find(g => g.name == "Manager_Total")?.GetComponent<Manager>();
			if (m == null) return;
			m.playerInfoObj = Prefab("Player_detail");
			m.q_sc = new[] { "sc0" };
			m.q_wc = new[] { "wc0", "wc1", "wc2" };
			for (int i = 0; i < m.q_jc.Length; i++) m.q_jc[i] = "jc" + i;
			return;
		}
		if (scene != "Main") return;

		// Friends: [0 box [1 friends] [2 requests] [3 chat] [4 loading] [5 add box] [6 remove box]]
		Messenger ms = SocialAdd<Messenger>(roots, "Messenger");
		ms.mObj = Prefab("M_Chat");
		ms.lobj = Prefab("Messenger_chat_row");
		ms.lobj2 = Prefab("Messenger_request_row");
		ms.lobj3 = Prefab("Messenger_row");
		ms.titleName = new[] { "친구 목록", "친구 요청", "1:1 대화" };
		ms.removeSprite[0].gameObject.AddComponent<nameLabel>();
		ms.chatSprite[0].gameObject.AddComponent<nameLabel>();
		Put(ms.obj[0], ms.obj[1], ms.obj[2], ms.obj[3], ms.obj[4], ms.obj[5], ms.obj[6], ms.title, ms.tabObj);
		Put(ms.obj[1], ms.grid3);
		Put(ms.obj[2], ms.grid2);
		Put(ms.obj[3], ms.grid, ms.chatInput, ms.chatLabel, ms.chatSprite);
		Put(ms.obj[5], ms.requestInput);
		Put(ms.obj[6], ms.removeLabel, ms.removeSprite);
		foreach (GameObject o in ms.obj) o.SetActive(false);

		// Community board: obj is the board, limitObj [0 input] [1 post button] [2 level too low] [3 not connected].
		Community cm = SocialAdd<Community>(roots, "Community");
		cm.Community_list_obj = Prefab("Community_row");
		Put(cm.obj, cm.grid, cm.limitObj, cm.regObj);
		Put(cm.limitObj[0], cm.chatInput);
		cm.regObj.SetActive(false);

		Attend at = SocialAdd<Attend>(roots, "Attend");
		at.obj[0].AddComponent<UISprite>().spriteName = "attend";
		at.obj[0].SetActive(false);

		// E-mail: [0 menu button] [1 panel [2 register form] [3 registered view]]
		Email_Manager em = SocialAdd<Email_Manager>(roots, "Email_Manager");
		Put(em.obj[1], em.obj[2], em.obj[3]);
		Put(em.obj[2], em.input);
		Put(em.obj[3], em.label);
		em.obj[1].SetActive(false);

		// Mail: [0 panel [1 loading] [2 list]] [3 new-mail badge], obj[4] the row prefab.
		Post ps = SocialAdd<Post>(roots, "Post");
		ps.obj[4] = Prefab("post_row");
		Put(ps.obj[0], ps.obj[1], ps.obj[2]);
		Put(ps.obj[2], ps.grid);
		ps.obj[0].SetActive(false);
		ps.obj[3].AddComponent<UISprite>().spriteName = "new";
		ps.obj[3].SetActive(false);

		// Quests: [0 panel [1 loading] [2 list of slots]]; slot i shows infoObj[i] or waitObj[i] (empty slot).
		Quest q = SocialAdd<Quest>(roots, "Quest");
		q.levelColor = new[] { Color.white, Color.green, new Color(0.3f, 0.6f, 1), new Color(1, 0.3f, 1), Color.yellow };
		Put(q.obj[0], q.obj[1], q.obj[2]);
		for (int i = 0; i < q.titleLabel.Length; i++)
		{
			Put(q.obj[2], q.infoObj[i], q.waitObj[i]);
			Put(q.infoObj[i], q.titleLabel[i], q.contentLabel[i], q.countLabel[i], q.rewardLabel[i], q.rankLabel[i]);
		}
		q.obj[0].SetActive(false);

		// Notices: obj the notice box, view its list of rows nObj[i] (label nLabel[i]).
		Notice nt = SocialAdd<Notice>(roots, "Notice");
		Put(nt.obj, nt.view.gameObject, nt.showBtn, nt.showBG);
		for (int i = 0; i < nt.nObj.Length; i++)
		{
			Put(nt.view.gameObject, nt.nObj[i]);
			Put(nt.nObj[i], nt.nLabel[i]);
			nt.nObj[i].SetActive(false);
		}

	}
}
