// Stand-in for LitJson: myInfo.cs imports it and calls none of it.
namespace LitJson
{
	internal static class Unused { }
}
