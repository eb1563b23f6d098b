/*
 * Holds one text string on a GameObject, empty until code assigns it.
 */
using UnityEngine;

public class ChatContent : MonoBehaviour {

    public string content = string.Empty;
}
