/*
 * A label shop entry that shows the player's name in the colour from ui[7], and on request copies
 * its label data into the confirmation popup before showing it.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class Label_store_list : MonoBehaviour {
    public UISprite[] listSprite;
    public UILabel[] listLabel;
    public GameObject answerObj;

    void Start() {
        listLabel[0].text = PhotonNetwork.playerName;

        // The value Manager.d returns for ui[7] is split on "/" into red, green and blue parts.
        string[] tempColor = Regex.Split(Manager.GetInst().d(Manager.GetInst().ui[7]), "/"); // 닉네임 색상
        listLabel[0].color = new Color(float.Parse(tempColor[0]), float.Parse(tempColor[1]), float.Parse(tempColor[2]));

        float tempc = listLabel[0].color.r;

        if(tempc < listLabel[0].color.g)
            tempc = listLabel[0].color.g;

        if(tempc < listLabel[0].color.b)
            tempc = listLabel[0].color.b;

        // The outline grey is 1 minus the largest channel. For example, colour (0.2, 0.8, 0.5)
        // gives 0.2, so bright names get dark outlines.
        tempc = 1 - tempc;
        
        listLabel[0].effectColor = new Color(tempc, tempc, tempc);
    }

    public void requestBtn() {
        Label_store_answer temp = answerObj.GetComponent<Label_store_answer>();
        // The lc value is copied before the popup is activated, so Label_store_answer.change_label
        // posts this entry's value.
        temp.sprite[0].GetComponent<nameLabel>().lc = listSprite[0].GetComponent<nameLabel>().lc;
        temp.label[0].text = listLabel[0].text;
        temp.label[1].text = listLabel[1].text;

        answerObj.active = true;
    }
}
