/*
 * Holds label and sprite references and a ten-element string array for other scripts.
 */
using UnityEngine;

public class Guild_member_list : MonoBehaviour {
    public UILabel[] label;
    public UISprite[] sprite;

    public string[] temp = new string[10];

    public void member_out()
    {
    }
}
