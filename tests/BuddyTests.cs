/*
 * Three fresh users are made; the first sends buddy requests to the other two. Each of them
 * accepts by clicking the on-screen button that bears the requester's gamer tag. The first then
 * removes one buddy by gamer tag and the other by buddy-list id. Logging in again reloads the
 * list, which shows that the removals were stored. A separate test checks that a request to an
 * unknown tag reaches the failure callback.
 */
using System.Linq;

using UnityEngine;
using Xunit;

public class BuddyTests : GameTest
{
    [Fact]
    public void Buddies_RequestedAcceptedOnTheScreen_ThenRemovedByTagAndById()
    {
        string first = NewUser("pw");
        string second = NewUser("pw");
        string third = NewUser("pw");
        // NewUser leaves the user it created logged in, so this is the third user's id.
        int thirdId = Login.CurrentUser.UserId;

        LogIn(first);
        Login.AddBuddy(second);
        Login.AddBuddy(third);
        Run();

        foreach (string requested in new[] { second, third })
        {
            LogIn(requested);
            Assert.Equal(first, Login.BuddyRequests.Single().RequesterGamerTag);
            // An empty line parses as no control, so this only runs frames until the screen shows
            // the request.
            Type("");
            string button = EngineLoop.Screen.Split('\n').Single(line => line.EndsWith("button: " + first));
            // Takes the number between the brackets: "[3] button: uabc" gives "3", which clicks
            // that button.
            Type(button.Substring(1, button.IndexOf(']') - 1));
            LogIn(requested);
            Assert.True(Login.HasBuddy(first));
        }

        LogIn(first);
        Assert.True(Login.HasBuddy(second));
        Assert.True(Login.HasBuddy(thirdId));
        Login.RemoveBuddyListEntity(second);
        Login.RemoveBuddyListEntity(Login.BuddyList.Single(buddy => buddy.UserId == thirdId).BuddyListId);
        Run();
        Assert.Empty(Login.BuddyList);

        LogIn(first);
        Assert.Empty(Login.BuddyList);
    }

    [Fact]
    public void AddBuddy_WithUnknownTag_ReportsFailure()
    {
        NewUser("pw");
        string failure = null;

        Login.AddBuddy("nobody-at-all", null, message => failure = message);
        Run();

        Assert.Equal("Processor_UserDoesNotExist", failure);
    }

    /// <summary>
    /// Logging out first makes LoginUser start a new session and reload that user's data.
    /// </summary>
    private static void LogIn(string gamerTag)
    {
        Login.LogOut();
        Login.LoginUser(gamerTag, "pw");
        Run();
        Assert.True(Login.LoggedIn);
    }
}
