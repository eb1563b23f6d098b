/*
 * Holds GameObject and label references as public fields, with no behavior of its own.
 */
using UnityEngine;

public class Guild_store_member : MonoBehaviour {
    public GameObject[] obj;
    public UILabel[] label;
}
