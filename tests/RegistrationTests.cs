/*
 * Runs the contest registration screen against a local test server. It covers a new number
 * verified by code and registered, refusals with their messages, an existing activated player,
 * login, password reset, and having no server at all. OpenRegistration publishes a contest, loads
 * the menu and activates the contest panel to reach the registration script. Continue and Press
 * fill inputs and press buttons, each followed by a second of game time. Server state is seeded
 * and read directly through its Players dictionary.
 */
using System;
using System.Text.Json.Nodes;
using CodeStage.AntiCheat.ObscuredTypes;
using SultanServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RegistrationTests
{
	const string Phone = "9876543210", Mail = "Player@Sultan.example";

	// As the player does: a contest is on, the menu shows its activation screen, the player taps it.
	static PlayerRegistrationScript OpenRegistration(GameServer server)
	{
		// With no server, no contest is set and the screen is still opened, which the network
		// failure test relies on.
		if (server != null)
		{
			server.Contest = new JsonObject {
				["contest_id"] = 3, ["contest_type"] = 0, ["contest_title"] = "Sultan Cup", ["contest_desc"] = "", ["contest_desc_complete"] = "",
				["reward_desc"] = "", ["product_type"] = 0, ["count"] = 500,
				["goals"] = new JsonArray(new JsonObject { ["level_from"] = 1, ["level_to"] = 60, ["level"] = 2, ["star_value"] = 4, ["op_percentile"] = 50, ["spl_atk_var"] = 1 })
			};
			// The contest ends two hours from now, so it is running when the menu loads.
			server.ContestEndsUtc = DateTime.UtcNow.AddHours(2);
		}
		EngineHost.Run(1f);
		Application.LoadLevel("menuScene");
		EngineHost.Run(2f);
		// The contest panel is found by position under the mainobj-tagged object, child 4 then
		// child 1, so the test depends on that hierarchy.
		contestScript contest = GameObject.FindGameObjectWithTag("mainobj").transform.GetChild(4).GetChild(1).GetComponent<contestScript>();
		contest.handleActivation();
		return contest.m_playerRegScript;
	}

	static void Press(Button button)
	{
		// A second of game time after each press lets the request and its reply complete before
		// the caller's asserts.
		button.Press();
		EngineHost.Run(1f);
	}

	static void Continue(PlayerRegistrationScript reg, string id)
	{
		reg.m_mailOrNumber.text = id;
		Press(reg.m_continueRegistration);
	}

	static void Details(InputField name, InputField password, InputField again, string n, string p, string a)
	{
		name.text = n;
		password.text = p;
		again.text = a;
	}

	static Player Registered(GameServer server, string id)
	{
		// Seeds an activated player with a known code and password. Callers change fields
		// afterwards to set up other states.
		return server.Players[id] = new Player { Id = id, Otp = "111111", Activated = true, Password = "secret1", UserName = "Sultan" };
	}

	[Fact]
	public void ANewPhoneIsVerifiedByItsOtpAndRegisteredForTheContest()
	{
		using (GameServer server = TestGame.StartServer())
		using (new TestGame("startScene", server.Url))
		{
			PlayerRegistrationScript reg = OpenRegistration(server);
			Continue(reg, Phone);
			Assert.Equal(Phone, reg.m_numberText.text);
			// The code is read from the server's record for the number, as the player would
			// receive it.
			reg.m_verificationCode.text = server.Players[Phone].Otp;
			Press(reg.m_verifyMobile);
			Assert.True(server.Players[Phone].Activated);
			Details(reg.m_userNameNew, reg.m_passwordNew, reg.m_reEnterPasswordNew, "Sultan", "secret1", "secret1");
			Press(reg.m_registerNewUser);
			Assert.Equal("secret1", server.Players[Phone].Password);
			Assert.Equal("Sultan", server.Players[Phone].UserName);
			Assert.Equal(Phone, ObscuredPrefs.GetString("contestregid"));
			Assert.Equal("Congratulations Sultan!", reg.m_congratulate.text);
			Assert.Equal(1, ObscuredPrefs.GetInt("ContestRegistered"));
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void ABadIdAWrongOrOldCodeAndBadDetailsAreRefusedWithTheirMessages()
	{
		using (GameServer server = TestGame.StartServer())
		using (new TestGame("startScene", server.Url))
		{
			PlayerRegistrationScript reg = OpenRegistration(server);
			// A five-digit id is refused with the alert, and the server never records a player.
			Continue(reg, "98765");
			Assert.True(reg.m_invalidMailIDAlert.gameObject.activeSelf);
			Assert.Equal("Please enter a valid number or Email ID!", reg.m_invalidMailIDAlert.text);
			Assert.Empty(server.Players);

			Continue(reg, Phone);
			string first = server.Players[Phone].Otp;
			// Resending replaces the code, so the first code is refused and the player stays
			// unactivated until the new code is entered.
			Press(reg.m_resendVerifyCode);
			Assert.NotEqual(first, server.Players[Phone].Otp);
			reg.m_verificationCode.text = first;
			Press(reg.m_verifyMobile);
			Assert.True(reg.m_incorrectCodeAlert.gameObject.activeSelf);
			Assert.Equal("Incorrect verification code!", reg.m_incorrectCodeAlert.text);
			Assert.False(server.Players[Phone].Activated);
			reg.m_verificationCode.text = server.Players[Phone].Otp;
			Press(reg.m_verifyMobile);
			Assert.True(server.Players[Phone].Activated);

			// Each row holds a name, a password, the repeat and the expected message: a
			// four-letter name, a five-letter password, and a mismatch.
			string[][] refused = {
				new[] { "Sult", "secret1", "secret1", "Username should contain minimum of 5 characters!" },
				new[] { "Sultan", "secre", "secre", "Password should contain minimum of 6 characters!" },
				new[] { "Sultan", "secret1", "secret2", "Passwords do not match!" },
			};
			foreach (string[] r in refused)
			{
				Details(reg.m_userNameNew, reg.m_passwordNew, reg.m_reEnterPasswordNew, r[0], r[1], r[2]);
				Press(reg.m_registerNewUser);
				Assert.True(reg.m_invalidPasswodAlertNew.gameObject.activeSelf);
				Assert.Equal(r[3], reg.m_invalidPasswodAlertNew.text);
			}
			Assert.False(server.Players[Phone].Registered);
			Assert.False(ObscuredPrefs.HasKey("contestregid"));
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void AnActivatedPlayerWithoutDetailsGivesThemOnTheExistingUserForm()
	{
		using (GameServer server = TestGame.StartServer())
		using (new TestGame("startScene", server.Url))
		{
			// The player is activated but has no password, so the existing-user form appears and
			// supplies the details.
			Registered(server, Phone).Password = null;
			PlayerRegistrationScript reg = OpenRegistration(server);
			Continue(reg, Phone);
			Assert.StartsWith("Your mobile number " + Phone + " is already with us.", reg.m_bodyTextOld.text);
			Details(reg.m_userNameOld, reg.m_passwordOld, reg.m_reEnterPasswordOld, "Sultan", "secret1", "secret1");
			Press(reg.m_registerExistingUser);
			Assert.Equal("secret1", server.Players[Phone].Password);
			Assert.Equal(Phone, ObscuredPrefs.GetString("contestregid"));
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void ARegisteredPlayerLogsInAndAWrongPasswordIsRefused()
	{
		using (GameServer server = TestGame.StartServer())
		using (new TestGame("startScene", server.Url))
		{
			// A wrong password shows the alert and stores no registration id. The right one stores
			// the email, and the server then holds one session.
			Registered(server, Mail);
			PlayerRegistrationScript reg = OpenRegistration(server);
			Continue(reg, Mail);
			Assert.False(reg.m_invalidMailIDAlert.gameObject.activeSelf);
			reg.m_passwordInput.text = "secret2";
			Press(reg.m_login);
			Assert.True(reg.m_incorrectPasswordAlert.gameObject.activeSelf);
			Assert.False(ObscuredPrefs.HasKey("contestregid"));
			reg.m_passwordInput.text = "secret1";
			Press(reg.m_login);
			Assert.False(reg.m_incorrectPasswordAlert.gameObject.activeSelf);
			Assert.Equal(Mail, ObscuredPrefs.GetString("contestregid"));
			Assert.Single(server.Sessions);
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void AForgottenPasswordIsResetWithTheCodeSent()
	{
		using (GameServer server = TestGame.StartServer())
		using (new TestGame("startScene", server.Url))
		{
			Registered(server, Phone);
			PlayerRegistrationScript reg = OpenRegistration(server);
			Continue(reg, Phone);
			// Forgot password marks the server record as resetting. A wrong code keeps the old
			// password and leaves the window open; the server's code sets the new password.
			Press(reg.m_forgotPasswordButton);
			Assert.True(server.Players[Phone].ResettingPassword);
			Details(reg.m_forgot_vcInput, reg.m_forgot_passwordInput, reg.m_forgot_repasswordInput, "000000", "newpass1", "newpass1");
			Press(reg.m_confirm);
			Assert.Equal("Incorrect Verification Code!", reg.m_incorrectPasswodAlert.text);
			Assert.Equal("secret1", server.Players[Phone].Password);
			Assert.True(reg.m_isRegWindowOpen);
			reg.m_forgot_vcInput.text = server.Players[Phone].Otp;
			Press(reg.m_confirm);
			Assert.Equal("newpass1", server.Players[Phone].Password);
			Assert.Equal(Phone, ObscuredPrefs.GetString("contestregid"));
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void WithoutTheServerThePlayerIsToldToCheckTheNetwork()
	{
		// No server URL is given, so continuing shows the network message and stores no
		// registration id.
		using (new TestGame("startScene"))
		{
			PlayerRegistrationScript reg = OpenRegistration(null);
			Continue(reg, Phone);
			Assert.True(reg.m_invalidMailIDAlert.gameObject.activeSelf);
			Assert.Equal("Unable to connect. Please check your Network and try again later.", reg.m_invalidMailIDAlert.text);
			Assert.False(ObscuredPrefs.HasKey("contestregid"));
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
