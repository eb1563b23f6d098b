/*
 * Holds the label references for one chat row, plus a spare string.
 */
using UnityEngine;

public class Chat_wait_list : MonoBehaviour
{
    public UILabel[] chatLabel;
    public string temp = string.Empty;
}
