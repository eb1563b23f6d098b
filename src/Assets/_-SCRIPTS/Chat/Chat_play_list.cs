/*
 * Holds the label and job sprite references for one chat row.
 */
using UnityEngine;

public class Chat_play_list : MonoBehaviour
{
    public UILabel[] chatLabel;
    public UISprite jobSprite;
}
