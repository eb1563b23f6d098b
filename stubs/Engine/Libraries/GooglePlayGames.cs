// Stand-in for Google Play Games sign-in (no sign-in service here): Social.localUser.Authenticate signs in the
// account named by the GAME_GOOGLE_ACCOUNT setting, and fails when it is unset.
using System;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();
		public static PlayGamesPlatform Activate() { return Instance; }
		public void SignOut() { UnityEngine.Social.localUser.signedIn = false; }
	}
}

namespace GooglePlayGames.BasicApi
{
	internal static class Unused { }
}

namespace UnityEngine
{
	public static class Social
	{
		public static LocalUser localUser { get; } = new LocalUser();
	}

	public class LocalUser
	{
		internal bool signedIn;
		public string id { get { return signedIn ? Environment.GetEnvironmentVariable("GAME_GOOGLE_ACCOUNT") : ""; } }

		public void Authenticate(Action<bool> callback)
		{
			signedIn = !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_GOOGLE_ACCOUNT"));
			bool result = signedIn;
			Player.Post(() => callback(result));
		}
	}
}
