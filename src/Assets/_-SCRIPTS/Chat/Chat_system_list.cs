/*
 * Holds the label references for one system chat row.
 */
using UnityEngine;

public class Chat_system_list : MonoBehaviour {

    public UILabel[] chatLabel;
}
