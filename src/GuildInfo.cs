/*
 * Exposes an inspector array of GameObjects through the instance Awake stores.
 */
using UnityEngine;

public class GuildInfo : MonoBehaviour {
	private static GuildInfo inst = null;
	public static GuildInfo GetInst()
	{
		return inst;
	}
	void Awake()
	{
		inst = this;
	}

	public GameObject[] obj;
}
