// Stand-in for the Flurry analytics plug-in's FlurryAndroid: it sends nothing anywhere, it reports
// each call through Debug.Log with its arguments.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class FlurryAndroid
{
    public static void onStartSession(string apiKey, bool enableTestAds, bool enableErrorReporting)
    {
        Debug.Log("FlurryAndroid.onStartSession(" + apiKey + ", " + enableTestAds + ", " + enableErrorReporting + ")");
    }

    public static void onEndSession()
    {
        Debug.Log("FlurryAndroid.onEndSession()");
    }

    public static void logEvent(string eventName)
    {
        Debug.Log("FlurryAndroid.logEvent(" + eventName + ")");
    }

    public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed)
    {
        string pairs = string.Join(", ", parameters.Select(pair => pair.Key + "=" + pair.Value));
        Debug.Log("FlurryAndroid.logEvent(" + eventName + ", {" + pairs + "}, " + isTimed + ")");
    }
}
