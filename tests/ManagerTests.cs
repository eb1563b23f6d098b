using Xunit;

// The e/d pair that every endpoint and room value rests on: an inverse pair, the same on the server.
public class ManagerTests
{
	[Fact]
	public void EncodeDecodeAreInverseAndMatchTheServer()
	{
		var m = new Manager();
		Assert.Equal("늑대 #1# x", m.d(m.e("늑대 #1# x")));
		Assert.Equal("7", m.d(m.e(7)));
		Assert.Equal("2.5", m.d(m.e(2.5)));
		// The player and server must encode alike and share one unit.
		Assert.Equal(StandInServer.Backend.e("me@mail.example"), m.e("me@mail.example"));
		Assert.Equal(m.unit, StandInServer.Backend.unit);
	}
}
