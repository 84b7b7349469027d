/*
 * Exercises the service layer: clock sync, how CallService routes replies to its success and
 * failure callbacks, loading compiled game data, the managers on SkyVuManager, and rebuilding the
 * scene. Most calls only queue work, so the tests call Run before reading what the callbacks
 * captured.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;

using SkyVu.Common.Enums;
using SkyVuEngine.SkyVuNetwork.Client.Entities;
using UnityEngine;
using Xunit;

public class ServiceTests : GameTest
{
    [Fact]
    public void ServerTime_IsSetFromTheService()
    {
        TimeManager.Instance.UpdateRealtimeFromSN();
        Run();

        // The flag is private, so reflection reads it to confirm that the reply was applied.
        FieldInfo wasSet = typeof(TimeManager).GetField("_realtimeWasSet", BindingFlags.NonPublic | BindingFlags.Instance);
        Assert.True((bool)wasSet.GetValue(TimeManager.Instance));
        Assert.InRange(TimeManager.Instance.CurrentTime(), DateTime.Now.AddSeconds(-2), DateTime.Now.AddSeconds(2));

        // On a device whose calendar can't read the reply, the earlier server time stays.
        CultureInfo culture = CultureInfo.CurrentCulture;
        // This culture defaults to the Um Al-Qura calendar rather than the Gregorian one.
        CultureInfo.CurrentCulture = new CultureInfo("ar-SA");
        try
        {
            TimeManager.Instance.UpdateRealtimeFromSN();
            Run();
        }
        finally
        {
            // Restored in finally so that later tests never run in this culture.
            CultureInfo.CurrentCulture = culture;
        }
        // The time is still within two seconds of now, so the first sync survived the failed
        // parse.
        Assert.InRange(TimeManager.Instance.CurrentTime(), DateTime.Now.AddSeconds(-2), DateTime.Now.AddSeconds(2));
    }

    [Fact]
    public void CallService_SortsReplies()
    {
        string gamerTag = NewUser("pw");

        // An unknown gamer tag still reaches the success callback, with the text null.
        Assert.Equal("null", Call(Services.GetUser, new UserEntity { GamerTag = "nobody-at-all" }));
        // T is given explicitly because a bare null cannot infer it.
        Assert.Contains("/", Call<UserEntity>(Services.TimeStamp, null));
        // Reusing the tag just created reaches the failure callback with the numeric error code.
        Assert.Equal("failure " + (int)ErrorCodes.Account_GamerTagTaken, Call(Services.CreateUser, new UserEntity { GamerTag = gamerTag, Catalog = "pw" }));
        Assert.Equal("failure " + (int)ErrorCodes.Account_InvalidCat, Call(Services.GetBatchedUserData, new GeneralMessageEntity { UserId = Users.CurrentUser.UserId, Catalog = "stale" }));

        string reply = null;
        // No Run is needed: a post method without an entity reports this text straight to the
        // success callback.
        SkyVuNetworkProxy.Instance.CallService(Services.UserLogin, null, message => reply = message);
        Assert.Equal("All post methods require an entity.", reply);
    }

    [Fact]
    public void CompiledGameData_IsPopulated_AndACorruptFileFails()
    {
        Assert.Equal("success", GetCompiledGameData());

        byte[] file = File.ReadAllBytes(Server.CompiledGameData);
        byte[] corrupt = (byte[])file.Clone();
        // A nonzero mask on the middle byte changes the content but not the length.
        corrupt[corrupt.Length / 2] ^= 0x5a;
        File.WriteAllBytes(Server.CompiledGameData, corrupt);
        try
        {
            Assert.Equal("failure", GetCompiledGameData());
        }
        finally
        {
            // The original bytes go back in finally so that other tests still load valid data.
            File.WriteAllBytes(Server.CompiledGameData, file);
        }
    }

    [Fact]
    public void Managers_AreMadeOnce_AndPauseResetsSessionStartOnlyWhileLoggedIn()
    {
        SkyVuManager manager = SkyVuManager.Instance;
        // Reading each property twice and requiring the same object shows that each manager is
        // kept after its first use.
        Assert.Same(manager.CurrentUserManager, manager.CurrentUserManager);
        Assert.Same(manager.CurrentSaleOfferManager, manager.CurrentSaleOfferManager);
        Assert.Same(manager.CurrentClanManager, manager.CurrentClanManager);
        Assert.Same(manager.CurrentMessageManager, manager.CurrentMessageManager);
        Assert.Same(manager.CurrentAchievementManager, manager.CurrentAchievementManager);
        Assert.Same(manager.CurrentItemManager, manager.CurrentItemManager);
        Assert.Same(manager.CurrentSettingsManager, manager.CurrentSettingsManager);
        Assert.Same(manager.CurrentLeaderBoardsManager, manager.CurrentLeaderBoardsManager);
        Assert.Same(manager.CurrentCustomGameDataManager, manager.CurrentCustomGameDataManager);
        Assert.Same(manager.CurrentDataTrackingManager, manager.CurrentDataTrackingManager);

        DateTime before = new DateTime(2000, 1, 1);
        manager.CurrentDataTrackingManager.SessionStartTime = before;
        // With nobody logged in, pausing leaves the session start untouched.
        EngineLoop.Pause(true);
        Assert.Equal(before, manager.CurrentDataTrackingManager.SessionStartTime);

        NewUser("pw");
        // Once NewUser has logged someone in, resuming and quitting both reset it.
        EngineLoop.Pause(false);
        Assert.NotEqual(before, manager.CurrentDataTrackingManager.SessionStartTime);

        manager.CurrentDataTrackingManager.SessionStartTime = before;
        EngineLoop.Quit();
        Assert.NotEqual(before, manager.CurrentDataTrackingManager.SessionStartTime);
    }

    [Fact]
    public void SceneLoadedAgain_KeepsTheFirstManagerAndScreen_AndLogsInNoMore()
    {
        NewUser("pw");
        SkyVuManager manager = SkyVuManager.Instance;
        int loggedIn = 0;
        Action count = () => loggedIn++;
        // The counter is removed in finally so that a throwing rebuild cannot leave it subscribed.
        Login.UserLoggedInEvent += count;
        try
        {
            Program.BuildScene();
            Run();
        }
        finally
        {
            Login.UserLoggedInEvent -= count;
        }

        Assert.Same(manager, SkyVuManager.Instance);
        // Rebuilding the scene keeps the existing manager and raises no new login.
        Assert.Equal(0, loggedIn);
        // An unparseable code falls back to the generic unknown error, shown after an empty line
        // is typed.
        Login.HandleServiceError("not a code");
        Type("");
        Assert.Contains("Error: Unknown error.", EngineLoop.Screen);
        Type("1");
    }

    private static string Call<T>(Services service, T entity) where T : BaseEntity
    {
        string reply = null;
        // Failures get a prefix so that tests can tell the two callbacks apart.
        SkyVuNetworkProxy.Instance.CallService(service, entity, message => reply = message, message => reply = "failure " + message);
        Run();
        return reply;
    }

    private static string GetCompiledGameData()
    {
        string result = null;
        SkyVuNetworkProxy.Instance.GetCompiledGameData(entity => result = "success", () => result = "failure");
        Run();
        return result;
    }
}
