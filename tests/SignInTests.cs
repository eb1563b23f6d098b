/*
 * Drives a separate client process against a shared server fixture by sending scripted UI commands
 * (click, set, wait) and waiting on its output for scene changes and messages. Each test uses
 * random emails and nicknames so that tests sharing the server get distinct accounts. The tests
 * cover duplicate registration, wrong and correct email passwords, channel choice, duplicate
 * nicknames, Google sign-in depending on a per-process setting, and lobby menu settings saved to a
 * prefs file.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

// Register, sign in (email or Google), nickname, channel, Photon lobby, the lobby's menu.
[Collection("server")]
public class SignInTests
{
	readonly ServerFixture server;
	public SignInTests(ServerFixture server) { this.server = server; }

	static string Unique() { return Guid.NewGuid().ToString("N").Substring(0, 8); }

	static void Register(PlayerProcess p, string email, string password, string nick)
	{
		// The password goes into fields 1 and 2, field 3 takes the nickname, and that nickname may
		// be empty.
		p.Send("click connect_server.registerOpen", "set input_register[0] " + email, "set input_register[1] " + password,
			"set input_register[2] " + password, "set input_register[3] " + nick, "click connect_server.account_register");
	}

	static void EmailLogin(PlayerProcess p, string email, string password)
	{
		p.Send("set input_login[0] " + email, "set input_login[1] " + password, "click connect_server.Login_email");
	}

	[Fact]
	public void RegisteringTheSameEmailTwiceIsRefused()
	{
		using var p = new PlayerProcess(server);
		p.Expect("scene: Login");
		string email = Unique() + "@mail.example";
		Register(p, email, "secret", "n" + Unique());
		p.Expect("Message: 회원가입 완료.");
		Register(p, email, "secret", "n" + Unique());
		p.Expect("Message: 존재하는 이메일 입니다.");
	}

	[Fact]
	public void EmailLoginWithNicknameReachesTheLobbyAndLogsOut()
	{
		string email = Unique() + "@mail.example", taken = "t" + Unique();
		// This throwaway player claims the nickname `taken`, so the second player's later attempt
		// at the same nickname gets the duplicate message.
		using (var other = new PlayerProcess(server))
		{
			other.Expect("scene: Login");
			Register(other, Unique() + "@mail.example", "pw", taken);
			other.Expect("Message: 회원가입 완료.");
		}
		using var p = new PlayerProcess(server);
		p.Expect("scene: Login");
		// The nickname is left empty here, so it has to be entered after a channel is chosen.
		Register(p, email, "secret", "");
		p.Expect("Message: 회원가입 완료.");
		EmailLogin(p, email, "wrong");
		p.Expect("Message: 비밀번호가 틀립니다.");
		EmailLogin(p, email, "secret");
		// The wait gives the channel panel time to appear before Show inspects it.
		p.Send("wait 1");
		Assert.Contains("connect_server/channelObj [panel]", p.Show("channelObj"));
		p.Send("click channel.select");
		p.Send("wait 1");
		Assert.Contains("connect_server/nameSetObj/name [input] ", p.Show("nameSetObj"));
		p.Send("set nameSetObj/name " + taken, "click connect_server.nameSet");
		p.Expect("Message: 중복된 닉네임 입니다.");
		p.Send("set nameSetObj/name n" + Unique(), "click connect_server.nameSet");
		p.Expect("Message: Peer Create[1/4]");
		p.Expect("Message: Master Connect[4/4]");
		Assert.Contains("Manager_Table/label [label] Data Loading 100%", p.Show("Manager_Table"));
		p.Expect("scene: Main");
		p.Send("click Menu.logout");
		p.Expect("scene: Login");
		Assert.Single(p.Show("Manager_Table/label"));
	}

	[Fact]
	public void GoogleSignInFollowsTheSetting()
	{
		// Without a google argument, the sign-in button reports failure.
		using (var p = new PlayerProcess(server))
		{
			p.Expect("scene: Login");
			p.Send("click connect_server.connectBtn");
			p.Expect("Message: 로그인 실패");
		}
		// With a google id, the same button proceeds to the channel panel.
		using (var p = new PlayerProcess(server, google: "g" + Unique()))
		{
			p.Expect("scene: Login");
			p.Send("click connect_server.connectBtn");
			p.Expect("Message: 로그인 중입니다.");
			p.Send("wait 1");
			Assert.Contains("connect_server/channelObj [panel]", p.Show("channelObj"));
			p.Send("click channel.select", "wait 1", "set nameSetObj/name g" + Unique(), "click connect_server.nameSet");
			p.Expect("scene: Main");
		}
	}

	[Fact]
	public void LobbyMenuSettingsPersistAndQuitQuits()
	{
		using var p = new PlayerProcess(server, google: "g" + Unique());
		p.Expect("scene: Login");
		p.Send("click connect_server.connectBtn", "wait 1", "click channel.select", "wait 1", "set nameSetObj/name g" + Unique(), "click connect_server.nameSet");
		p.Expect("scene: Main");
		// The trailing 1 is passed along with each click, and Quit must make the process end
		// within the limit given to Exited.
		p.Send("click Menu.BGM_State_Set 1", "click Menu.Effect_State_Set 1", "click Menu.Quit");
		Assert.True(p.Exited(10));
		// The prefs file is read after the process exits and holds tab-separated key and value
		// pairs.
		string prefs = File.ReadAllText(p.Prefs);
		Assert.Contains("BGMState\t1", prefs);
		Assert.Contains("EffectState\t1", prefs);
	}
}
