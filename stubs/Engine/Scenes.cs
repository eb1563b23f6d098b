// The stand-in player's scene table (no Unity scene files here): for each scene the root objects with their
// components and only the inspector values the code needs and never sets itself; array lengths; prefabs by name.
// Engine and NGUI fields left unset become child objects named after the field (see Player.Fill).
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	// Each area of the game adds its inspector lengths, prefabs and scene objects in its own file (stubs/Engine/Scenes/).
	static partial void RoomsTables(Dictionary<string, int> lengths, Dictionary<string, Func<GameObject>> prefabs);
	static partial void GameTables(Dictionary<string, int> lengths, Dictionary<string, Func<GameObject>> prefabs);
	static partial void SocialTables(Dictionary<string, int> lengths, Dictionary<string, Func<GameObject>> prefabs);
	static partial void ShopTables(Dictionary<string, int> lengths, Dictionary<string, Func<GameObject>> prefabs);
	static partial void GuildTables(Dictionary<string, int> lengths, Dictionary<string, Func<GameObject>> prefabs);
	static partial void PlazaTables(Dictionary<string, int> lengths, Dictionary<string, Func<GameObject>> prefabs);
	static partial void Rooms(string scene, List<GameObject> roots);
	static partial void Game(string scene, List<GameObject> roots);
	static partial void Social(string scene, List<GameObject> roots);
	static partial void Shop(string scene, List<GameObject> roots);
	static partial void Guild(string scene, List<GameObject> roots);
	static partial void Plaza(string scene, List<GameObject> roots);

	static Scenes()
	{
		RoomsTables(lengths, prefabs);
		GameTables(lengths, prefabs);
		SocialTables(lengths, prefabs);
		ShopTables(lengths, prefabs);
		GuildTables(lengths, prefabs);
		PlazaTables(lengths, prefabs);
	}

	static readonly Dictionary<string, int> lengths = new Dictionary<string, int>
	{
		["connect_server.stateLabel"] = 2, ["connect_server.lObj"] = 3, ["connect_server.input_login"] = 2,
		["connect_server.input_register"] = 4, ["connect_server.login_sprite"] = 1,
		["Manager.ui"] = 13, ["Manager.ui2"] = 1, ["Manager.en"] = 15, ["Manager.BGM_list"] = 2, ["Manager.SE_list"] = 10,
		["Manager.hideRoom"] = 0, ["U.L"] = 110, ["ChatCliant.brList"] = 3,
		["Menu.BGM_Btn"] = 2, ["Menu.Effect_Btn"] = 2, ["Menu.obj"] = 2,
		["roomList.roomDisplayObj"] = 1, ["roomList.list"] = 10, ["roomList.tabSprite"] = 5, ["roomList.tabLabel"] = 4,
		["roomList.autoEnterLabel"] = 4, ["roomList.autoEnterSprite"] = 4, ["roomList.rankLabel"] = 2,
		["roomList_list.infoLabel"] = 6, ["roomList_list.strTemp"] = 6, ["roomInfo.label"] = 6, ["roomInfo.obj"] = 2,
		["roomMake.countSprite"] = 3, ["roomMake.limitObj"] = 2, ["roomMake.modeSprite"] = 3, ["roomMake.plazaBtn"] = 1,
		["Chat.ChatObj"] = 2, ["Chat.chatBtnObj"] = 5, ["Chat_wait.list"] = 4, ["Chat_dead.list"] = 1,
		["Chat_wait_list.chatLabel"] = 2, ["Chat_play_list.chatLabel"] = 2, ["Chat_system_list.chatLabel"] = 1,
		["Chat_partner_list.chatLabel"] = 2, ["Chat_dead_list.chatLabel"] = 3,
	};

	public static int Length(Type type, string field)
	{
		return lengths.TryGetValue(type.Name + "." + field, out int n) ? n : -1;
	}

	static GameObject Obj(string name, params Type[] types)
	{
		var g = new GameObject(name, true);
		foreach (Type t in types) g.AddComponent(t);
		return g;
	}

	public static List<GameObject> Load(string name)
	{
		List<GameObject> roots;
		switch (name)
		{
			case "Login": roots = Login(); break;
			case "Main": roots = Main(); break;
			case "Play": roots = Play(); break;
			default: roots = new List<GameObject>(); break;
		}
		Rooms(name, roots);
		Game(name, roots);
		Social(name, roots);
		Shop(name, roots);
		Guild(name, roots);
		Plaza(name, roots);
		// A name that matches no scene and gets no roots from any area throws ArgumentException in
		// this stub, unlike Unity's SceneManager.LoadScene, which logs an error for a scene
		// missing from the build settings instead of throwing.
		if (roots.Count == 0) throw new ArgumentException("no scene " + name);
		return roots;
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
		if (M_Chat.GetInst() == null) roots.Add(MChat());

		GameObject rooms = Obj("roomList", typeof(roomList), typeof(roomList_public));
		roomList rl = rooms.GetComponent<roomList>();
		rl.rObj = Prefab("roomRow");
		roots.Add(rooms);

		GameObject make = Obj("roomMake", typeof(roomMake));
		roomMake rm = make.GetComponent<roomMake>();
		GameObject dialog = Panel("dialog", make, rm.titleInput, rm.secretInput, rm.limitInput, rm.modeObj.transform);
		rm.randomTitle = new[] { "늑대를 찾아라", "오늘 밤은 누구", "마을 회의" };
		rl.roomDisplayObj[0] = dialog;
		roots.Add(make);

		GameObject info = Obj("roomInfo", typeof(roomInfo));
		roomInfo ri = info.GetComponent<roomInfo>();
		ri.obj[0].AddComponent<UIPanel>();
		foreach (UILabel l in ri.label) l.transform.parent = ri.obj[0].transform;
		ri.obj[1].transform.parent = ri.obj[0].transform;
		ri.obj[1].AddComponent<UIInput>();
		ri.obj[0].SetActive(false);
		roots.Add(info);
		return roots;
	}

	// Photon Chat's friends and channels (kept across scenes); Messenger also makes it from a prefab when none lives.
	static GameObject MChat()
	{
		GameObject messenger = Obj("M_Chat", typeof(M_Chat));
		messenger.tag = "Messenger";
		M_Chat mc = messenger.GetComponent<M_Chat>();
		mc.ChannelsToJoinOnConnect = new[] { "all", "guild" };
		mc.notice_new_chat_obj = Prefab("notice_new_chat");
		return messenger;
	}

	// Puts objects and widgets (or arrays of them) under parent.
	static void Put(GameObject parent, params object[] parts)
	{
		foreach (object p in parts)
		{
			if (p is Array a) foreach (object x in a) Put(parent, x);
			else if (p is GameObject g) g.transform.parent = parent.transform;
			else if (p is Component c) c.transform.parent = parent.transform;
		}
	}

	// A hidden panel under owner holding the given widgets.
	static GameObject Panel(string name, GameObject owner, params Component[] widgets)
	{
		var panel = Obj(name, typeof(UIPanel));
		panel.transform.parent = owner.transform;
		foreach (Component w in widgets) w.transform.parent = panel.transform;
		panel.SetActive(false);
		return panel;
	}

	// The 2D play room (waiting room and game): the room chat.
	static List<GameObject> Play()
	{
		GameObject chatObj = Obj("Chat", typeof(Chat), typeof(PhotonView));
		Chat chat = chatObj.GetComponent<Chat>();
		chat.stTemp = new[] { "10", "10", "3" };
		chat.ChatObj[1].SetActive(false);
		chat.ChatObj[1].AddComponent<Chat_dead_notice>(); // the dead chat's panel: its first showing tells the dead

		GameObject wait = Obj("Chat_wait", typeof(Chat_wait));
		Chat_wait cw = wait.GetComponent<Chat_wait>();
		cw.list = new[] { Prefab("Chat_wait_row"), Prefab("Chat_play_row"), Prefab("Chat_system_row"), Prefab("Chat_partner_row") };
		cw.nullList = Prefab("Chat_null_row");

		GameObject dead = Obj("Chat_dead", typeof(Chat_dead));
		Chat_dead cd = dead.GetComponent<Chat_dead>();
		cd.list = new[] { Prefab("Chat_dead_row") };
		cd.nullList = Prefab("Chat_null_row");
		return new List<GameObject> { chatObj, wait, dead };
	}

	static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>
	{
		["notice_new_chat"] = () => Obj("notice_new_chat", typeof(UIPanel)),
		["roomRow"] = () => Obj("roomRow", typeof(roomList_list), typeof(UISprite), typeof(UIEventTrigger)),
		["Chat_wait_row"] = () => Obj("Chat_wait_row", typeof(Chat_wait_list)),
		["Chat_play_row"] = () => Obj("Chat_play_row", typeof(Chat_play_list)),
		["Chat_system_row"] = () => Obj("Chat_system_row", typeof(Chat_system_list)),
		["Chat_partner_row"] = () => Obj("Chat_partner_row", typeof(Chat_partner_list)),
		["Chat_dead_row"] = () => Obj("Chat_dead_row", typeof(Chat_dead_list)),
		["Chat_null_row"] = () => new GameObject("Chat_null_row", true),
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
