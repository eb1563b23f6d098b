/*
 * Holds one UILabel reference, avoidCount, and has no behavior of its own.
 */
using UnityEngine;

public class Skill_3 : MonoBehaviour {
	public UILabel avoidCount;
}
