// Stand-in for the Upsight marketing plug-in: it sends nothing anywhere, it reports each call
// through Debug.Log with its arguments.
using System.Collections.Generic;
using UnityEngine;

public static class Upsight
{
    public static void init(string appToken, string appSecret, string gcmProjectNumber)
    {
        Debug.Log("Upsight.init(" + appToken + ", " + appSecret + ", " + gcmProjectNumber + ")");
    }

    public static void requestAppOpen()
    {
        Debug.Log("Upsight.requestAppOpen()");
    }

    public static void registerForPushNotifications()
    {
        Debug.Log("Upsight.registerForPushNotifications()");
    }

    public static void preloadContentRequest(string placementID, Dictionary<string, string> parameters)
    {
        Debug.Log("Upsight.preloadContentRequest(" + placementID + ", " + (parameters == null ? "null" : parameters.Count + " parameters") + ")");
    }
}
