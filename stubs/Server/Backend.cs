using Microsoft.AspNetCore.Builder;

namespace StandInServer
{
	public static class Backend
	{
		public static void Map(WebApplication app)
		{
		}
	}
}
