// Stand-in for Unity's uGUI namespace: two files import it and use none of its types.
namespace UnityEngine.UI
{
	internal static class Unused { }
}
