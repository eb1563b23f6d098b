// Stands in for Unity's collision contacts in the plain physics of Player.Physics (the plaza's houses): an enabled
// BoxCollider is a solid box (center and size around its object's position; no rotation or scale); a rigidbody is a
// point at its position. A velocity step into a box stops where it was; while the point is on or in a box (within
// Skin) both objects get OnCollisionEnter when the contact begins and OnCollisionStay on the later steps.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	internal static class Collisions
	{
		const float Skin = 0.05f;
		static readonly HashSet<(GameObject body, Collider box)> touching = new HashSet<(GameObject, Collider)>();

		internal static void Move(GameObject body, Vector3 to)
		{
			touching.RemoveWhere(t => t.body.destroyed || t.box.destroyed);
			Vector3 from = body.transform.position;
			List<BoxCollider> boxes = Player.Live().Where(g => g.activeInHierarchy && g.transform.root != body.transform.root)
				.SelectMany(g => g.GetComponents<BoxCollider>()).Where(b => b.enabled).ToList();
			foreach (BoxCollider b in boxes) if (Inside(b, to, 0) && !Inside(b, from, 0)) to = from;
			body.transform.position = to;
			foreach (BoxCollider b in boxes)
			{
				if (!Inside(b, to, Skin)) { touching.Remove((body, b)); continue; }
				string message = touching.Add((body, b)) ? "OnCollisionEnter" : "OnCollisionStay";
				body.SendMessage(message, new Collision { gameObject = b.gameObject });
				b.gameObject.SendMessage(message, new Collision { gameObject = body });
			}
		}

		static bool Inside(BoxCollider b, Vector3 p, float margin)
		{
			Vector3 c = b.transform.position + b.center;
			return System.Math.Abs(p.x - c.x) <= b.size.x / 2 + margin && System.Math.Abs(p.y - c.y) <= b.size.y / 2 + margin
				&& System.Math.Abs(p.z - c.z) <= b.size.z / 2 + margin;
		}
	}
}
