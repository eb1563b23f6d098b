// Stands in for ExitGames.Client.Photon.Hashtable (Photon's room/player property table).
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
	public class Hashtable : Dictionary<object, object>
	{
		// As Photon's: a missing key reads as null instead of throwing.
		public new object this[object key]
		{
			get { object v; return key != null && TryGetValue(key, out v) ? v : null; }
			set { base[key] = value; }
		}
	}
}
