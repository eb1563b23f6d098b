// The stand-in scene table, rooms part: the lobby's auto-enter buttons; the 2D play room's waiting-room objects (Manager_play, playerList with its
// 11 seat rows and the "player"-tagged PhotonView prefab, the reconnect window's prefab, play_exit_button, TopBar, EM, Exit, OutNotice,
// serverCheck).
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	static partial void RoomsTables(Dictionary<string, int> lengths, Dictionary<string, Func<GameObject>> prefabs)
	{
		lengths["playerList.list_7"] = 11;
		lengths["playerList_list.playerStateObj"] = 3; // 0 빈 자리 / 1 대기 / 2 게임
		lengths["playerList_list.waitSprite"] = 5;
		lengths["playerList_list.waitLabel"] = 1;
		lengths["playerList_list.playSprite"] = 7;
		lengths["playerList_list.playLabel"] = 2;
		lengths["playerList_list.playObj"] = 2;
		lengths["playerMenu.menuObj"] = 1;
		lengths["playerMenu.menuLabel"] = 2;
		lengths["play_exit_button.buttonObj"] = 3;
		lengths["TopBar.barObj"] = 5;
		lengths["TopBar.waitBarLabel"] = 5;
		lengths["TopBar.playInfoLabel"] = 2;
		lengths["TopBar.playJobLabel"] = 2;
		lengths["TopBar.playDayObj"] = 10;
		lengths["EM.label"] = 2;
		lengths["EM.input"] = 1;
		lengths["EM.obj"] = 10;
		lengths["EM.commendObj"] = 1;
		lengths["Manager_play.rcTemp"] = 3;
		// Every player's own object in the room (PhotonNetwork.Instantiate(playerTemp.name)); found by its tag.
		prefabs["player"] = () => { GameObject g = Obj("player", typeof(PhotonView)); g.tag = "player"; return g; };
		prefabs["rcObj"] = () => Obj("rcObj", typeof(Reconnect), typeof(UIPanel)); // with its timeLabel
	}

	static partial void Rooms(string scene, List<GameObject> roots)
	{
		if (scene == "Main")
		{
			// Auto-enter buttons (roomList.imme_enter): a button named by the room size under each tab's sprite, named by the tab.
			roomList rl = roots.Find(g => g.name == "roomList").GetComponent<roomList>();
			string[] sizes = { "7", "11", "11", "10" };
			for (int i = 0; i < rl.autoEnterSprite.Length; i++)
			{
				rl.autoEnterSprite[i].gameObject.name = i.ToString();
				new GameObject(sizes[i], true).transform.parent = rl.autoEnterSprite[i].transform;
			}
		}
		// Unlike Unity, which loads a scene's objects from its scene asset, this table builds the
		// play room in code: each object is made, wired and appended to roots here. A scene other
		// than "Main" or "Play" gets nothing from this method.
		if (scene != "Play") return;
		GameObject mpObj = Obj("Manager_play", typeof(Manager_play));
		mpObj.GetComponent<Manager_play>().rcObjTemp = null; // 재접속 안내 창: 재접속할 때만 있다
		mpObj.GetComponent<Manager_play>().rcObj = Prefab("rcObj");
		roots.Add(mpObj);

		GameObject plObj = Obj("playerList", typeof(playerList));
		playerList pl = plObj.GetComponent<playerList>();
		pl.playerTemp = Prefab("player").transform;
		var rows = new GameObject("list_7", true);
		rows.transform.parent = plObj.transform;
		// Seats are named from "1": the row at index 0 is "1" and the last of the 11 is "11". All
		// of them sit under the one list_7 holder.
		for (int i = 0; i < pl.list_7.Length; i++) pl.list_7[i] = SeatRow((i + 1).ToString(), rows);
		roots.Add(plObj);

		GameObject peObj = Obj("play_exit_button", typeof(play_exit_button));
		foreach (GameObject b in peObj.GetComponent<play_exit_button>().buttonObj) b.AddComponent<UIPanel>();
		roots.Add(peObj);

		GameObject tbObj = Obj("TopBar", typeof(TopBar));
		TopBar tb = tbObj.GetComponent<TopBar>();
		foreach (GameObject b in tb.barObj) b.AddComponent<UIPanel>();
		foreach (UILabel l in tb.waitBarLabel) l.transform.parent = tb.barObj[0].transform;
		tb.publicBtn.AddComponent<UIPanel>();
		tb.publicBtn.transform.parent = tb.barObj[0].transform;
		roots.Add(tbObj);

		GameObject emObj = Obj("EM", typeof(EM));
		EM em = emObj.GetComponent<EM>();
		em.type_info = new[] { "신고 유형을 선택해 주세요.", "욕설", "게임 방해", "광고", "기타" };
		GameObject root = em.obj[6], choice = em.obj[7], report = em.obj[8], commend = em.obj[9];
		foreach (GameObject g in new[] { root, choice, report, commend, em.obj[5] }) g.AddComponent<UIPanel>();
		foreach (GameObject g in new[] { choice, report, commend }) g.transform.parent = root.transform;
		for (int i = 1; i < 6; i++) em.obj[i].transform.parent = report.transform;
		for (int i = 1; i < 5; i++) em.obj[i].AddComponent<UISprite>();
		em.label[0].transform.parent = root.transform;
		em.label[1].transform.parent = report.transform;
		em.input[0].transform.parent = report.transform;
		em.commendObj[0].AddComponent<UISprite>();
		em.commendObj[0].transform.parent = choice.transform;
		root.SetActive(false);
		roots.Add(emObj);

		roots.Add(Obj("Exit", typeof(Exit)));
		GameObject onObj = Obj("OutNotice", typeof(OutNotice)); // 강제 퇴장 안내: ok -> Main
		UILabel outLabel = Obj("label", typeof(UILabel)).GetComponent<UILabel>();
		outLabel.text = "방장에 의해 강제 퇴장 되었습니다.";
		HiddenPanel(onObj.GetComponent<OutNotice>().noticeObj, outLabel);
		roots.Add(onObj);
		GameObject scObj = Obj("serverCheck", typeof(serverCheck));
		scObj.GetComponent<serverCheck>().obj.AddComponent<UIPanel>();
		roots.Add(scObj);
	}

	// One seat row: [0] empty seat (noneLabel, rankLabel), [1] waiting player, [2] in game; the player menu (kick).
	static playerList_list SeatRow(string name, GameObject parent)
	{
		GameObject row = Obj(name, typeof(playerList_list), typeof(playerMenu));
		row.transform.parent = parent.transform;
		playerList_list r = row.GetComponent<playerList_list>();
		r.noneLabel.AddComponent<UILabel>().text = "빈 자리";
		r.rankLabel.AddComponent<UILabel>().text = "?";
		r.noneLabel.transform.parent = r.rankLabel.transform.parent = r.playerStateObj[0].transform;
		foreach (Component c in r.waitSprite) c.transform.parent = r.playerStateObj[1].transform;
		r.waitLabel[0].transform.parent = r.playerStateObj[1].transform;
		r.waitSprite[1].gameObject.AddComponent<nameLabel>();
		for (int i = 1; i < r.playSprite.Length; i++) r.playSprite[i].transform.parent = r.playerStateObj[2].transform;
		r.playSprite[5].gameObject.AddComponent<nameLabel>();
		r.playLabel[1].transform.parent = r.playerStateObj[2].transform;
		foreach (GameObject g in r.playObj) g.transform.parent = r.playerStateObj[2].transform;
		// All three state objects start hidden, so a new row shows no state until code activates
		// one.
		foreach (GameObject g in r.playerStateObj) g.SetActive(false);
		playerMenu m = row.GetComponent<playerMenu>();
		m.menuLabel[0].gameObject.SetActive(false);
		m.menuLabel[0] = r.waitLabel[0];
		m.menuDisplay.AddComponent<UIPanel>();
		m.menuObj[0].AddComponent<UIPanel>();
		m.menuObj[0].transform.parent = m.menuLabel[1].transform.parent = m.menuDisplay.transform;
		m.menuDisplay.SetActive(false);
		return r;
	}
}
