// The stand-in player's scene table (no Unity scene files here): for each scene the root objects with their
// components and only the inspector values the code needs and never sets itself; array lengths; prefabs by name.
// Engine and NGUI fields left unset become child objects named after the field (see Player.Fill).
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Scenes
{
	static readonly Dictionary<string, int> lengths = new Dictionary<string, int>
	{
		["connect_server.stateLabel"] = 2, ["connect_server.lObj"] = 3, ["connect_server.input_login"] = 2,
		["connect_server.input_register"] = 4, ["connect_server.login_sprite"] = 1,
		["Manager.ui"] = 13, ["Manager.ui2"] = 1, ["Manager.en"] = 15, ["U.L"] = 110, ["ChatCliant.brList"] = 3, ["Manager.BGM_list"] = 2, ["Manager.SE_list"] = 10, ["Manager.hideRoom"] = 0,
	};

	public static int Length(Type type, string field)
	{
		return lengths.TryGetValue(type.Name + "." + field, out int n) ? n : Player.DefaultArrayLength;
	}

	static GameObject Obj(string name, params Type[] types)
	{
		var g = new GameObject(name, true);
		foreach (Type t in types) g.AddComponent(t);
		return g;
	}

	public static List<GameObject> Load(string name)
	{
		switch (name)
		{
			case "Login": return Login();
			case "Main": return Main();
			default: throw new ArgumentException("no scene " + name);
		}
	}

	static List<GameObject> Login()
	{
		var roots = new List<GameObject>();
		if (Manager.GetInst() == null)
		{
			GameObject total = Obj("Manager_Total", typeof(Manager), typeof(Admanager));
			Manager m = total.GetComponent<Manager>();
			m.messageObj.tag = "Message";
			m.messageObj.SetActive(false);
			m.messageLabel.transform.parent = m.messageObj.transform;
			roots.Add(total);
			roots.Add(Obj("Manager_URL", typeof(U)));
			roots.Add(Obj("Manager_Table", typeof(table)));
		}

		GameObject login = Obj("connect_server", typeof(connect_server));
		connect_server cs = login.GetComponent<connect_server>();
		foreach (GameObject panel in new[] { cs.lObj[0], cs.lObj[1], cs.lObj[2], cs.nameSetObj, cs.channelObj }) panel.AddComponent<UIPanel>();
		foreach (UIInput input in cs.input_login) input.transform.parent = cs.lObj[0].transform;
		foreach (UIInput input in cs.input_register) input.transform.parent = cs.lObj[1].transform;
		cs.login_sprite[0].transform.parent = cs.lObj[0].transform;
		cs.name.transform.parent = cs.nameSetObj.transform;
		cs.nameSetObj.SetActive(false);
		cs.channelObj.AddComponent<channel>();
		cs.channelObj.SetActive(false);
		cs.login_sprite[0].gameObject.SetActive(false);
		roots.Add(login);

		GameObject timing = Obj("ChatCliant", typeof(ChatCliant));
		ChatCliant cc = timing.GetComponent<ChatCliant>();
		cc.u = Player.ServerUrl + "/u";
		cc.tu = Player.ServerUrl + "/tu";
		cc.t = 10;
		cc.brList = new[] { "이벤트", "할인", "공지" };
		roots.Add(timing);
		return roots;
	}

	// The lobby.
	static List<GameObject> Main()
	{
		var roots = new List<GameObject> { Obj("Menu", typeof(Menu)) };
		if (M_Chat.GetInst() == null)
		{
			GameObject messenger = Obj("M_Chat", typeof(M_Chat));
			messenger.tag = "Messenger";
			M_Chat mc = messenger.GetComponent<M_Chat>();
			mc.ChannelsToJoinOnConnect = new[] { "all", "guild" };
			mc.notice_new_chat_obj = Prefab("notice_new_chat");
			roots.Add(messenger);
		}
		return roots;
	}

	static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>
	{
		["notice_new_chat"] = () => Obj("notice_new_chat", typeof(UIPanel)),
	};
	static readonly Dictionary<string, GameObject> built = new Dictionary<string, GameObject>();

	// A prefab asset: built once, never live itself; Instantiate makes live copies.
	public static GameObject Prefab(string name)
	{
		if (!built.TryGetValue(name, out GameObject g))
		{
			if (!prefabs.TryGetValue(name, out Func<GameObject> make)) return null;
			g = built[name] = make();
			foreach (GameObject part in g.transform.Tree()) part.asset = true;
		}
		return g;
	}
}
