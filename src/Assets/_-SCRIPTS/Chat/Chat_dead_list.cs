/*
 * References for one Chat_dead row: three labels (name, content, bracketed number) and a job
 * sprite.
 */
using UnityEngine;

public class Chat_dead_list : MonoBehaviour {

    public UILabel[] chatLabel;
    public UISprite jobSprite;
}
