/*
 * Holds the label and job sprite references for one chat row.
 */
using UnityEngine;

public class Chat_partner_list : MonoBehaviour
{
    public UILabel[] chatLabel;
    public UISprite jobSprite;
}
