using Microsoft.AspNetCore.Builder;

namespace StandInServer
{
	public static class ChatRelay
	{
		public static void Map(WebApplication app)
		{
		}
	}
}
