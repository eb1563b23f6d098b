/*
 * Drives the Login scene's form checks in player processes that start without a Google account, so
 * they stay on the Login scene and never reach the lobby. A saved preferences file carried into a
 * second process shows which login state survives a restart.
 */
using System.IO;
using System.Linq;
using Xunit;

// The Login scene's form checks, run from the player's start.
[Collection("server")]
public class LoginTests
{
	/// <summary>
	/// xUnit injects the collection's shared server; nothing here signs in, so no account records
	/// are created.
	/// </summary>
	readonly ServerFixture server;
	public LoginTests(ServerFixture server) { this.server = server; }

	[Fact]
	public void StartsIntoLoginWithItsInputsAndPanels()
	{
		using var p = new PlayerProcess(server);
		p.Expect("scene: Login");
		var shown = p.Show("connect_server");
		Assert.Contains("connect_server/lObj[0] [panel]", shown);
		// An empty input prints with a trailing space after "[input]", so these exact strings
		// match only empty fields.
		Assert.Contains("connect_server/lObj[0]/input_login[0] [input] ", shown);
		Assert.Contains("connect_server/lObj[0]/input_login[1] [input] ", shown);
		Assert.DoesNotContain(shown, l => l.Contains("input_register"));
	}

	[Fact]
	public void EmailLoginAsksForEmailThenPassword()
	{
		using var p = new PlayerProcess(server);
		p.Expect("scene: Login");
		p.Send("click connect_server.Login_email");
		p.Expect("Message: 이메일을 입력해주세요.");
		// Once the email is filled, the same click moves on to the password check, which shows the
		// checks run in order.
		p.Send("set input_login[0] who@mail.example", "click connect_server.Login_email");
		p.Expect("Message: 비밀번호를 입력해주세요.");
	}

	[Fact]
	public void RegisterPanelChecksItsFieldsInOrder()
	{
		using var p = new PlayerProcess(server);
		p.Expect("scene: Login");
		p.Send("click connect_server.registerOpen");
		// The register panel has four inputs, indexed 0 to 3, and they are listed only while the
		// panel is open.
		Assert.Contains("connect_server/lObj[1]/input_register[3] [input] ", p.Show("input_register"));
		p.Send("click connect_server.account_register");
		p.Expect("Message: 이메일을 입력해주세요.");
		p.Send("set input_register[0] who@mail.example", "click connect_server.account_register");
		p.Expect("Message: 비밀번호를 입력해주세요.");
		p.Send("set input_register[1] secret", "click connect_server.account_register");
		p.Expect("Message: 비밀번호 확인을 입력해주세요.");
		// With a confirmation different from the password, the last check reports the mismatch.
		p.Send("set input_register[2] other", "click connect_server.account_register");
		p.Expect("Message: 비밀번호와 비밀번호 확인이 다릅니다.");
		p.Send("click connect_server.registerClose");
		Assert.DoesNotContain(p.Show("connect_server"), l => l.Contains("input_register"));
	}

	[Fact]
	public void RememberMeSurvivesARestart()
	{
		// The prefs path is kept outside the first using block so the second process can reuse the
		// file once the first has exited.
		string prefs;
		using (var p = new PlayerProcess(server))
		{
			prefs = p.Prefs;
			p.Expect("scene: Login");
			Assert.DoesNotContain(p.Show("login_sprite"), l => l.Contains("login_sprite[0]"));
			p.Send("click connect_server.account_state", "quit");
			// Waiting for the exit ensures the prefs were written before the second process
			// starts; Dispose would otherwise kill the process.
			Assert.True(p.Exited(10));
		}
		using (var p = new PlayerProcess(server, prefs))
		{
			p.Expect("scene: Login");
			Assert.Contains(p.Show("login_sprite"), l => l.Contains("login_sprite[0] [sprite]"));
			p.Send("click connect_server.account_state");
			Assert.DoesNotContain(p.Show("login_sprite"), l => l.Contains("login_sprite[0]"));
		}
		// The prefs file lives in the temp folder and is removed here after both processes have
		// finished.
		File.Delete(prefs);
	}
}
