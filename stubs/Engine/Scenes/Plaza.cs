// The stand-in player's scene table, plaza part: the 3D plaza scene "Plaza" (Manager_3D with its
// joystick, cameras, name-tag layer and emote panel, the plaza player list, the following camera, FPS, Exit and a
// house wall), the avatar prefab for PhotonNetwork.Instantiate, the name-tag and list-row prefabs, and the lobby's
// plazaMax (the size the lobby counts and quick-joins plaza rooms by: roomMax 10).
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	const int PlazaMax = 10;

	static partial void PlazaTables(Dictionary<string, int> lengths, Dictionary<string, Func<GameObject>> prefabs)
	{
		lengths["Manager_3D.obj"] = 2; lengths["Manager_3D.camera"] = 2; lengths["playerList_3D.list"] = PlazaMax;
		lengths["playerList_list_3D.label"] = 1; lengths["playerList_list_3D.sprite"] = 1;
		lengths["player_Manager.obj"] = 2; lengths["player_Manager.texture"] = 3;
		lengths["playerName_3D.label"] = 1; lengths["playerName_3D.sprite"] = 1; lengths["playerTalk_3D.label"] = 1;
		lengths["playerObjectAnimator.behaviorList"] = 4;

		// The avatar: tag "Player", its view, body and sync at the root; the model "player" with its animator.
		prefabs["player_3D"] = () =>
		{
			GameObject g = Obj("player_3D", typeof(PhotonView), typeof(Rigidbody), typeof(player_Manager), typeof(player_object_sync));
			g.tag = "Player";
			GameObject model = Obj("player", typeof(playerObjectAnimator));
			model.transform.parent = g.transform;
			player_Manager pm = g.GetComponent<player_Manager>();
			UnityEngine.Object.DestroyImmediate(pm.obj[0]);
			pm.obj[0] = Prefab("nameTag");
			pm.obj[1].name = "head";
			pm.obj[1].transform.localPosition = new Vector3(0, 2, 0);
			pm.skin.AddComponent<Renderer>();
			g.GetComponent<player_object_sync>().anim = model.GetComponent<playerObjectAnimator>();
			return g;
		};
		// The name tag over an avatar: its name plate and its speech bubble.
		prefabs["nameTag"] = () =>
		{
			GameObject g = Obj("nameTag", typeof(playerName_3D), typeof(playerTalk_3D));
			g.GetComponent<playerName_3D>().sprite[0].gameObject.AddComponent<nameLabel>();
			g.GetComponent<playerTalk_3D>().label[0].name = "talk";
			return g;
		};
		prefabs["plazaRow"] = () =>
		{
			GameObject g = Obj("plazaRow", typeof(playerList_list_3D));
			g.GetComponent<playerList_list_3D>().sprite[0].gameObject.AddComponent<nameLabel>();
			return g;
		};
	}

	static partial void Plaza(string scene, List<GameObject> roots)
	{
		if (scene == "Main")
			foreach (GameObject g in roots)
				if (g.GetComponent<roomMake>() != null) g.GetComponent<roomMake>().plazaMax = PlazaMax;
		if (scene != "Plaza") return;

		GameObject joystick = Obj("UIJoystick", typeof(UIJoystick));
		GameObject rig = Obj("playerCamera", typeof(playerCamera));
		playerCamera pc = rig.GetComponent<playerCamera>();
		pc.initpos = new Vector3(0, 8, -10);

		GameObject manager = Obj("Manager_3D", typeof(Manager_3D));
		Manager_3D m = manager.GetComponent<Manager_3D>();
		m.UJ = joystick.GetComponent<UIJoystick>();
		UnityEngine.Object.DestroyImmediate(m.player);
		m.player = Prefab("player_3D");
		// camera[0] follows the avatars (the rig's camera), camera[1] draws the UI; obj[1] holds the name tags.
		UnityEngine.Object.DestroyImmediate(pc.cmrtf.gameObject);
		pc.cmrtf = m.camera[0].transform;
		pc.cmrtf.parent = rig.transform;
		pc.cmrtf.localPosition = pc.initpos;
		m.obj[1].name = "names";
		m.bObj.AddComponent<UIPanel>();
		m.bObj.SetActive(false);

		GameObject list = Obj("playerList_3D", typeof(playerList_3D));
		list.GetComponent<playerList_3D>().rObj = Prefab("plazaRow");

		GameObject wall = Obj("HouseWall", typeof(BoxCollider));
		wall.tag = "HouseWall";
		wall.transform.position = new Vector3(15, 2, -45);
		wall.GetComponent<BoxCollider>().size = new Vector3(2, 4, 20);

		roots.AddRange(new[] { manager, joystick, rig, list, Obj("FPS", typeof(FPS)), Obj("Exit", typeof(Exit)), wall });
	}
}
