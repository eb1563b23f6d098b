/*
 * Waits half a second after Start, then calls dead_notice once on the shared Chat instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Chat_dead_notice : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
        StartCoroutine(dn());
	}

    private IEnumerator dn()
    {
        yield return new WaitForSeconds(0.5f);
        Chat.GetInst().dead_notice();
    }
}
