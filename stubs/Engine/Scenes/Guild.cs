// The stand-in scene table's guild area (no Unity scene files here): in the lobby "Main", the guild window (Guild with
// GuildInfo, Guild_admin, Guild_donate; tabs members / chat / store / admin; its row prefabs) and the player info window
// (info, one job_master row per job, the job_enchant popup with its tweens wired to their finish callbacks).
// The guild window is also the prefab Manager.guildInfoObj that Manager.create_GuildInfo makes in other scenes.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	const int GuildJobRows = 15;

	static partial void GuildTables(Dictionary<string, int> lengths, Dictionary<string, Func<GameObject>> prefabs)
	{
		foreach (var l in new (string, int)[] {
			("Guild.obj", 4), ("Guild.input", 2), ("Guild.label", 5), ("Guild.sprite", 0), ("Guild.invite_list", 5),
			("Guild.applicant_list", 5), ("Guild.chat_list", 10), ("Guild.tabObj", 4), ("Guild.tabSprite", 4),
			("Guild.member_list", 30), ("Guild.admin_applicant_list", 10), ("Guild.comfirmObj", 2), ("Guild.comfirmInput", 2),
			("Guild.storeObj", 3), ("Guild.emblem_list", 8), ("Guild.storeLabel", 0), ("GuildInfo.obj", 1),
			("Guild_member_list.label", 4), ("Guild_member_list.sprite", 2), ("Guild_invite_list.label", 1),
			("Guild_applicant_list.label", 1), ("Admin_guild_applicant_list.label", 1), ("Guild_chat_list.label", 2),
			("Guild_chat_list.sprite", 2), ("Guild_admin.input", 4), ("Guild_donate.label", 2), ("Guild_donate.input", 2),
			("Guild_store_member_count.list", 10), ("Guild_store_member_count_list.sprite", 2),
			("info.iobj", 4), ("info.jobj", GuildJobRows), ("info.sprite", 2), ("info.label", 3),
			("job_master.label", 5), ("job_master.sprite", 3), ("job_enchant.label", 3), ("job_enchant.sprite", 2) })
			lengths[l.Item1] = l.Item2;

		prefabs["GuildInfo"] = GuildWindow;
		prefabs["guild_member_row"] = () => GuildLabelled(Obj("guild_member_row", typeof(Guild_member_list)).GetComponent<Guild_member_list>().sprite[1]);
		prefabs["guild_chat_row"] = () => GuildLabelled(Obj("guild_chat_row", typeof(Guild_chat_list)).GetComponent<Guild_chat_list>().sprite[0]);
		prefabs["guild_invite_row"] = () => Obj("guild_invite_row", typeof(Guild_invite_list));
		prefabs["guild_applicant_row"] = () => Obj("guild_applicant_row", typeof(Guild_applicant_list));
		prefabs["guild_admin_applicant_row"] = () => Obj("guild_admin_applicant_row", typeof(Admin_guild_applicant_list));
		prefabs["guild_emblem_row"] = () => Obj("guild_emblem_row", typeof(Guild_emblem_list));
		prefabs["guild_member_slots"] = () =>
		{
			GameObject g = Obj("guild_member_slots", typeof(Guild_store_member_count));
			Guild_store_member_count c = g.GetComponent<Guild_store_member_count>();
			for (int i = 0; i < c.list.Length; i++)
			{
				GameObject slot = Obj("slot" + i, typeof(Guild_store_member_count_list));
				slot.transform.parent = g.transform;
				c.list[i] = slot.GetComponent<Guild_store_member_count_list>();
			}
			return g;
		};
	}

	static partial void Guild(string scene, List<GameObject> roots)
	{
		if (scene == "Login")
			foreach (GameObject g in roots)
				if (g.GetComponent<Manager>() != null) g.GetComponent<Manager>().guildInfoObj = Prefab("GuildInfo");
		if (scene != "Main") return;
		roots.Add(GuildWindow());
		roots.Add(JobInfoWindow());
	}

	// A row's name plate sprite carries the nameLabel the rows set.
	static GameObject GuildLabelled(UISprite plate)
	{
		plate.gameObject.AddComponent<nameLabel>();
		return plate.transform.root.gameObject;
	}

	static GameObject GuildWindow()
	{
		GameObject root = Obj("Guild", typeof(global::Guild), typeof(GuildInfo));
		global::Guild g = root.GetComponent<global::Guild>();
		GuildInfo gi = root.GetComponent<GuildInfo>();
		gi.obj[0].transform.parent = null; // GuildInfo's window is the guild window itself
		gi.obj[0] = g.obj[0];
		g.member_list_obj = Prefab("guild_member_row");
		g.invite_list_obj = Prefab("guild_invite_row");
		g.applicant_list_obj = Prefab("guild_applicant_row");
		g.chat_list_obj = Prefab("guild_chat_row");
		g.admin_applicant_list_obj = Prefab("guild_admin_applicant_row");
		g.emblem_list_obj = Prefab("guild_emblem_row");
		g.memberObj = Prefab("guild_member_slots");

		GameObject window = g.obj[0], none = g.obj[2], mine = g.obj[3];
		Put(window, g.obj[1], none, mine);
		Put(none, g.input[0], g.input[1], g.gcObj, g.grid2, g.grid3);
		Put(mine, g.label[0], g.label[1], g.label[2], g.label[3], g.label[4]);
		Put(mine, g.tabSprite);
		Put(mine, g.tabObj);
		Put(mine, g.comfirmObj);
		Put(g.tabObj[0], g.member_count, g.grid);
		Put(g.tabObj[1], g.grid4, g.chatInput);
		Put(g.tabObj[2], g.storeObj);
		Put(g.storeObj[1], g.grid6, g.emblem_comfirm_obj);
		Put(g.emblem_comfirm_obj, g.emblem_sprite, g.emblem_price);
		Put(g.storeObj[2], g.member_count_label, g.member_comfirm_obj);
		Put(g.member_comfirm_obj, g.membersprite, g.member_price);
		for (int i = 0; i < 2; i++) { Put(g.comfirmObj[i], g.comfirmInput[i]); g.comfirmObj[i].SetActive(false); }
		g.gcObj.SetActive(false);
		g.emblem_comfirm_obj.SetActive(false);
		g.member_comfirm_obj.SetActive(false);

		// Guild_admin stays live while open() hides the guild panel (its answers call open() and then admin_applicant_list).
		GameObject admin = Obj("admin", typeof(Guild_admin));
		Put(root, admin);
		Put(g.tabObj[3], admin.GetComponent<Guild_admin>().input);
		GameObject donate = Obj("donate", typeof(Guild_donate));
		Put(mine, donate);
		Guild_donate gd = donate.GetComponent<Guild_donate>();
		Put(gd.donateObj, gd.input[0], gd.input[1], gd.label[0], gd.label[1]);
		gd.donateObj.SetActive(false);

		window.AddComponent<UIPanel>();
		window.SetActive(false);
		return root;
	}

	static GameObject JobInfoWindow()
	{
		GameObject root = Obj("info", typeof(info));
		info inf = root.GetComponent<info>();
		GameObject window = inf.iobj[0];
		Put(window, inf.iobj[1], inf.iobj[2], inf.iobj[3], inf.sprite[0], inf.sprite[1], inf.label[0], inf.label[1], inf.label[2]);
		inf.sprite[1].gameObject.AddComponent<nameLabel>();
		for (int i = 0; i < inf.jobj.Length; i++)
		{
			GameObject row = Obj(i.ToString(), typeof(job_master));
			Put(inf.iobj[2], row);
			inf.jobj[i] = row.GetComponent<job_master>();
		}

		// The enchant popup: the gem grows then shrinks (anim0 at the end of each), then the result pops (anim1), the
		// request goes out when the pop ends (je_excute), and the buttons come back when the result has shown (show_eBtn).
		job_enchant je = inf.iobj[3].AddComponent<job_enchant>();
		GuildTween<TweenScale>(je.gemObj, 0.3f, je, "anim0");
		GuildTween<TweenAlpha>(je.gemObj, 0.6f, je, "anim1");
		GuildTween<TweenPosition>(je.gemObj, 0.6f, null, null);
		je.resultObj.AddComponent<UISprite>();
		GuildTween<TweenScale>(je.resultObj, 0.2f, je, "je_excute");
		je.Result.AddComponent<UISprite>();
		GuildTween<TweenScale>(je.Result, 0.2f, je, "show_eBtn");
		je.loadingObj.AddComponent<UISprite>();
		je.eBtn.AddComponent<UISprite>();
		je.exitBtn.AddComponent<UISprite>();
		inf.iobj[3].SetActive(false);

		window.AddComponent<UIPanel>();
		window.SetActive(false);
		return root;
	}

	// A tween that waits to be started by the code (disabled in the prefab), calling method on target when it ends.
	static T GuildTween<T>(GameObject on, float duration, MonoBehaviour target, string method) where T : UITweener
	{
		T t = on.AddComponent<T>();
		t.duration = duration;
		t.enabled = false;
		if (method != null) t.onFinished.Add(new EventDelegate(target, method));
		return t;
	}
}
