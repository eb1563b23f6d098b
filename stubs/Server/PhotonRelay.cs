using Microsoft.AspNetCore.Builder;

namespace StandInServer
{
	public static class PhotonRelay
	{
		public static void Map(WebApplication app)
		{
		}
	}
}
