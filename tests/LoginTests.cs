using System;

using SkyVu.Common.Enums;
using UnityEngine;
using Xunit;

public class LoginTests : GameTest
{
    [Fact]
    public void LoginScreen_CreatesAccount_LogsOut_AndLogsInAgain()
    {
        string gamerTag = "p" + Guid.NewGuid().ToString("N").Substring(0, 10);

        // Fields 1 and 2 take the fresh tag and the password, and button 4 then creates and logs
        // in the account.
        Type("1 " + gamerTag, "2 secret", "4");
        Assert.Contains("you are logged in!", EngineLoop.Screen);

        Type("1");
        Assert.Contains("button: Log In", EngineLoop.Screen);

        // Nothing is typed again, so this log-in relies on the form keeping the tag and password
        // typed before logging out.
        Type("3");
        Assert.Contains("you are logged in!", EngineLoop.Screen);
        Assert.Equal(gamerTag, Login.CurrentUser.GamerTag);
    }

    [Fact]
    public void LoginUser_LogsIn_AndSavesCredentials()
    {
        string gamerTag = NewUser("pw1");
        Login.LogOut();

        Login.LoginUser(gamerTag, "pw1");
        Run();

        Assert.True(Login.LoggedIn);
        Assert.Equal(gamerTag, Users.CurrentUser.GamerTag);
        // The saved tag, password, id and session are what AutoLogin and LoadData read back later.
        Assert.Equal(gamerTag, PlayerPrefs.GetString("ObmeLorUserName"));
        Assert.Equal("pw1", PlayerPrefs.GetString("ObmeLorUserCat"));
        Assert.Equal(Users.CurrentUser.UserId, PlayerPrefs.GetInt("ObmeLorUserId"));
        Assert.Equal(Users.CurrentUser.Catalog, PlayerPrefs.GetString("ObmeLorServerCat"));
        Assert.Empty(Login.BuddyList);
    }

    [Fact]
    public void LoginUser_WithUnknownTagOrWrongPassword_StaysLoggedOut()
    {
        string gamerTag = NewUser("pw");
        Login.LogOut();

        Login.LoginUser("nobody" + Guid.NewGuid().ToString("N"), "pw");
        Run();
        Assert.False(Login.LoggedIn);

        Login.LoginUser(gamerTag, "wrong");
        Run();
        Assert.False(Login.LoggedIn);
    }

    [Fact]
    public void CreateUser_WithTakenTag_Fails()
    {
        string gamerTag = NewUser("pw");
        Login.LogOut();

        // The refusal is only written to the console, so the test captures that output and looks
        // for the numeric error code.
        string log = Log(() =>
        {
            Login.CreateUser(gamerTag, "other");
            Run();
        });

        Assert.False(Login.LoggedIn);
        Assert.Contains(((int)ErrorCodes.Account_GamerTagTaken).ToString(), log);
    }

    [Fact]
    public void AutoLogin_RestoresSession_LogsInWithCredentials_AndFallsBackFromExpiredSession()
    {
        string gamerTag = NewUser("pw");
        int userId = Users.CurrentUser.UserId;
        // NewUser's log-in stored its session in this key, and Catalog holds the same value.
        string session = PlayerPrefs.GetString("ObmeLorServerCat");

        Login.LogOut();
        Save(userId, gamerTag, "pw", session);
        // With a live saved session, LoadData restores it without a fresh log-in, so Catalog still
        // equals that session.
        SkyVuManager.Instance.LoadData();
        Run();
        Assert.True(Login.LoggedIn);
        Assert.Equal("DailyLoginReward", Login.LoginRewardName);
        Assert.Equal(session, Users.CurrentUser.Catalog);

        Login.LogOut();
        // With no saved session, AutoLogin falls back to the saved tag and password, and that
        // log-in yields a new session.
        Save(userId, gamerTag, "pw", string.Empty);
        Assert.True(Login.AutoLogin());
        Run();
        Assert.True(Login.LoggedIn);
        Assert.NotEqual(session, Users.CurrentUser.Catalog);

        Login.LogOut();
        // The log-in above replaced this session, so it is now expired; AutoLogin must notice, log
        // in with the credentials and save the newer session.
        Save(userId, gamerTag, "pw", session);
        Assert.True(Login.AutoLogin());
        Run();
        Assert.True(Login.LoggedIn);
        Assert.NotEqual(session, PlayerPrefs.GetString("ObmeLorServerCat"));
        Assert.True(Check());
    }

    [Fact]
    public void EmailAccounts_CreateLogInAndGenerate()
    {
        string email = Guid.NewGuid().ToString("N") + "@mail.example";
        Login.CreateUser("e" + Guid.NewGuid().ToString("N").Substring(0, 10), email, "pw");
        Run();
        Assert.True(Login.LoggedIn);

        Login.LogOut();
        Login.LoginUserEmail(email, "pw");
        Run();
        Assert.True(Login.LoggedIn);

        Login.LogOut();
        Login.LoginUserEmail("unknown" + email, "pw");
        Run();
        Assert.False(Login.LoggedIn);

        // The user is made, but its e-mail account is refused: the caller hears of it.
        string failure = null;
        Login.CreateUser("e" + Guid.NewGuid().ToString("N").Substring(0, 10), email, "pw", null, message => failure = message);
        Run();
        Assert.False(Login.LoggedIn);
        Assert.Equal(((int)ErrorCodes.Account_EmailTaken).ToString(), failure);

        Login.GenerateUser();
        Run();
        Assert.True(Login.LoggedIn);
        Assert.StartsWith("anon", Users.CurrentUser.GamerTag);
        Assert.Equal("0", PlayerPrefs.GetString("AnonymousUser"));
    }

    [Fact]
    public void LoginUserFacebook_NeedsAccessToken_ThenLogsInByEmailAndById()
    {
        string email = Guid.NewGuid().ToString("N") + "@facebook.example";
        // Facebook.instance starts with an empty access token, and without one this log-in does
        // not succeed.
        Login.LoginUserFacebook(email);
        Run();
        Assert.False(Login.LoggedIn);

        // The instance is static and shared by every test, so the finally block restores the empty
        // token.
        Facebook.instance.accessToken = "token";
        try
        {
            Login.LoginUserFacebook(email);
            Run();
            Assert.True(Login.LoggedIn);
            Assert.Equal(email, Login.CurrentUser.GamerTag);
            int userId = Users.CurrentUser.UserId;
            Assert.True(Check());

            Login.LogOut();
            // The id that the e-mail log-in produced is enough to log the same user in again.
            Login.LoginUserFacebook(userId);
            Run();
            Assert.True(Login.LoggedIn);
            Assert.Equal(userId, Login.CurrentUser.UserId);
        }
        finally
        {
            Facebook.instance.accessToken = string.Empty;
        }
    }

    [Fact]
    public void CheckValidLogin_ExpiredSession_ShowsMessage_AndLogsOut()
    {
        string gamerTag = NewUser("pw");
        Assert.True(Check());

        // A log-in elsewhere ends this session.
        Users.LoginUser_SkyVu(Users.CurrentUser.UserId, "pw", null, null);
        Run();
        // The check reports the session as invalid and also logs the player out and shows the
        // message.
        Assert.False(Check());
        Assert.False(Login.LoggedIn);
        Assert.Contains("Your session has expired.", EngineLoop.Screen);

        // Button 1 dismisses the message and brings back the log-in form.
        Type("1");
        Assert.Contains("button: Log In", EngineLoop.Screen);
    }

    [Fact]
    public void Errors_UnknownAndNoInternet_AreShown()
    {
        // A string that is no error code shows the generic message; the empty Type only runs
        // frames to draw it.
        Login.HandleServiceError("not a code");
        Type("");
        Assert.Contains("Error: Unknown error.", EngineLoop.Screen);
        Type("1");

        // The reachability is static, so it is restored in finally; while it is NotReachable, both
        // log-in paths stop before any request, and AutoLogin returns false.
        Application.internetReachability = NetworkReachability.NotReachable;
        try
        {
            Login.LoginUser("anyone", "pw");
            Assert.False(Login.AutoLogin());
            Type("");
            Assert.Contains("Error: No internet connection detected.", EngineLoop.Screen);
            Type("1");
        }
        finally
        {
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }
        // Both error dialogs were dismissed with button 1, so no error remains on the screen.
        Assert.DoesNotContain("Error", EngineLoop.Screen);
    }

    private static void Save(int userId, string gamerTag, string password, string session)
    {
        PlayerPrefs.SetInt("ObmeLorUserId", userId);
        PlayerPrefs.SetString("ObmeLorUserName", gamerTag);
        PlayerPrefs.SetString("ObmeLorUserCat", password);
        PlayerPrefs.SetString("ObmeLorServerCat", session);
    }

    /// <summary>
    /// Value throws if the callback never ran during Run, so a missing reply fails the test.
    /// </summary>
    private static bool Check()
    {
        bool? valid = null;
        Login.CheckValidLogin(result => valid = result);
        Run();
        return valid.Value;
    }
}
