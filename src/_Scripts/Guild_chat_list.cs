/*
 * Holds NGUI label and sprite references as public fields, with no behavior.
 */
using UnityEngine;

public class Guild_chat_list : MonoBehaviour {
    public UILabel[] label;
    public UISprite[] sprite;
}
