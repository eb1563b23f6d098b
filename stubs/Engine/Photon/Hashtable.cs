// Stands in for ExitGames.Client.Photon.Hashtable (Photon's room/player property table).
// TimeControl.cs names it `Hashtable` with both `using System.Collections;` and `using ExitGames.Client.Photon;`,
// which is ambiguous in C#; this global alias (checked before namespace imports) makes it mean Photon's table.
global using Hashtable = ExitGames.Client.Photon.Hashtable;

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
