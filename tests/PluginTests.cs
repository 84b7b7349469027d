/*
 * Drives the Flurry and Upsight plugin wrappers and the ScratchPad component, and asserts on the
 * text that Log captures while each action runs.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using Xunit;

public class PluginTests : GameTest
{
    [Fact]
    public void FlurryHandler_TrackEvent_ConvertsValues_AndThrowsWhereItsCommentsSay()
    {
        string log = Log(() => FlurryHandler.TrackEvent("level", new Dictionary<string, object> { { "number", 3 } }, true));
        // The dictionary is logged in Java map style, and the boolean is logged as True.
        Assert.Contains("FlurryAndroid.logEvent(level, {number=3}, True)", log);

        Assert.Throws<NullReferenceException>(() => FlurryHandler.TrackEvent("level", new Dictionary<string, object> { { "number", null } }, false));
        // The cast selects the dictionary overload, and a null dictionary must fail with
        // NullReferenceException.
        Assert.Throws<NullReferenceException>(() => FlurryHandler.TrackEvent("level", (Dictionary<string, object>)null, false));
        // The four-argument overload with a null second argument must throw ArgumentNullException
        // instead.
        Assert.Throws<ArgumentNullException>(() => FlurryHandler.TrackEvent("level", null, "value", false));
    }

    [Fact]
    public void FlurrySession_EndsOnPauseAndQuit()
    {
        Assert.Contains("FlurryAndroid.onEndSession()", Log(() => EngineLoop.Pause(true)));
        Assert.Contains("FlurryAndroid.onEndSession()", Log(EngineLoop.Quit));
    }

    [Fact]
    public void Upsight_StartsOnce_AndOpensTheAppOnlyOnResume()
    {
        string start = Log(() =>
        {
            new GameObject("Upsight").AddComponent<ObmeLorUpsightManager>();
            // One frame lets the new component run its start-up calls.
            EngineLoop.Frame();
        });
        Assert.Contains("Upsight.init(", start);
        Assert.Contains("Upsight.requestAppOpen()", start);
        Assert.Contains("Upsight.registerForPushNotifications()", start);
        Assert.Contains("Upsight.preloadContentRequest(mainmenu, null)", start);

        // Pausing alone must not report an app open; only the resume below does.
        Assert.DoesNotContain("Upsight.requestAppOpen()", Log(() => EngineLoop.Pause(true)));
        Assert.Contains("Upsight.requestAppOpen()", Log(() => EngineLoop.Pause(false)));
    }

    [Fact]
    public void ScratchPad_LogsSquareMagnitude_AndAlmostEquals()
    {
        string log = Log(() => new GameObject("ScratchPad").AddComponent<ScratchPad>());

        // The difference is (0.1, 0.1, 0.1), so its square magnitude is three times 0.01, printed
        // as 0.03.
        Assert.Contains("(1.0, 1.0, 1.0) (0.9, 0.9, 0.9) 0.03", log);
        Assert.Contains("almost equal to (0.9, 0.9, 0.9) True", log);
    }
}
